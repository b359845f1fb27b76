/*
 * Balance of a service order: total area; per-item quantity, withdrawn quantity and value; and the
 * plot and operator names, each held in one string. The lists stay null until assigned.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class BalancoDeOrdemDeServicoDTO
	{
		public decimal AreaTotal { get; set; }
		public int IdOrdemDeServico { get; set; }
		public List<Item> Itens { get; set; }
		public List<Movimento> Movimentos { get; set; }
		public string NomesDoTalhoes { get; set; }
		public string NomesDosOperadores { get; set; }

		public class Item
		{
			public string AbreviaturaDaUnidadeDeMedida { get; set; }
			public int IdItemDeEstoque { get; set; }
			public string NomeDoItemDeEstoque { get; set; }
			public decimal Quantidade { get; set; }
			public decimal QuantidadeRetirada { get; set; }
			public decimal ValorTotal { get; set; }
		}

		/// <summary>
		/// Declares no members, so Movimentos entries carry no data.
		/// </summary>
		public class Movimento
		{
		}
	}
}
