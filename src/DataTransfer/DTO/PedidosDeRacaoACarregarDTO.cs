/*
 * The outer class only groups nested types. A Pedido groups items under IdGranja, and each Item
 * splits its Quantidade across BateladasDestinadas, whose IdBatelada may be null.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class PedidosDeRacaoACarregarDTO
	{
		public class Item
		{
			public List<BateladaDestinada> BateladasDestinadas { get; set; }
			public int Id { get; set; }
			public decimal Quantidade { get; set; }

			public class BateladaDestinada
			{
				public int? IdBatelada { get; set; }
				public decimal Quantidade { get; set; }
			}
		}

		public class Pedido
		{
			public int IdGranja { get; set; }
			public List<Item> Itens { get; set; }
		}
	}
}
