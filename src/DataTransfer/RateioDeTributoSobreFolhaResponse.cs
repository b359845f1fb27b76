/*
 * Mirrors the request's Itens, adding to each Item a Rateios list. Each Rateio entry gives a
 * cost-center id, that center's name and a Valor.
 */
using System.Collections.Generic;

namespace DataTransfer
{
	public class RateioDeTributoSobreFolhaResponse
	{
		public List<Item> Itens { get; set; }

		public class Item
		{
			public int IdReceitaESocial { get; set; }
			public decimal Valor { get; set; }
			public List<Rateio> Rateios { get; set; }
		}

		public class Rateio
		{
			public int IdCentroDeCustos { get; set; }
			public string NomeDoCentroDeCustos { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
