/*
 * Describes one version of a grid. Each SensibilidadeDTO entry pairs a CategoriaAnterior with a
 * CategoriaSeguinte and adds an IsExigeLimpezaDeLinha flag. The grid itself carries a version
 * number, the creator's name, the creation time and an active flag.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class GradeDeSensibilidadeDTO
	{
		public DateTime DataEHoraDeCriacao { get; set; }
		public bool IsAtiva { get; set; }
		public string NomeDoUsuarioCriador { get; set; }
		public int NumeroDaVersao { get; set; }
		public List<SensibilidadeDTO> Sensibilidades { get; set; }
		public byte[] TimeStamp { get; set; }

		public class CategoriaDTO
		{
			public int Id { get; set; }
			public string Nome { get; set; }
		}

		public class SensibilidadeDTO
		{
			/// <summary>
			/// Both category members are object references and stay null until set; nothing here
			/// prevents the same pair from appearing twice in Sensibilidades.
			/// </summary>
			public CategoriaDTO CategoriaAnterior { get; set; }
			public CategoriaDTO CategoriaSeguinte { get; set; }
			public int Id { get; set; }
			public int IdGrade { get; set; }
			public bool IsExigeLimpezaDeLinha { get; set; }
		}
	}
}
