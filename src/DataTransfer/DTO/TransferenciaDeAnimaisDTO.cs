/*
 * Holds the header of a move between two locations, with GTA data and a unit price. Its Itens list
 * gives, for each Item, an animal id, a movement id, an age, a weight and a value.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class TransferenciaDeAnimaisDTO
	{
		public DateTime Data { get; set; }
		public int IdLocalDeOrigem { get; set; }
		public int IdLocalDeDestino { get; set; }
		/// <summary>
		/// Only IdEmpresaGTA is a nullable id. NumeroDaGTA is a plain string with no initializer.
		/// </summary>
		public int? IdEmpresaGTA { get; set; }
		public string NumeroDaGTA { get; set; }
		public string NumeroDocumento { get; set; }
		public decimal PrecoUnitario { get; set; }
		public string UnidadeDoPreco { get; set; }
		public List<Item> Itens { get; set; }

		public class Item
		{
			public int IdAnimal { get; set; }
			public int IdMovimento { get; set; }
			public int Idade { get; set; }
			public decimal Peso { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
