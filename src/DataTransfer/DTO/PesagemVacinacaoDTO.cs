/*
 * Holds a weighing and vaccination event: date, livestock location, optional storage location, the
 * inputs used and the animals handled, plus a TimeStamp. Each animal line carries codes, weight,
 * an optional destination and sub-items.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class PesagemVacinacaoDTO
	{
		public DateTime DataRealizacao { get; set; }
		public int? IdLocalDeArmazenagem { get; set; }
		public int IdLocalDePecuaria { get; set; }
		public List<Insumo> Insumos { get; set; }
		public List<Item> Itens { get; set; }
		public byte[] TimeStamp { get; set; }

		/// <summary>
		/// An input line links a stock item by IdItemDeEstoque.
		/// </summary>
		public class Insumo
		{
			public int Id { get; set; }
			public int IdItemDeEstoque { get; set; }
		}

		public class Item
		{
			/// <summary>
			/// SubItens carry only a Quantidade each; nothing here ties them to the Insumos list.
			/// </summary>
			public List<SubItem> SubItens { get; set; }
			public int Id { get; set; }
			public string CodigoAnimal { get; set; }
			public string CodigoAntigo { get; set; }
			public int IdAnimal { get; set; }
			/// <summary>
			/// IdLocalDeDestino is nullable, so an animal can stay without a destination.
			/// </summary>
			public int? IdLocalDeDestino { get; set; }
			public decimal Peso { get; set; }
			public string NomeDoTouro { get; set; }

			public class SubItem
			{
				public decimal Quantidade { get; set; }
			}
		}
	}
}
