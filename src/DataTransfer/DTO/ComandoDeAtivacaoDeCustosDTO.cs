/*
 * Bundles one flag with a list of items, each naming an agricultural year, crop, company and
 * period.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ComandoDeAtivacaoDeCustosDTO
	{
		public bool IsZerarContasDeCulturasEmFormacao { get; set; }
		/// <summary>
		/// Left null until a caller assigns it, since nothing in this class creates the list.
		/// </summary>
		public List<ItemDTO> Itens { get; set; }

		public class ItemDTO
		{
			public int IdAnoAgricola { get; set; }
			public int IdCultura { get; set; }
			public int IdEmpresa { get; set; }
			public BasicPeriodoDTO Periodo { get; set; }
		}
	}
}
