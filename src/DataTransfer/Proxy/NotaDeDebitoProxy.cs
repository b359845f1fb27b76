/*
 * Holds an Id, an issue date and a decimal total.
 */
using System;

namespace DataTransfer.Proxy
{
	public class NotaDeDebitoProxy
	{
		public int Id { get; set; }
		public DateTime DataDeEmissao { get; set; }
		public decimal ValorTotal { get; set; }
	}
}
