/*
 * Carries one dated movement with a list of item lines. Each line names a location, an item, an
 * optional lot and an optional pesagem, plus display strings for the item name and unit
 * abbreviation.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class MovimentacaoDeInsumosDTO
	{
		public DateTime Data { get; set; }
		public List<ItemDTO> Itens { get; set; }

		public class ItemDTO
		{
			public decimal Quantidade { get; set; }
			public string NomeDoItem { get; set; }
			public int IdLocal { get; set; }
			public int IdItem { get; set; }
			/// <summary>
			/// A full LoteDeEstoqueDTO reference, or null when no lot is set.
			/// </summary>
			public LoteDeEstoqueDTO Lote { get; set; }
			public int? IdPesagem { get; set; }
			public string AbreviaturaDaUnidade { get; set; }
		}
	}
}
