/*
 * Identifies one lot of a stock item by a Numero string and an Id, with an optional DataDeValidade
 * that is null when absent.
 */
using System;

namespace DataTransfer.DTO
{
	public class LoteDeEstoqueDTO
	{
		public DateTime? DataDeValidade { get; set; }
		public int Id { get; set; }
		public int IdItemDeEstoque { get; set; }
		public string Numero { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
