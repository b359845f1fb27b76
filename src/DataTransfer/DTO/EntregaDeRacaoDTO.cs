/*
 * Carries only the delivery date of a feed delivery.
 */
using System;

namespace DataTransfer.DTO
{
	public class EntregaDeRacaoDTO
	{
		public DateTime DataDeEntrega { get; set; }
	}
}
