/*
 * Describes the confirmation of a delivery against a note (IdNota): the receiving date and entry
 * document numbers, a list of items and a list of volumes. Each Item links to a note item by
 * IdItemDeNota. An Item can also carry its own weighing, a classification with per-variable
 * readings and discounts, and a split of its quantity across contracts. Child records point back
 * to their item through IdItemDeConfirmacaoDeEntrega, so a flattened list can be regrouped by that
 * id.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ConfirmacaoDeEntregaDTO
	{
		public DateTime DataDaEntrega { get; set; }
		public int IdNota { get; set; }
		public List<Item> Itens { get; set; }
		public string NumeroNFEntrada { get; set; }
		public string NumeroRomaneioEntrada { get; set; }
		public string NumeroTicketEntrada { get; set; }
		public byte[] TimeStamp { get; set; }
		public List<Volume> Volumes { get; set; }

		public class ApropriacaoPorContratoDTO
		{
			public int Id { get; set; }
			public int IdContrato { get; set; }
			public int IdItemDeConfirmacaoDeEntrega { get; set; }
			/// <summary>
			/// Percentagem and Quantidade are both stored, and nothing in this class keeps one
			/// consistent with the other.
			/// </summary>
			public decimal Percentagem { get; set; }
			public decimal Quantidade { get; set; }
		}

		public class ClassificacaoDeEntradaDTO
		{
			/// <summary>
			/// Nullable here, unlike the non-null QuantidadeBase on each ItemDeClassificacaoDTO, so
			/// a classification can exist without a table or base quantity.
			/// </summary>
			public int? IdTabela { get; set; }
			public List<ItemDeClassificacaoDTO> Itens { get; set; }
			public int? QuantidadeBase { get; set; }
		}

		public class Item
		{
			public List<ApropriacaoPorContratoDTO> ApropriacoesPorContrato { get; set; }
			public ClassificacaoDeEntradaDTO ClassificacaoDeEntrada { get; set; }
			public int Id { get; set; }
			public int IdItemDeNota { get; set; }
			public PesagemDeEntradaDTO PesagemDeEntrada { get; set; }
			/// <summary>
			/// The three entry values are nullable, so an item can be confirmed without quantity or
			/// value, and nothing here derives the total from quantity times unit value.
			/// </summary>
			public decimal? QuantidadeEntrada { get; set; }
			public decimal? ValorTotalEntrada { get; set; }
			public decimal? ValorUnitarioEntrada { get; set; }
		}

		public class ItemDeClassificacaoDTO
		{
			public int Id { get; set; }
			public int IdItemDeConfirmacaoDeEntrega { get; set; }
			public int IdVariavel { get; set; }
			public bool IsDescontoFixado { get; set; }
			public decimal? Leitura { get; set; }
			public decimal? PercentagemDesconto { get; set; }
			public int QuantidadeBase { get; set; }
			public int? QuantidadeDesconto { get; set; }
		}

		public class PesagemDeEntradaDTO
		{
			public decimal PesoBruto { get; set; }
			public decimal PesoLiquido { get; set; }
			public decimal Tara { get; set; }
		}

		public class Volume
		{
			public int Id { get; set; }
			public int IdVolumeDeNota { get; set; }
			/// <summary>
			/// Volume entry weights and count are nullable and independent of the note's own
			/// volume, which is referenced only by IdVolumeDeNota.
			/// </summary>
			public decimal? PesoBrutoEntrada { get; set; }
			public decimal? PesoLiquidoEntrada { get; set; }
			public int? QuantidadeEntrada { get; set; }
		}
	}
}
