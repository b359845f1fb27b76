/*
 * Pairs a day count with a decimal percentage for one payment term.
 */
namespace DataTransfer.DTO
{
	public class PrazoDePagamentoDTO
	{
		public int Dias { get; set; }
		public decimal Percentagem { get; set; }
	}
}
