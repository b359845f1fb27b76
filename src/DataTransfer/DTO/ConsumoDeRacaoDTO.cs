/*
 * Carries a feed consumption entry with an optional reference date and cost center, plus display
 * names for the cost center and the stock item.
 */
using System;

namespace DataTransfer.DTO
{
	public class ConsumoDeRacaoDTO
	{
		public DateTime? DataDeReferencia { get; set; }
		public int Id { get; set; }
		public int IdAnoAgricola { get; set; }
		public int? IdCentroDeCusto { get; set; }
		public string NomeDoCentroDeCusto { get; set; }
		public string NomeDoItemDeEstoque { get; set; }
	}
}
