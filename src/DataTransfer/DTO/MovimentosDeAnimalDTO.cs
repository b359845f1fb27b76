/*
 * Sums up one animal by id, code, category, breed and origin, with its GTA data, and lists its
 * movements as nested Item rows.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class MovimentosDeAnimalDTO
	{
		public string CategoriaDoAnimal { get; set; }
		public string CodigoDoAnimal { get; set; }
		public int IdAnimal { get; set; }
		public List<Item> Itens { get; set; }
		public string NomeDaEmpresaGTA { get; set; }
		public string NumeroDaGTA { get; set; }
		public string ProcedenciaDoAnimal { get; set; }
		public string RacaDoAnimal { get; set; }

		public class Item
		{
			public string NomeDaEmpresaGTA { get; set; }
			public string NumeroDaGTA { get; set; }
			public DateTime Data { get; set; }
			public int IdMovimento { get; set; }
			/// <summary>
			/// IsEntrada and IsSaida are separate flags, so nothing here stops a row from having
			/// both set or neither.
			/// </summary>
			public bool IsEntrada { get; set; }
			public bool IsSaida { get; set; }
		}
	}
}
