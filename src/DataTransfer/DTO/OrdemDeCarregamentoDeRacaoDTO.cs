/*
 * Describes a feed loading order for a granja, with issue, shipping and delivery dates and a user
 * id for each step. It holds an optional weighing, the driver and plate, and a list of Item rows.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class OrdemDeCarregamentoDeRacaoDTO
	{
		/// <summary>
		/// Only the issue date and issuing user are required, while shipping, delivery and their
		/// users are nullable.
		/// </summary>
		public DateTime? DataDeEmbarque { get; set; }
		public DateTime DataDeEmissao { get; set; }
		public DateTime? DataDeEntrega { get; set; }
		public int IdGranja { get; set; }
		public int? IdPesagem { get; set; }
		public int? IdUsuarioDeEmbarque { get; set; }
		public int IdUsuarioDeEmissao { get; set; }
		public int? IdUsuarioDeEntrega { get; set; }
		public List<Item> Itens { get; set; }
		public string NomeDoMotorista { get; set; }
		public string PlacaDoVeiculo { get; set; }
		public byte[] TimeStamp { get; set; }

		/// <summary>
		/// Each Item links an order-item id to a quantity, with an optional batch, box number and
		/// seal.
		/// </summary>
		public class Item
		{
			public int Id { get; set; }
			public int? IdBatelada { get; set; }
			public int IdItemDePedido { get; set; }
			public int IdOrdem { get; set; }
			public decimal Quantidade { get; set; }
			public int? NumeroDaCaixa { get; set; }
			public string NumeroDoLacre { get; set; }
		}
	}
}
