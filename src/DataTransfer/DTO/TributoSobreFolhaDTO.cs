/*
 * Three-level tree. A header for one company and competence month holds Itens, each Item holds
 * Rateios, and each Rateio points back to its Item through IdItemDeTributoSobreFolha.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class TributoSobreFolhaDTO
	{
		public int IdEmpresa { get; set; }
		public int AnoDeCompetencia { get; set; }
		public int MesDeCompetencia { get; set; }
		public DateTime DataDeLancamento { get; set; }
		public DateTime DataDeVencimento { get; set; }
		/// <summary>
		/// None of these types ties this Valor to the sum of the item or rateio values.
		/// </summary>
		public decimal Valor { get; set; }
		public byte[] TimeStamp { get; set; }
		public List<Item> Itens { get; set; }

		public class Item
		{
			public int Id { get; set; }
			public int IdReceitaESocial { get; set; }
			public decimal Valor { get; set; }
			public List<Rateio> Rateios { get; set; }
		}

		public class Rateio
		{
			public int Id { get; set; }
			public int IdCentroDeCustos { get; set; }
			public int IdItemDeTributoSobreFolha { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
