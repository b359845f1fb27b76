/*
 * Describes a packing shipment for a production order: the issue date, origin packing house,
 * destination warehouse, driver, vehicle plate and timestamp bytes.
 */
using System;

namespace DataTransfer.DTO
{
	public class ExpedicaoPackingDTO
	{
		public DateTime DataDeEmissao { get; set; }
		public int Id { get; set; }
		public int IdArmazemDeDestino { get; set; }
		public int IdMotorista { get; set; }
		public int IdOrdemDeProducao { get; set; }
		public int IdPackingHouseDeOrigem { get; set; }
		public string PlacaDoVeiculo { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
