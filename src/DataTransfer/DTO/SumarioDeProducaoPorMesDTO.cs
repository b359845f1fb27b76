/*
 * Wraps a single decimal Quantidade and carries no month or year field of its own.
 */
namespace DataTransfer.DTO
{
	public class SumarioDeProducaoPorMesDTO
	{
		public decimal Quantidade { get; set; }
	}
}
