/*
 * Checks that an e-mail account BO takes every SMTP setting from its DTO one for one, Id included:
 * domain, reply address, SSL flag, port, server, user, password and token.
 */
using DataTransfer.DTO;
using Domain.Administracao;
using Xunit;

namespace Domain.Tests.C0
{
	public class ContaDeEmailBOTests
	{
		[Fact]
		public void C0_02_copia_a_configuracao_smtp()
		{
			var bo = new ContaDeEmailBO();
			bo.Atualiza(new ContaDeEmailDTO { Id = 1, Descricao = "d", Dominio = "x.com", EmailParaResposta = "r@x.com", IsSslHabilitado = true,
				Porta = 587, Senha = "s", ServidorSMTP = "smtp.x.com", Token = "t", Usuario = "u" });
			Assert.Equal(new object[] { 1, "d", "x.com", "r@x.com", true, 587, "s", "smtp.x.com", "t", "u" },
				new object[] { bo.Id, bo.Descricao, bo.Dominio, bo.EmailParaResposta, bo.IsSslHabilitado, bo.Porta, bo.Senha, bo.ServidorSMTP, bo.Token, bo.Usuario });
		}
	}
}
