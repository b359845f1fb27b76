/*
 * Holds the buy and sell values of one currency id on one Data, with a TimeStamp.
 */
using System;

namespace DataTransfer.DTO
{
	public class ValorDeMoedaDTO
	{
		public int IdMoeda { get; set; }
		public DateTime Data { get; set; }
		public decimal ValorCompra { get; set; }
		public decimal ValorVenda { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
