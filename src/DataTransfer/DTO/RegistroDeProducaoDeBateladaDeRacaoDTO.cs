/*
 * Records when a feed batch was produced, with an optional storage location and user.
 */
using System;

namespace DataTransfer.DTO
{
	public class RegistroDeProducaoDeBateladaDeRacaoDTO
	{
		public DateTime DataEHora { get; set; }
		public int? IdLocalDeArmazenagem { get; set; }
		public int? IdUsuario { get; set; }
	}
}
