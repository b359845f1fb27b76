/*
 * Holds one versioned formula: dates, two percentages, a Versao number and a list of Items. Each
 * Item names an IdProduto with a Quantidade and a Tolerancia. Activation and inactivation dates
 * are nullable but DataDaImplantacao is not, so only that date always holds a value.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class FormulaDeRacaoDTO
	{
		public DateTime? DataDaAtivacao { get; set; }
		public DateTime DataDaImplantacao { get; set; }
		public DateTime? DataDaInativacao { get; set; }
		public int IdProduto { get; set; }
		public int IdUsuario { get; set; }
		public List<Item> Itens { get; set; }
		public decimal PercentagemMilhoSeco { get; set; }
		public decimal PercentagemMilhoUmido { get; set; }
		public int Versao { get; set; }

		public class Item
		{
			public int Id { get; set; }
			public int IdFormulaDeRacao { get; set; }
			public int IdProduto { get; set; }
			/// <summary>
			/// Quantidade and Tolerancia are plain decimals; nothing here compares one to the
			/// other.
			/// </summary>
			public decimal Quantidade { get; set; }
			public decimal Tolerancia { get; set; }
		}
	}
}
