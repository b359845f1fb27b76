/*
 * Checks that a payroll-event BO copies every simple DTO field and that its tax debit account is
 * looked up through the repository by IdContaDebitoTributo when read, so a setup made after
 * Atualiza is still seen.
 */
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;

namespace Domain.Tests.C0
{
	public class EventoDeFolhaDePagamentoBOTests
	{
		[Fact]
		public void C0_23_atualiza_as_contas_de_cada_tipo_de_folha()
		{
			var repo = Fakes.Repo();
			var dto = Fakes.Preenchido<EventoDeFolhaDePagamentoDTO>();
			var bo = new EventoDeFolhaDePagamentoBO().Com(repo);
			bo.Atualiza(dto);
			Fakes.Copiou(dto, bo);
			var tributo = new Domain.ContabilidadeGerencial.ContaContabilBO();
			repo.Setup(r => r.ContasContabeis.ConsultaConta(dto.IdContaDebitoTributo.Value)).Returns(tributo);
			Assert.Same(tributo, bo.ContaDebitoTributo);
		}
	}
}
