/*
 * Labor entry for one service order: a target and two per-unit pay rates sit at the top level
 * beside the per-employee items, and nothing is computed here.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ApontamentoDeMaoDeObraDTO
	{
		public DateTime DataDeReferencia { get; set; }
		public int IdOrdemDeServico { get; set; }
		public List<Item> Itens { get; set; }
		public decimal Meta { get; set; }
		public decimal RemuneracaoPorUnidade { get; set; }
		public decimal RemuneracaoPorUnidadeAcimaDaMeta { get; set; }

		/// <summary>
		/// Id identifies the row itself, separately from IdFuncionario.
		/// </summary>
		public class Item
		{
			public decimal HorasTrabalhadas { get; set; }
			public int Id { get; set; }
			public int IdFuncionario { get; set; }
			public decimal Producao { get; set; }
			public decimal Remuneracao { get; set; }
		}
	}
}
