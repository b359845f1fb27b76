/*
 * Checks that a balance reconciliation BO copies every simple property of a filled DTO, Id
 * included.
 */
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;

namespace Domain.Tests.C0
{
	public class ConciliacaoDeSaldoBOTests
	{
		[Fact]
		public void C0_21_registra_a_conciliacao()
		{
			var dto = Fakes.Preenchido<ConciliacaoDeSaldoDTO>();
			var bo = new ConciliacaoDeSaldoBO();
			bo.Atualiza(dto);
			Fakes.Copiou(dto, bo);
		}
	}
}
