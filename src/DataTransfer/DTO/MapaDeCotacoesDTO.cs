/*
 * Holds a quotation map: the source RequisicaoDeCompraDTO, a list of Fornecedor entries each with
 * a Sequencia, and Cotacao lines each with a list of PrecoCotado. A PrecoCotado carries no
 * supplier key or sequence, so its supplier cannot be read from the quote itself.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class MapaDeCotacoesDTO
	{
		public List<Cotacao> Cotacoes { get; set; }
		public DateTime DataDeCriacao { get; set; }
		public List<Fornecedor> Fornecedores { get; set; }
		public RequisicaoDeCompraDTO Requisicao { get; set; }
		public byte[] TimeStamp { get; set; }
		public string Titulo { get; set; }

		public class Cotacao
		{
			public string Discriminacao { get; set; }
			public int Id { get; set; }
			/// <summary>
			/// Both item links are nullable, so a line may rest only on its Discriminacao text.
			/// </summary>
			public int? IdItemDeEstoque { get; set; }
			public int? IdItemDeRequisicao { get; set; }
			public int IdUnidadeDeMedida { get; set; }
			public decimal Quantidade { get; set; }
			public List<PrecoCotado> Precos { get; set; }

			public class PrecoCotado
			{
				public decimal ValorUnitario { get; set; }
				public decimal Frete { get; set; }
				public decimal Seguro { get; set; }
				public decimal OutrasDespesas { get; set; }
				public decimal Icms { get; set; }
				public decimal Ipi { get; set; }
				public decimal Desconto { get; set; }
				/// <summary>
				/// Preco is stored beside its parts (ValorUnitario, Frete, Seguro, OutrasDespesas,
				/// Icms, Ipi, Desconto) and is not computed from them here.
				/// </summary>
				public decimal Preco { get; set; }
				public decimal Quantidade { get; set; }
			}
		}

		public class Fornecedor
		{
			public int IdFornecedor { get; set; }
			public string NomeDoContato { get; set; }
			/// <summary>
			/// Sequencia is a plain int; nothing here checks it for uniqueness or sorts by it.
			/// </summary>
			public int Sequencia { get; set; }
		}
	}
}
