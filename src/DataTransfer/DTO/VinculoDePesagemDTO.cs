/*
 * Links a weighed amount to one document, given by id, type string, number and reference date.
 */
using System;

namespace DataTransfer.DTO
{
	public class VinculoDePesagemDTO
	{
		public int IdDocumento { get; set; }
		public string TipoDeDocumento { get; set; }
		public string NumeroDoDocumento { get; set; }
		public DateTime DataDeReferencia { get; set; }
		public decimal PesoVinculado { get; set; }
	}
}
