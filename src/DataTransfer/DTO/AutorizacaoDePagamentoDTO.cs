/*
 * Payment authorization for a checking account and reference date, with per-payable items and a
 * PagamentoAutorizado flag.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class AutorizacaoDePagamentoDTO
	{
		public DateTime DataDeReferencia { get; set; }
		public int IdContaCorrente { get; set; }
		public List<Item> Itens { get; set; }
		public bool PagamentoAutorizado { get; set; }
		public byte[] TimeStamp { get; set; }

		/// <summary>
		/// One authorized amount for one IdContaAPagar.
		/// </summary>
		public class Item
		{
			public int Id { get; set; }
			public int IdContaAPagar { get; set; }
			public decimal ValorAutorizado { get; set; }
		}
	}
}
