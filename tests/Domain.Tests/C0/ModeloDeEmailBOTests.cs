/*
 * Checks that ModeloDeEmailBO.Atualiza copies subject, account id, company id, text and type from
 * the DTO, and loads the email account through the repository by IdConta.
 */
using DataTransfer.DTO;
using Domain.Administracao;
using Xunit;

namespace Domain.Tests.C0
{
	public class ModeloDeEmailBOTests
	{
		[Fact]
		public void C0_03_copia_o_modelo_e_carrega_a_conta()
		{
			var repo = Fakes.Repo();
			var conta = new ContaDeEmailBO { Id = 8 };
			repo.Setup(r => r.ContasDeEmails.ConsultaConta(8)).Returns(conta);
			var bo = new ModeloDeEmailBO().Com(repo);
			bo.Atualiza(new ModeloDeEmailDTO { Assunto = "a", IdConta = 8, IdEmpresa = 2, Texto = "t", Tipo = "NF" });
			Assert.Equal(new object[] { "a", 8, 2, "t", "NF" }, new object[] { bo.Assunto, bo.IdConta, bo.IdEmpresa, bo.Texto, bo.Tipo });
			// The reference must be the same: Conta has to be the instance the mock returns for 8.
			Assert.Same(conta, bo.Conta);
		}
	}
}
