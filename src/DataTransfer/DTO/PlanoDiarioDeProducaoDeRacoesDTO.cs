/*
 * Lists a day's feed production plan: production date, workflow id, and ordered items each naming
 * a stock item and the quantity to produce.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class PlanoDiarioDeProducaoDeRacoesDTO
	{
		public DateTime DataDeProducao { get; set; }
		public int IdWorkflow { get; set; }
		public List<Item> Itens { get; set; }

		public class Item
		{
			public ItemDeEstoqueDTO ItemDeEstoque { get; set; }
			public int Id { get; set; }
			/// <summary>
			/// IdItemDePedido is nullable, so a plan line need not come from an order item.
			/// </summary>
			public int? IdItemDePedido { get; set; }
			public int IdPlano { get; set; }
			public decimal QuantidadeAProduzir { get; set; }
			/// <summary>
			/// Sequencia orders the lines; the list does not sort itself by it.
			/// </summary>
			public int Sequencia { get; set; }
		}
	}
}
