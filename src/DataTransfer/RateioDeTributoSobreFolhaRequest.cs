/*
 * Carries Itens, each a revenue id with a Valor, for one company and competence month.
 * OpcaoDeRateio is a free string, and the items carry no Rateios.
 */
using System.Collections.Generic;

namespace DataTransfer
{
	public class RateioDeTributoSobreFolhaRequest
	{
		public int IdEmpresa { get; set; }
		public int AnoDeCompetencia { get; set; }
		public int MesDeCompetencia { get; set; }
		public string OpcaoDeRateio { get; set; }
		public List<Item> Itens { get; set; }

		public class Item
		{
			public int IdReceitaESocial { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
