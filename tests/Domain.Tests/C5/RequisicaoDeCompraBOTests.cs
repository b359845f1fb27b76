/*
 * Tests RequisicaoDeCompraBO's rules on a purchase requisition with Id 12 in company 1. They cover
 * updating from a DTO while keeping items by Id, and the evaluation steps that only a requisition
 * awaiting approval accepts. They also cover the toggles for cancelling and for closing the
 * purchase, and the numbering of versions. For e-mail, they check that approval requests are built
 * from a template with a link for each user, and that results reach the requester through a local
 * SMTP test server. Repository doubles come from Fakes.Repo, and Sub sets up its sub-repositories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Compras;
using Domain.interfaces;
using Moq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Domain.Tests.C5
{
	public class RequisicaoDeCompraBOTests
	{
		static RequisicaoDeCompraBO Requisicao(string situacao = "Aguardando aprovação") =>
			new RequisicaoDeCompraBO { Id = 12, IdEmpresa = 1, SituacaoDaRequisicao = situacao };

		/// <summary>
		/// One shared evaluator: its Id 3 shows up as the event's IdUsuario and IdAprovador, and
		/// its name shows up in comments and event data.
		/// </summary>
		static readonly UsuarioBO Avaliador = new UsuarioBO { Id = 3, Nome = "Carla" };

		[Fact]
		public void C5_20_Atualiza_recria_itens_reaproveitando_pelo_Id()
		{
			var requisicao = Requisicao();
			var existente = new RequisicaoDeCompraBO.Item { Id = 1, NomeDoItem = "velho" };
			// Item 2 is missing from the DTO below, so Atualiza must drop it. Item 1 must come
			// back as the same instance.
			requisicao.AdicionaItens(new[] { existente, new RequisicaoDeCompraBO.Item { Id = 2 } });

			requisicao.Atualiza(new RequisicaoDeCompraDTO { Data = Fakes.D(2024, 2, 1), IdEmpresa = 1, Titulo = "Peças", SituacaoDaRequisicao = "Aguardando aprovação",
				CentroDeCusto = new CentroDeCustoDTO { Id = 8 }, Itens = new List<RequisicaoDeCompraDTO.Item> {
					new RequisicaoDeCompraDTO.Item { Id = 1, NomeDoItem = "Filtro", Quantidade = 2m, ContaDebito = new ContaContabilDTO { Id = 40 } },
					new RequisicaoDeCompraDTO.Item { NomeDoItem = "Óleo", Quantidade = 20m } } });

			Assert.Equal("Peças", requisicao.Titulo);
			Assert.Equal(8, requisicao.IdCentroDeCusto);
			// Item 1 is kept, because its Id matches and it is renamed to "Filtro". The item
			// without an Id becomes a new entry. Item 2 is gone.
			Assert.Equal(new[] { "Filtro", "Óleo" }, requisicao.Itens.Select(i => i.NomeDoItem));
			Assert.Same(existente, requisicao.Itens[0]);
			Assert.Equal(40, existente.IdContaDebito);
			// Every item, reused or new, is tied to requisition 12.
			Assert.All(requisicao.Itens, i => Assert.Equal(12, i.IdRequisicaoDeCompra));

			var semEmpresa = new RequisicaoDeCompraDTO { Data = Fakes.D(2024, 2, 1), Titulo = "Sem empresa", SituacaoDaRequisicao = "Aguardando aprovação", Itens = new List<RequisicaoDeCompraDTO.Item>() };
			// The DTO leaves IdEmpresa at its default, which must raise "Empresa não informada!".
			// The message is compared after Trim.
			Assert.Equal("Empresa não informada!", Assert.Throws<Exception>(() => requisicao.Atualiza(semEmpresa)).Message.Trim());
			// The failed update leaves the earlier company id 1 in place.
			Assert.Equal(1, requisicao.IdEmpresa);
		}

		[Fact]
		public void C5_21_avaliacao_muda_a_situacao_e_gera_evento()
		{
			var requisicao = Requisicao();
			requisicao.ComentariosDoAvaliador = "anterior";

			var evento = requisicao.ReprovaComEvento(Avaliador, "caro");

			Assert.Equal("Reprovada", requisicao.SituacaoDaRequisicao);
			// The new entry is appended after the earlier comments with the separator " \n\r". It
			// reads "[evaluator name, …] comment", and the text between the name and the closing
			// bracket is not checked.
			Assert.StartsWith("anterior \n\r[Carla, ", requisicao.ComentariosDoAvaliador);
			Assert.EndsWith("] caro", requisicao.ComentariosDoAvaliador);
			Assert.Equal("RequisicaoDeCompraReprovada", evento.Classe);
			Assert.Equal(12, evento.IdOrigem);
			Assert.Equal(3, evento.IdUsuario);
			// Dados is JSON text, so the test parses it and reads the requisition id and the
			// evaluator's name.
			var dados = JObject.Parse(evento.Dados);
			Assert.Equal(12, (int)dados["IdRequisicao"]);
			Assert.Equal("Carla", (string)dados["NomeDoAvaliador"]);

			// Approval accepts a null comment, while the request for action below needs a
			// non-blank one.
			var aprovada = Requisicao().AprovaComEvento(Avaliador, null);
			Assert.Equal("RequisicaoDeCompraAprovada", aprovada.Classe);
			Assert.Equal(3, (int)JObject.Parse(aprovada.Dados)["IdAprovador"]);

			var providencias = Requisicao();
			// A comment made only of whitespace counts as missing.
			Assert.Equal("Informe as providências no campo 'Comentários'!", Assert.Throws<Exception>(() => providencias.SolicitaProvidenciasComEvento(Avaliador, " ")).Message);
			Assert.Equal("RequisicaoDeCompraRetornadaParaProvidencias", providencias.SolicitaProvidenciasComEvento(Avaliador, "orçar").Classe);
			Assert.True(providencias.IsAguardandoProvidencias);

			var simples = Requisicao();
			simples.Aprova();
			Assert.True(simples.IsAprovada);
		}

		[Theory]
		[InlineData("Aprova")]
		[InlineData("AprovaComEvento")]
		[InlineData("ReprovaComEvento")]
		[InlineData("SolicitaProvidenciasComEvento")]
		public void C5_21_avaliacao_so_aguardando_aprovacao(string operacao)
		{
			var requisicao = Requisicao("Aprovada");
			// Aprova is called directly. The other three are called by reflection, which wraps
			// their exception in a TargetInvocationException. That is why the check uses ThrowsAny
			// and reads InnerException when there is one.
			Action acao = operacao == "Aprova" ? (Action)requisicao.Aprova
				: () => typeof(RequisicaoDeCompraBO).GetMethod(operacao).Invoke(requisicao, new object[] { Avaliador, "x" });

			var erro = Assert.ThrowsAny<Exception>(acao);
			Assert.Equal("Operação não permitida para requisições que se encontram na situação 'Aprovada'!", (erro.InnerException ?? erro).Message);
		}

		[Fact]
		public void C5_22_cancela_e_encerra_compra()
		{
			var requisicao = Requisicao("Aprovada");
			// Closing the purchase and undoing it work as a toggle on an approved requisition.
			// Undoing a second time throws.
			requisicao.AtribuiSituacaoDeCompraEncerrada();
			Assert.True(requisicao.IsCompraEncerradaManualmente);
			requisicao.DesfazSituacaoDeCompraEncerrada();
			Assert.False(requisicao.IsCompraEncerradaManualmente);
			Assert.Equal("A requisição não se encontra na situação de compra encerrada!", Assert.Throws<Exception>(() => requisicao.DesfazSituacaoDeCompraEncerrada()).Message);

			requisicao.Cancela();
			Assert.True(requisicao.IsCancelada);
			// Cancelling twice is refused. A cancelled requisition can no longer be closed, and a
			// rejected one cannot be cancelled.
			Assert.Equal("Requisição já cancelada anteriormente!", Assert.Throws<Exception>(() => requisicao.Cancela()).Message);
			Assert.Equal("Operação não permitida para requisição na situação 'Cancelada'!", Assert.Throws<Exception>(() => requisicao.AtribuiSituacaoDeCompraEncerrada()).Message);
			Assert.Equal("Operação não permitida para requisição reprovada!", Assert.Throws<Exception>(() => Requisicao("Reprovada").Cancela()).Message);
		}

		[Fact]
		public void C5_23_GeraVersao_numera_apos_a_ultima()
		{
			var repo = Fakes.Repo();
			// The last stored version of requisition 12 is 4, so GeraVersao must number the new
			// one 4 + 1 = 5.
			repo.Sub(r => r.VersoesDeRequisicoesDeCompras).Setup(v => v.ConsultaNumeroDaUltimaVersao(12)).Returns(4);
			var requisicao = Requisicao();
			requisicao.Repositorio = repo.Object;

			var versao = requisicao.GeraVersao();

			Assert.Equal(5, versao.NumeroDaVersao);
			Assert.Equal(12, versao.IdRequisicao);
			Assert.Same(requisicao, versao.Requisicao);
		}

		static Mock<IRepositorio> RepoDeEmail(int porta)
		{
			var repo = Fakes.Repo();
			repo.Sub(r => r.ModelosDeEmails).Setup(m => m.Consulta("Solicitação de aprovação de requisição de compra", 1))
				.Returns(new ModeloDeEmailBO { IdConta = 2, Assunto = "Aprovar requisição [Número da Requisição]", Texto = "Requisição [Número da Requisição]\n[Link]" });
			repo.Sub(r => r.ContasDeEmails).Setup(c => c.ConsultaConta(2))
				.Returns(new ContaDeEmailBO { ServidorSMTP = "127.0.0.1", Porta = porta, Usuario = "compras@fazenda.com", Senha = "x" });
			return repo;
		}

		[Fact]
		public void C5_24_GeraSolicitacoesDeAprovacao_com_link_por_usuario()
		{
			var repo = RepoDeEmail(25);
			var parametros = repo.Sub(r => r.ParametrosDeSistema);
			parametros.Setup(p => p.ValorDeParametro("URL_BASE")).Returns("https://erp");
			repo.Setup(r => r.DatabaseName).Returns("base1");
			var usuarios = repo.Sub(r => r.Usuarios);
			usuarios.Setup(u => u.ListaUsuarios(It.IsAny<IEnumerable<int>>())).Returns(new List<UsuarioBO> { new UsuarioBO { Id = 7, Email = "ana@fazenda.com" } });
			var requisicao = Requisicao();
			requisicao.Uid = new Guid("11111111-2222-3333-4444-555555555555");
			requisicao.Repositorio = repo.Object;

			// The request covers user 7, whose repository entry supplies the recipient address.
			// The sender comes from account 2.
			var email = Assert.Single(requisicao.GeraSolicitacoesDeAprovacao(new[] { 7 }));

			Assert.Equal("Aprovar requisição 12", email.Assunto);
			Assert.Equal(new[] { "ana@fazenda.com" }, email.Destinatarios);
			Assert.Equal("compras@fazenda.com", email.Remetente);
			// Tracing the body: "[Número da Requisição]" becomes 12, the newline becomes <br/>,
			// and "[Link]" becomes an anchor to URL_BASE +
			// /Documentos/RequisicoesDeCompras/FormularioDeAprovacao/ + DatabaseName + / + Uid + /
			// + user id 7. The whole text is wrapped in a styled <body>.
			Assert.Equal("<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'>Requisição 12<br/><a href=https://erp/Documentos/RequisicoesDeCompras/FormularioDeAprovacao/base1/11111111-2222-3333-4444-555555555555/7>Ver detalhes da requisição</a></body>", email.Texto);

			// Users 7 and 8 are asked for, but the repository returns only user 7, so the call
			// fails.
			Assert.Equal("Usuário(s) de destino não encontrado(s)!", Assert.Throws<Exception>(() => requisicao.GeraSolicitacoesDeAprovacao(new[] { 7, 8 })).Message);
			// An empty URL_BASE counts as not set.
			parametros.Setup(p => p.ValorDeParametro("URL_BASE")).Returns("");
			Assert.Equal("Url base não parametrizada!", Assert.Throws<Exception>(() => requisicao.GeraSolicitacoesDeAprovacao(new[] { 7 })).Message);
		}

		[Theory]
		[InlineData("ReportaAprovacao", "Requisição de compra 12 aprovada", "Situação: Aprovada")]
		[InlineData("ReportaReprovacao", "Requisição de compra 12 reprovada", "Situação: Reprovada")]
		[InlineData("ReportaSolicitacaoDeProvidencias", "Requisição de compra 12 retornada para providências", "Situação: Retornada para providências")]
		public void C5_25_envia_o_resultado_ao_requisitante(string operacao, string assunto, string situacao)
		{
			using (var smtp = new SmtpFalso())
			{
				// The mail account points at the SmtpFalso port, and the assertions read the
				// message it captured.
				var repo = RepoDeEmail(smtp.Porta);
				// Two approval-request transactions are listed. The report must go to the user of
				// the second one (Id 2), not of the first.
				repo.Sub(r => r.TransacoesRealizadas).Setup(t => t.ListaTransacoes("REQUISIÇÕES DE COMPRAS", 12)).Returns(new List<TransacaoRealizadaBO> {
					new TransacaoRealizadaBO { Id = 1, Transacao = "SOLICITAÇÃO DE APROVAÇÃO", NomeDoUsuario = "antigo" },
					new TransacaoRealizadaBO { Id = 2, Transacao = "SOLICITAÇÃO DE APROVAÇÃO", NomeDoUsuario = "joao" } });
				repo.Sub(r => r.Usuarios).Setup(u => u.Consulta("joao")).Returns(new UsuarioBO { Email = "joao@fazenda.com" });
				var requisicao = Requisicao();
				requisicao.Repositorio = repo.Object;

				// Each Reporta method takes the evaluator's name and the comments.
				typeof(RequisicaoDeCompraBO).GetMethod(operacao).Invoke(requisicao, new object[] { "Carla", "ok" });

				var mensagem = smtp.Mensagem;
				Assert.Equal(assunto, mensagem.Subject);
				Assert.Equal("joao@fazenda.com", mensagem.To.Mailboxes.Single().Address);
				// The body lists the evaluator, the new state and the comments, each ending in
				// <br/>.
				Assert.Contains("Avaliador: Carla<br/>" + situacao + "<br/>Comentários: ok<br/>", mensagem.HtmlBody);
			}
		}

		[Fact]
		public void C5_25_erros_no_envio_sao_engolidos()
		{
			var repo = Fakes.Repo();
			// Listing the transactions throws here. ReportaAprovacao must still return normally,
			// since this test fails only if an exception gets out.
			repo.Sub(r => r.TransacoesRealizadas).Setup(t => t.ListaTransacoes(It.IsAny<string>(), 12)).Throws(new Exception("falha"));
			var requisicao = Requisicao();
			requisicao.Repositorio = repo.Object;

			requisicao.ReportaAprovacao("Carla", null);
		}
	}
}
