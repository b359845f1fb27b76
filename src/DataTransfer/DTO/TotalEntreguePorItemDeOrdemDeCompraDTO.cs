/*
 * Pairs ordered and delivered quantities. The outstanding remainder is not stored.
 */
namespace DataTransfer.DTO
{
	public class TotalEntreguePorItemDeOrdemDeCompraDTO
	{
		public decimal QuantidadePedida { get; set; }
		public decimal QuantidadeEntregue { get; set; }
	}
}
