/*
 * Defines a payment term band up to a limit value, split into installments that each carry days of
 * term and a percentage.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class FaixaDePrazoDePagamentoDTO
	{
		public List<Prazo> Prazos { get; set; }
		public byte[] TimeStamp { get; set; }
		public decimal ValorLimite { get; set; }

		public class Prazo
		{
			public int DiasDePrazo { get; set; }
			public int Id { get; set; }
			public int IdFaixa { get; set; }
			public int NumeroDaParcela { get; set; }
			/// <summary>
			/// Nothing here checks that the percentages across Prazos add up to 100.
			/// </summary>
			public decimal Percentagem { get; set; }
		}
	}
}
