/*
 * Carries one header record plus five child lists: Compromissos, Descontos, Itens, Proventos and
 * Tributos. Each child class has its own Id and an IdFolha that points back to the parent. No
 * logic runs here. Every list stays null until a caller assigns it. Non-nullable numbers and dates
 * read 0 and DateTime.MinValue when unset, so an unset value looks the same as a real zero.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class FolhaDePagamentoDTO
	{
		public string Categoria { get; set; }
		public List<Compromisso> Compromissos { get; set; }
		/// <summary>
		/// This flag is stored on its own and is not derived from Proventos; nothing here keeps the
		/// two in step.
		/// </summary>
		public bool ContemProventos { get; set; }
		public DateTime DataDeLancamento { get; set; }
		public DateTime DataDeReferencia { get; set; }
		public List<Desconto> Descontos { get; set; }
		public string Historico { get; set; }
		public int IdAnoAgricola { get; set; }
		public int IdCentroDeCusto { get; set; }
		public int IdEmpresa { get; set; }
		/// <summary>
		/// Nullable, so null marks a missing link, while the plain int Ids above read 0 when unset.
		/// </summary>
		public int? IdFuncionario { get; set; }
		public int? IdImovel { get; set; }
		public List<Item> Itens { get; set; }
		public string MatriculaCEI { get; set; }
		public List<Provento> Proventos { get; set; }
		/// <summary>
		/// Holds the caller's array reference, so later changes to that array show through this
		/// property.
		/// </summary>
		public byte[] TimeStamp { get; set; }
		public List<Tributo> Tributos { get; set; }
		/// <summary>
		/// A stored value; it is not computed here from Proventos, Descontos or Tributos.
		/// </summary>
		public decimal ValorTotalLiquido { get; set; }

		public class Compromisso
		{
			public int Id { get; set; }
			public int IdContaContabil { get; set; }
			public int IdFolha { get; set; }
			public int IdFornecedor { get; set; }
			public decimal Valor { get; set; }
			/// <summary>
			/// Nullable, so an entry may have no due date at all.
			/// </summary>
			public DateTime? Vencimento { get; set; }
		}

		/// <summary>
		/// Has the same four-member shape as Provento and Tributo; only the list that holds an
		/// instance tells them apart.
		/// </summary>
		public class Desconto
		{
			public int Id { get; set; }
			public int IdEvento { get; set; }
			public int IdFolha { get; set; }
			public decimal Valor { get; set; }
		}

		public class Item
		{
			public int Id { get; set; }
			public int IdContaContabil { get; set; }
			public int IdFolha { get; set; }
			public string Natureza { get; set; }
			public decimal Valor { get; set; }
		}

		public class Provento
		{
			public int Id { get; set; }
			public int IdEvento { get; set; }
			public int IdFolha { get; set; }
			public decimal Valor { get; set; }
		}

		public class Tributo
		{
			public int Id { get; set; }
			public int IdEvento { get; set; }
			public int IdFolha { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
