/*
 * Holds a ledger account id, a supplier id and a grouping flag.
 */
namespace DataTransfer.DTO
{
	public class ParametroDeFolhaDePagamentoDTO
	{
		public int IdContaContabil { get; set; }
		public int IdFornecedor { get; set; }
		public bool IsAgruparPorCEI { get; set; }
	}
}
