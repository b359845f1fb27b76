using Domain.ContabilidadeGerencial;

namespace DataTransfer.DTO
{
	public class SalvaMensagemContabilNaContabilidadeGerencialDTO
	{
		public LancamentoContabilBO lancamento { get; set; }
	}
}
