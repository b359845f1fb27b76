/*
 * Wraps one import batch: header values plus a list of Items, each holding one raw Dados string
 * and a Sequencia number. Nothing here sorts by Sequencia or rejects repeated numbers, so the
 * order is simply the list order.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ImportacaoDeDadosDTO
	{
		public DateTime DataDaTransacao { get; set; }
		public DateTime DataEHora { get; set; }
		public int IdContaContabil { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public int IdUsuario { get; set; }
		public List<Item> Itens { get; set; }
		public string Sumario { get; set; }
		public string Tipo { get; set; }

		public class Item
		{
			public string Dados { get; set; }
			public int Sequencia { get; set; }
		}
	}
}
