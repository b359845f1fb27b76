/*
 * Records raw material entry for a production order: the date, an optional container count, total
 * net weight and average weight per container.
 */
using System;

namespace DataTransfer.DTO
{
	public class EntradaDeMateriaPrimaPackingDTO
	{
		public DateTime DataDeLancamento { get; set; }
		public int IdOrdemDeProducao { get; set; }
		public int? NumeroDeContentores { get; set; }
		/// <summary>
		/// PesoLiquidoTotal is an int while PesoMedioPorContentor is decimal, and nothing here
		/// derives one from the other.
		/// </summary>
		public int? PesoLiquidoTotal { get; set; }
		public decimal? PesoMedioPorContentor { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
