/*
 * Carries one payable provision entry: account, optional cost center and business unit, value and
 * IdLancamento.
 */
namespace DataTransfer.DTO
{
	public class ProvisaoContabilDeContaAPagarDTO
	{
		public int? IdCentroDeCusto { get; set; }
		public int IdContaContabil { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public decimal Valor { get; set; }
		public int IdLancamento { get; set; }
	}
}
