/*
 * Requests posting of depreciation amounts per item for a reference month and year on a posting
 * date, optionally tied to an agricultural year.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ContabilizacaoDeDepreciacoesDTO
	{
		public int AnoDeReferencia { get; set; }
		public DateTime DataDoLancamento { get; set; }
		public int? IdAnoAgricola { get; set; }
		/// <summary>
		/// These are two independent flags, and nothing here prevents both, or neither, from being
		/// set.
		/// </summary>
		public bool IsFrequenciaAnual { get; set; }
		public bool IsFrequenciaMensal { get; set; }
		public List<Item> Itens { get; set; }
		public int MesDeReferencia { get; set; }

		public class Item
		{
			public int IdItem { get; set; }
			public decimal ValorDaDepreciacao { get; set; }
		}
	}
}
