/*
 * The outer class is empty. The data lives in the nested ValorDTO, which holds one value per rate
 * id and reference date.
 */
using System;

namespace DataTransfer.DTO
{
	public class ValoresDeTaxaReferencialDTO
	{
		public class ValorDTO
		{
			public DateTime DataDeReferencia { get; set; }
			public int IdTaxa { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
