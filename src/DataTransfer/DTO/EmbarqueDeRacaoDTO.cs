/*
 * Records a feed shipment: optional date and weighing id, driver name and vehicle plate.
 */
using System;

namespace DataTransfer.DTO
{
	public class EmbarqueDeRacaoDTO
	{
		public DateTime? DataDeEmbarque { get; set; }
		public int? IdPesagem { get; set; }
		public string NomeDoMotorista { get; set; }
		public string PlacaDoVeiculo { get; set; }
	}
}
