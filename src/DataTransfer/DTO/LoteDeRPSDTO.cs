/*
 * Carries one batch record for a company: batch number, protocol string, an int Situacao and a
 * DataRecebimento that stays null until set.
 */
using System;

namespace DataTransfer.DTO
{
	public class LoteDeRPSDTO
	{
		public DateTime? DataRecebimento { get; set; }
		public int IdEmpresa { get; set; }
		public int NumeroDoLote { get; set; }
		public string NumeroProtocolo { get; set; }
		public int Situacao { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
