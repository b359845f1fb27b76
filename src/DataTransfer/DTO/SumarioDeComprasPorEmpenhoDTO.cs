/*
 * Plain settable holder for two decimal totals, ValorOrdensPecas and ValorOrdensServicos.
 */
namespace DataTransfer.DTO
{
	public class SumarioDeComprasPorEmpenhoDTO
	{
		public decimal ValorOrdensPecas { get; set; }
		public decimal ValorOrdensServicos { get; set; }
	}
}
