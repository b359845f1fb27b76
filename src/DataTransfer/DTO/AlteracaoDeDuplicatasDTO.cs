/*
 * Proposes new installments for an optional origin; carries data only.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class AlteracaoDeDuplicatasDTO
	{
		/// <summary>
		/// Not initialized, so it is null until assigned; each entry keeps its own Id.
		/// </summary>
		public List<DuplicataDTO> DuplicatasPropostas { get; set; }
		public int? IdOrigem { get; set; }

		public class DuplicataDTO
		{
			public DateTime DataVencimento { get; set; }
			public int Id { get; set; }
			public string NumeroParcela { get; set; }
			public decimal Valor { get; set; }
			public decimal ValorDasRetencoes { get; set; }
		}
	}
}
