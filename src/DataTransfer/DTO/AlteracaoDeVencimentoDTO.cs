/*
 * Pairs an original due date with a proposed one for an optional origin.
 */
using System;

namespace DataTransfer.DTO
{
	public class AlteracaoDeVencimentoDTO
	{
		public DateTime DataVencimentOriginal { get; set; }
		public DateTime DataVencimentoProposta { get; set; }
		public int? IdOrigem { get; set; }
	}
}
