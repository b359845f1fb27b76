/*
 * Describes an allocation across cost centers: reference date, crop year, target cost center ids,
 * a method string, per-key percentages and the origin amounts to allocate.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class RateioPorCentroDeCustoDTO
	{
		public DateTime DataReferencia { get; set; }
		public int IdAnoAgricola { get; set; }
		public List<int> IdsCentrosDeCustosDeDestino { get; set; }
		public string Metodo { get; set; }
		/// <summary>
		/// Percentagens maps int keys to decimals; nothing here checks that its keys match
		/// IdsCentrosDeCustosDeDestino or that they sum to any total.
		/// </summary>
		public Dictionary<int, decimal> Percentagens { get; set; }
		public List<Origem> Origens { get; set; }

		public class Origem
		{
			public int IdEmpresa { get; set; }
			public int IdCentroDeCusto { get; set; }
			public int IdConta { get; set; }
			public decimal ValorARatear { get; set; }
		}
	}
}
