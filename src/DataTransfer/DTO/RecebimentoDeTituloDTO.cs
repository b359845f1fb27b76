/*
 * Holds one receipt of a receivable title: receipt and credit dates, optional cheque, financial
 * movement and checking account links.
 */
using System;

namespace DataTransfer.DTO
{
	public class RecebimentoDeTituloDTO
	{
		public int IdRecebimento { get; set; }
		public int? IdOrigemDaContaAReceber { get; set; }
		public DateTime DataRecebimento { get; set; }
		public DateTime DataCredito { get; set; }
		public string NumeroDoCheque { get; set; }
		public int? IdMovimentacaoFinanceira { get; set; }
		public int? IdContaCorrente { get; set; }
		/// <summary>
		/// Principal, interest, fine, other additions, discounts and exchange variation are
		/// separate decimals; nothing here nets them into a total.
		/// </summary>
		public decimal ValorPrincipal { get; set; }
		public decimal ValorDosJuros { get; set; }
		public decimal ValorDaMulta { get; set; }
		public decimal ValorDeOutrosAcrescimos { get; set; }
		public decimal ValorDosDescontos { get; set; }
		public decimal ValorDaVariacaoCambial { get; set; }
	}
}
