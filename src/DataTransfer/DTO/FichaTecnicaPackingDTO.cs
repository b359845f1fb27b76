/*
 * Defines a packing technical sheet: the product, its net weight and a description, plus the
 * component stock items with their quantities.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class FichaTecnicaPackingDTO
	{
		public string Descricao { get; set; }
		public List<Item> Itens { get; set; }
		public decimal PesoLiquido { get; set; }
		public ItemDeEstoqueDTO Produto { get; set; }
		public byte[] TimeStamp { get; set; }

		public class Item
		{
			public ItemDeEstoqueDTO ItemDeEstoque { get; set; }
			public decimal Quantidade { get; set; }
		}
	}
}
