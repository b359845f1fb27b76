/*
 * Checks that ReceitaESocialBO.Atualiza copies the code and description from the DTO, and that
 * ContaDebito is resolved through the repository from IdContaDebito.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C3
{
	public class ReceitaESocialBOTests
	{
		[Fact]
		public void C3_31_atualiza_receita_esocial_e_busca_conta_de_debito()
		{
			var repo = new Mock<IRepositorio>();
			var conta = new ContaContabilBO { Id = 410 };
			repo.Com(r => r.ContasContabeis).Setup(c => c.ConsultaConta(410)).Returns(conta);
			var receita = new ReceitaESocialBO { Repositorio = repo.Object };
			receita.Atualiza(new ReceitaESocialDTO { Codigo = "1099", Descricao = "INSS PATRONAL", IdContaDebito = 410 });

			Assert.Equal("1099", receita.Codigo);
			Assert.Equal("INSS PATRONAL", receita.Descricao);
			Assert.Same(conta, receita.ContaDebito);
			// Id 411 has no setup, so the mock's lookup returns null. A DTO without IdContaDebito
			// also leaves ContaDebito null.
			receita.Atualiza(new ReceitaESocialDTO { IdContaDebito = 411 });
			Assert.Null(receita.ContaDebito);
			receita.Atualiza(new ReceitaESocialDTO());
			Assert.Null(receita.ContaDebito);
		}
	}
}
