/*
 * Describes moving a Quantidade of one stock item between two locations, optionally tied to a
 * LoteDeEstoqueDTO, with a document number and a TimeStamp.
 */
using System;

namespace DataTransfer.DTO
{
	public class TransferenciaDeEstoqueDTO
	{
		public DateTime DataReferencia { get; set; }
		public int IdLocalDeOrigem { get; set; }
		public int IdLocalDeDestino { get; set; }
		public int IdItemDeEstoque { get; set; }
		public LoteDeEstoqueDTO Lote { get; set; }
		public decimal Quantidade { get; set; }
		public string NumeroDocumento { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
