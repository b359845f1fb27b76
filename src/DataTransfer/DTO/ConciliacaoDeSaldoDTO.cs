/*
 * Pairs a current-account id with a balance on a given date.
 */
using System;

namespace DataTransfer.DTO
{
	public class ConciliacaoDeSaldoDTO
	{
		public DateTime Data { get; set; }
		public int IdContaCorrente { get; set; }
		public decimal Saldo { get; set; }
	}
}
