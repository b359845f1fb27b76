/*
 * Wraps a single service measurement for closing a service order.
 */
namespace DataTransfer.DTO
{
	public class EncerramentoDeOrdemDeServicoDTO
	{
		public MedicaoDeServicoDTO Medicao { get; set; }
	}
}
