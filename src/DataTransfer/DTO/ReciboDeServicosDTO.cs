/*
 * Holds a service receipt: issue and due dates, client, company, notes, a discount value and
 * TimeStamp, plus item lines.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ReciboDeServicosDTO
	{
		public DateTime DataDeEmissao { get; set; }
		public DateTime DataDeVencimento { get; set; }
		public int IdCliente { get; set; }
		public int IdEmpresa { get; set; }
		public string Observacoes { get; set; }
		public decimal ValorDoDesconto { get; set; }
		public byte[] TimeStamp { get; set; }
		public List<Item> Itens { get; set; }

		public class Item
		{
			public int Id { get; set; }
			/// <summary>
			/// Each item points back through IdRecibo and names a credit account, a business unit,
			/// an optional contract, a description and a value.
			/// </summary>
			public int IdRecibo { get; set; }
			public int IdContaCredito { get; set; }
			public int? IdContrato { get; set; }
			public int IdUnidadeDeNegocio { get; set; }
			public string Descricao { get; set; }
			public decimal Valor { get; set; }
			/// <summary>
			/// Items carry their own TimeStamp, separate from the receipt's.
			/// </summary>
			public byte[] TimeStamp { get; set; }
		}
	}
}
