/*
 * Checks the service that builds notification e-mails for fleet service orders and sends them over
 * SMTP. Building a notification pulls these from the repository: the allowed companies, a template
 * by name and company, the base URL parameter, the database name, and the e-mail of the supplier
 * on the order's quote. These go into a link to the attachments form. Sending looks up the e-mail
 * account by id, and the test inspects the SMTP dialogue that results.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Compras;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.Frotas;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C4b
{
	public class NotificacaoDeOrdemDeServicoFrotasServiceTests
	{
		[Fact]
		public void C4_79_gera_notificacoes_com_link_de_anexos()
		{
			var repo = new Mock<IRepositorio>();
			repo.Em(r => r.Empresas).Setup(e => e.ListaEmpresasPermitidas()).Returns(new List<EmpresaBO> { new EmpresaBO { Id = 1 } });
			var modelos = repo.Em(r => r.ModelosDeEmails);
			modelos.Setup(m => m.Consulta("Notificação de ordem de serviço DORNEVO", 1)).Returns(new ModeloDeEmailBO { IdConta = 5, Texto = "OS [Número da OS]\n[Link]" });
			repo.Em(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametro("URL_BASE")).Returns("https://erp");
			// The database name appears in lowercase in the link, after the base URL and before
			// the order's Uid.
			repo.Setup(r => r.DatabaseName).Returns("BASE");
			repo.Em(r => r.ClientesFornecedores).Setup(c => c.Consulta(3)).Returns(new ClienteFornecedorBO { Email = "oficina@x.com" });
			var ordem = new OrdemDeServicoFrotasBO { Id = 8, NumeroDaOS = 77, Uid = new Guid("00000000-0000-0000-0000-000000000001") };
			ordem.AdicionaOrcamento(new OrdemDeServicoFrotasBO.Orcamento { IdFornecedor = 3 });
			var ordens = repo.Em(r => r.OrdensDeServicosFrotas);
			ordens.Setup(o => o.ListaOrdensIdentificadas(new[] { 8 })).Returns(new List<OrdemDeServicoFrotasBO> { ordem });
			var servico = new NotificacaoDeOrdemDeServicoFrotasService(repo.Object);

			var notificacao = Assert.Single(servico.GeraNotificacoes(new[] { 8 }));

			var url = "https://erp/Documentos/OrdensDeServicos/FormularioDeAnexos/base/00000000-0000-0000-0000-000000000001";
			Assert.Equal(("oficina@x.com", 5, 8, 77, url), (notificacao.Email, notificacao.IdContaDeEmail, notificacao.IdOrdemDeServico, notificacao.NumeroDaOS, notificacao.Url));
			Assert.Equal("<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'>OS 77<br/>" + url + "</body>", notificacao.Texto);

			// An order with no quote cannot supply a recipient, so it is refused.
			ordens.Setup(o => o.ListaOrdensIdentificadas(new[] { 9 })).Returns(new List<OrdemDeServicoFrotasBO> { new OrdemDeServicoFrotasBO() });
			Assert.Equal("Orçamento não encontrado!", Assert.Throws<Exception>(() => servico.GeraNotificacoes(new[] { 9 })).Message);
			// With no template for company 1, generation fails even for order 8, which worked
			// before.
			modelos.Setup(m => m.Consulta(It.IsAny<string>(), 1)).Returns((ModeloDeEmailBO)null);
			Assert.Equal("Modelo de e-mail para envio das notificações não encontrado!", Assert.Throws<Exception>(() => servico.GeraNotificacoes(new[] { 8 })).Message);
		}

		[Fact]
		public void C4_79_envia_notificacoes_por_smtp()
		{
			// The port of this server goes into the e-mail account, so the service connects to it.
			// Its Dialogo is then searched for SMTP commands.
			var servidor = new SmtpFalso();
			var repo = new Mock<IRepositorio>();
			repo.Em(r => r.ContasDeEmails).Setup(c => c.ConsultaConta(5)).Returns(new ContaDeEmailBO { ServidorSMTP = "127.0.0.1", Porta = servidor.Porta, Usuario = "erp@x.com", Senha = "s" });

			// The two addresses in Email are separated by a semicolon, and each one gets its own
			// RCPT TO command. The subject is not plain ASCII, so it goes out as a UTF-8 base64
			// encoded word.
			new NotificacaoDeOrdemDeServicoFrotasService(repo.Object).EnviaNotificacoes(new List<NotificacaoDeOrdemDeServicoJMKDTO> { new NotificacaoDeOrdemDeServicoJMKDTO { IdContaDeEmail = 5, NumeroDaOS = 77, Email = "a@x.com;b@x.com", Texto = "<body>oi</body>" } });

			var dialogo = servidor.Dialogo;
			Assert.Contains("RCPT TO:<a@x.com>", dialogo);
			Assert.Contains("RCPT TO:<b@x.com>", dialogo);
			Assert.Contains("Subject: Faturamento da Ordem de =?utf-8?b?U2VydmnDp28=?= 77", dialogo); // "Serviço"
			Assert.Contains("<body>oi</body>", dialogo);
			// Disposed only after the dialogue has been read.
			servidor.Dispose();

			var semConta = new Mock<IRepositorio>();
			semConta.Em(r => r.ContasDeEmails);
			// An unknown e-mail account id stops sending with this message.
			Assert.Equal("Conta de e-mail para envio das notificações não encontrada!", Assert.Throws<Exception>(() => new NotificacaoDeOrdemDeServicoFrotasService(semConta.Object).EnviaNotificacoes(new List<NotificacaoDeOrdemDeServicoJMKDTO> { new NotificacaoDeOrdemDeServicoJMKDTO() })).Message);
		}
	}
}
