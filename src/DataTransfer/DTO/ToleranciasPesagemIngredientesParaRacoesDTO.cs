/*
 * Groups a list of named decimal tolerances, one per ClasseDTO, with a LogDTO holding a date-time
 * and a user name. Both Classes and Log start null.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ToleranciasPesagemIngredientesParaRacoesDTO
	{
		public List<ClasseDTO> Classes { get; set; }
		public LogDTO Log { get; set; }

		public class ClasseDTO
		{
			public string Nome { get; set; }
			public decimal Tolerancia { get; set; }
		}

		public class LogDTO
		{
			public DateTime DataEHora { get; set; }
			public string NomeDoUsuario { get; set; }
		}
	}
}
