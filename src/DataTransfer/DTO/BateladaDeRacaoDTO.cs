/*
 * Feed batch record with planned and produced quantities, two nullable production date fields, an
 * optional storage location and user, and Destinos listing where the batch goes; carries data
 * only.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class BateladaDeRacaoDTO
	{
		public DateTime? DataDeProducao { get; set; }
		public DateTime? DataEHoraProducao { get; set; }
		public List<Destino> Destinos { get; set; }
		public int IdItemDeEstoque { get; set; }
		public int IdItemDePlanoDeProducao { get; set; }
		public int? IdLocalDeArmazenagem { get; set; }
		public int? IdUsuario { get; set; }
		public bool IsAvulsa { get; set; }
		public int NumeroDaBatelada { get; set; }
		public string Observacoes { get; set; }
		public decimal QuantidadeAProduzir { get; set; }
		public decimal QuantidadeProduzida { get; set; }
		public byte[] TimeStamp { get; set; }

		/// <summary>
		/// Links a quantity to one order item through IdItemDePedido and to its batch through
		/// IdBatelada.
		/// </summary>
		public class Destino
		{
			public int Id { get; set; }
			public int IdBatelada { get; set; }
			public int IdItemDePedido { get; set; }
			public decimal Quantidade { get; set; }
		}
	}
}
