/*
 * Describes a transfer of Valor between two MovimentacaoFinanceiraDTO objects, one for the origin
 * and one for the destination, with two dates, a description, a type id and a document number.
 */
using System;

namespace DataTransfer.DTO
{
	public class TransferenciaEntreContasDTO
	{
		public DateTime Data { get; set; }
		public DateTime DataVencimento { get; set; }
		public string Descricao { get; set; }
		public int IdTipoDeTransferencia { get; set; }
		public string NumeroDoDocumento { get; set; }
		public decimal Valor { get; set; }
		public MovimentacaoFinanceiraDTO MovimentacaoDeOrigem { get; set; }
		public MovimentacaoFinanceiraDTO MovimentacaoDeDestino { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
