/*
 * Holds a Consumo value per stock item for one Ano and Mes at one granja and storage location. Ano
 * and Mes are separate plain ints with no range check here.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class InventarioDeRacoesEmGranjaDTO
	{
		public int Ano { get; set; }
		public int IdAnoAgricola { get; set; }
		public int IdGranja { get; set; }
		public int IdLocalDeArmazenagem { get; set; }
		public List<Item> Itens { get; set; }
		public int Mes { get; set; }
		public byte[] TimeStamp { get; set; }

		public class Item
		{
			public decimal Consumo { get; set; }
			public int IdItemDeEstoque { get; set; }
		}
	}
}
