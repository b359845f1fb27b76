/*
 * Holds a sales order: emission date, order number, customer and company references, item lines
 * and a byte-array TimeStamp. Each item points at a stock item, a field and a storage location and
 * holds unit price, quantity and value.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class PedidoDeVendaDTO
	{
		public DateTime DataDeEmissao { get; set; }
		public Info InfoCliente { get; set; }
		public Info InfoEmpresa { get; set; }
		public List<Item> Itens { get; set; }
		public string NumeroDoPedido { get; set; }
		public byte[] TimeStamp { get; set; }

		/// <summary>
		/// Info wraps only an Id, so customer, company and item references travel as small objects
		/// rather than as bare ints.
		/// </summary>
		public class Info
		{
			public int Id { get; set; }
		}

		public class Item
		{
			public Info InfoItemDeEstoque { get; set; }
			public Info InfoLavoura { get; set; }
			public Info InfoLocalDeArmazenagem { get; set; }
			public int Id { get; set; }
			public int IdPedido { get; set; }
			public decimal PrecoUnitario { get; set; }
			public decimal Quantidade { get; set; }
			/// <summary>
			/// Valor sits beside PrecoUnitario and Quantidade as its own field; nothing here
			/// multiplies them.
			/// </summary>
			public decimal Valor { get; set; }
		}
	}
}
