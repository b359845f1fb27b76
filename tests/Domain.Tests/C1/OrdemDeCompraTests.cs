/*
 * Tests OrdemDeCompraBO. The tests cover Atualiza from a DTO, the DORNEVO discounts, approval
 * e-mails and approval by alçada with single or double approval. They also cover reporting
 * approval to the requester, cancellation, empenho and delivered-quantity checks, and derived
 * properties. OrdemDto builds the input DTO. ComItens builds an order with given items and
 * installments of 600 and 400. RepoEmail stubs an e-mail template and SMTP account. RepoAprovacao
 * stubs the alçada parameter and earlier approvals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Compras;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;
using Dto = DataTransfer.DTO.OrdemDeCompraDTO;
using Ordem = Domain.Compras.OrdemDeCompraBO;

namespace Domain.Tests.C1
{
	public class OrdemDeCompraTests
	{
		/// <summary>
		/// The single item is 4 × 25 = 100 gross, less 10 discount, giving a purchase value of 90;
		/// Aprovar decides whether Atualiza also approves.
		/// </summary>
		static Dto OrdemDto(bool aprovar) => new Dto
		{
			Aprovar = aprovar, Data = new DateTime(2024, 5, 1), Titulo = "Peças", NumeroDoPedido = "P-1", IdMoeda = 1, Total = 90m, ValorLiquidoEmMoedaCorrente = 90m,
			Empresa = new Dto.DadosDaEmpresa { Id = 1 }, Fornecedor = new Dto.DadosDoFornecedor { Id = 40 },
			EnderecoDeEntrega = new Dto.Endereco { Logradouro = "Rod. 1", Cidade = "Sinop" }, EnderecoDeFaturamento = new Dto.Endereco(), EnderecoDeCobranca = new Dto.Endereco { Cep = "78550-000" },
			Itens = new List<Dto.Item> { new Dto.Item { Id = 0, NomeDoItem = "FILTRO", IdItemDeEstoque = 30, Quantidade = 4m, PrecoUnitario = 25m, ValorBruto = 100m, ValorDaCompra = 90m, Desconto = 10m,
				Origens = new List<Dto.OrigemDeItem> { new Dto.OrigemDeItem { IdItemDeRequisicao = 7, Quantidade = 4m } } } },
			Parcelas = new List<Dto.Parcela> { new Dto.Parcela { NumeroParcela = 1, Valor = 90m, DataVencimento = new DateTime(2024, 6, 1) } }
		};

		[Fact]
		public void C1_50_Atualiza_copia_enderecos_itens_origens_e_parcelas()
		{
			var ordem = new Ordem();
			ordem.Atualiza(OrdemDto(false));
			// The billing CEP "78550-000" is expected as "78550000", so the hyphen is stripped;
			// with Aprovar false, Situacao stays 0.
			Assert.Equal(new object[] { "Rod. 1", "Sinop", "78550000", 1, 40, 1, 100m, 0, "P-1" },
				new object[] { ordem.EnderecoDeEntrega, ordem.CidadeDeEntrega, ordem.CepDeCobranca, ordem.IdEmpresa, ordem.IdFornecedor, ordem.QuantidadeDeItens, ordem.ValorBruto, ordem.Situacao, ordem.NumeroDoPedido });
			var item = Assert.Single(ordem.Itens);
			Assert.Equal(new object[] { "FILTRO", 25m, 90m }, new object[] { item.NomeDoItem, item.PrecoUnitario, item.ValorDaCompra });
			Assert.Equal(7, Assert.Single(item.Origens).IdItemDeRequisicao);
			Assert.Equal(90m, Assert.Single(ordem.Parcelas).Valor);

			// Setting the order Id after the items exist updates each item's IdOrdem.
			ordem.Id = 12;
			Assert.Equal(12, item.IdOrdem);
			ordem.Atualiza(OrdemDto(true));
			Assert.True(ordem.IsAprovada);
		}

		static Ordem ComItens(Mock<IRepositorio> repo, params (int idItem, decimal bruto, decimal qtd)[] itens)
		{
			var ordem = new Ordem { Repositorio = repo.Object };
			ordem.AdicionaItens(itens.Select(i => new Ordem.ItemBO { IdItemDeEstoque = i.idItem, ValorBruto = i.bruto, ValorDaCompra = i.bruto, Quantidade = i.qtd }));
			// The installments total 1000, the same as the item gross sum used in C1_51 (600 + 300
			// + 100).
			ordem.AdicionaParcelas(new[] { new Ordem.Parcela { Numero = 1, Valor = 600m, DataVencimento = DateTime.Today.AddDays(30) }, new Ordem.Parcela { Numero = 2, Valor = 400m, DataVencimento = DateTime.Today.AddDays(60) } });
			return ordem;
		}

		[Fact]
		public void C1_51_descontos_DORNEVO_nos_itens_de_pecas_e_servicos_e_ajuste_na_primeira_parcela()
		{
			var repo = Repos.Novo();
			// Item 30 is the parts item and 31 the services item; item 32 matches neither and
			// keeps a zero discount.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS")).Returns(30);
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS")).Returns(31);
			var ordem = ComItens(repo, (30, 600m, 3m), (31, 300m, 1m), (32, 100m, 1m));

			// Parts take 10% of 600 = 60, leaving 540; services take 5% of 300 = 15, leaving 285;
			// item 32 stays 100. The total is 925, 75 below gross, and the whole 75 comes off
			// installment 1 (600 → 525), while installment 2 stays 400. The average unit value is
			// 540 / 3 = 180.
			ordem.AtualizaPercentagensDeDescontoDORNEVO(10m, 5m);

			Assert.Equal(new[] { 60m, 15m, 0m }, ordem.Itens.Select(i => i.Desconto));
			Assert.Equal(new[] { 540m, 285m, 100m }, ordem.Itens.Select(i => i.ValorDaCompra));
			Assert.Equal(180m, ordem.Itens[0].ValorUnitarioMedio);
			Assert.Equal(new object[] { 1000m, 925m, 925m, 925m }, new object[] { ordem.ValorBruto, ordem.Total, ordem.ValorAtualEmMoedaCorrente, ordem.ValorLiquidoEmMoedaCorrente });
			Assert.Equal(new[] { 525m, 400m }, ordem.Parcelas.Select(p => p.Valor));
		}

		static Mock<IRepositorio> RepoEmail()
		{
			var repo = Repos.Novo();
			// The template placeholders are filled with the order Id 12, the NumeroDoPedido and a
			// link, and the newline becomes <br/> in the HTML body.
			repo.Setup(r => r.ModelosDeEmails.Consulta("Solicitacao de aprovacao de ordem de compra", 1)).Returns(new ModeloDeEmailBO { IdConta = 3, Assunto = "Aprovar OC [Número da OC]", Texto = "Pedido [Número do Pedido]\n[Link]" });
			repo.Setup(r => r.ContasDeEmails.ConsultaConta(3)).Returns(new ContaDeEmailBO { ServidorSMTP = "127.0.0.1", Porta = 1, Usuario = "compras@x.com" });
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametro("URL_BASE")).Returns("https://erp");
			repo.Setup(r => r.DatabaseName).Returns("agro");
			return repo;
		}

		[Fact]
		public void C1_52_solicitacoes_de_aprovacao_com_link_por_aprovador()
		{
			var repo = RepoEmail();
			repo.Setup(r => r.Usuarios.ListaUsuarios(It.IsAny<IEnumerable<int>>())).Returns(new List<UsuarioBO> { new UsuarioBO { Id = 8, Email = "chefe@x.com" } });
			var uid = Guid.NewGuid();
			var ordem = new Ordem { Id = 12, Uid = uid, IdEmpresa = 1, NumeroDoPedido = "P-1", Repositorio = repo.Object };

			var email = Assert.Single(ordem.GeraSolicitacoesDeAprovacao(new[] { 8 }));

			Assert.Equal(new object[] { "Aprovar OC 12", "compras@x.com", "chefe@x.com" }, new object[] { email.Assunto, email.Remetente, Assert.Single(email.Destinatarios) });
			// The link joins URL_BASE, a fixed form path, the DatabaseName, the order Uid and the
			// approver's user id, so each approver gets a link of their own.
			Assert.Equal($"<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'>Pedido P-1<br/><a href=https://erp/Documentos/OrdensDeCompras/FormularioDeAprovacao/agro/{uid}/8>Ver detalhes da ordem</a></body>", email.Texto);
			// Ids 8 and 9 are requested but only user 8 comes back, so the call fails unless every
			// requested id resolves to a user.
			Assert.Equal("Usuário(s) de destino não encontrado(s)!", Assert.Throws<Exception>(() => ordem.GeraSolicitacoesDeAprovacao(new[] { 8, 9 })).Message);
			// An empty URL_BASE makes the call throw.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametro("URL_BASE")).Returns("");
			Assert.Equal("Url base não parametrizada!", Assert.Throws<Exception>(() => ordem.GeraSolicitacoesDeAprovacao(new[] { 8 })).Message);
		}

		static Mock<IRepositorio> RepoAprovacao(int alcada, params string[] aprovadores)
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("ALCADA_APROVACAO_COMPRAS")).Returns(alcada);
			// Each name becomes an earlier "APROVAÇÃO" transaction on order 12, which Aprova reads
			// to find previous approvers.
			repo.Setup(r => r.TransacoesRealizadas.ListaTransacoes("ORDENS DE COMPRAS", 12)).Returns(aprovadores.Select(n => new TransacaoRealizadaBO { Transacao = "APROVAÇÃO", NomeDoUsuario = n }).ToList());
			return repo;
		}

		/// <summary>
		/// Alçada 0 and 1 approve at once (situação 1). Alçada 2 with no earlier approval leaves
		/// situação 0, awaiting a second approval. Alçada 2 with an earlier approval by another
		/// user completes it. An approval event is returned in every row.
		/// </summary>
		[Theory]
		[InlineData(0, null, 1)]
		[InlineData(1, null, 1)]
		[InlineData(2, null, 0)]
		[InlineData(2, "bia", 1)]
		public void C1_53_Aprova_conforme_a_alcada_exigida(int alcada, string primeiroAprovador, int situacao)
		{
			var repo = primeiroAprovador == null ? RepoAprovacao(alcada) : RepoAprovacao(alcada, primeiroAprovador);
			var ordem = new Ordem { Id = 12, ValorLiquidoEmMoedaCorrente = 900m, Repositorio = repo.Object };
			var evento = ordem.Aprova(new UsuarioBO { Id = 8, Nome = "ana", ValorAlcadaCompras = 1000m });
			Assert.Equal(situacao, ordem.Situacao);
			Assert.Equal(new object[] { "OrdemDeCompraAprovada", 12, 8, "OrdemDeCompraBO" }, new object[] { evento.Classe, evento.IdOrigem, evento.IdUsuario, evento.Origem });
			Assert.Contains("\"NomeDoAprovador\":\"ana\"", evento.Dados);
		}

		[Fact]
		public void C1_53_Aprova_recusa_cancelada_aprovada_vencida_alcada_e_dupla_aprovacao()
		{
			// This local helper attaches the repository and returns the message Aprova throws for
			// a user whose limit is 100.
			string Erro(Ordem o, Mock<IRepositorio> r, string nome = "ana") { o.Repositorio = r.Object; return Assert.Throws<Exception>(() => o.Aprova(new UsuarioBO { Nome = nome, ValorAlcadaCompras = 100m })).Message; }
			Assert.Equal("A ordem 12 está cancelada!", Erro(new Ordem { Id = 12, Situacao = 4 }, RepoAprovacao(0)));
			Assert.Equal("A ordem 12 já foi aprovada!", Erro(new Ordem { Id = 12, Situacao = 1 }, RepoAprovacao(0)));
			// With alçada 1, an order net value of 101 exceeds the user's limit of 100.
			Assert.Equal("Alçada insuficiente!", Erro(new Ordem { Id = 12, ValorLiquidoEmMoedaCorrente = 101m }, RepoAprovacao(1)));
			// With alçada 2, an earlier approval under the same user name blocks a second one.
			Assert.Equal("Não é permitida dupla aprovação pelo mesmo usuário!", Erro(new Ordem { Id = 12 }, RepoAprovacao(2, "ana")));
			var vencida = RepoAprovacao(0);
			// Overdue installments are checked when this parameter is true; one installment due
			// yesterday gives the count of 1 in the message.
			vencida.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsBool("VERIFICAR_PARCELAS_VENCIDAS_ORDEM_DE_COMPRA")).Returns(true);
			var ordem = new Ordem { Id = 12 };
			ordem.AdicionaParcela(new Ordem.Parcela { DataVencimento = DateTime.Today.AddDays(-1) });
			Assert.Equal("A ordem 12 possui 1 parcela(s) vencida(s)!", Erro(ordem, vencida));
		}

		[Fact]
		public void C1_54_ReportaAprovacao_procura_o_solicitante_e_nao_propaga_falhas_de_envio()
		{
			var repo = RepoEmail();
			var ordem = new Ordem { Id = 12, IdEmpresa = 1, IdFornecedor = 40, Repositorio = repo.Object };
			// No approval request transaction exists yet, so no user lookup takes place.
			ordem.ReportaAprovacao("ana");
			repo.Verify(r => r.Usuarios.Consulta(It.IsAny<string>()), Times.Never());

			repo.Setup(r => r.TransacoesRealizadas.ListaTransacoes("ORDENS DE COMPRAS", 12)).Returns(new List<TransacaoRealizadaBO> {
				new TransacaoRealizadaBO { Id = 1, Transacao = "SOLICITAÇÃO DE APROVAÇÃO", NomeDoUsuario = "velho" },
				new TransacaoRealizadaBO { Id = 2, Transacao = "SOLICITAÇÃO DE APROVAÇÃO", NomeDoUsuario = "bia" } });
			repo.Setup(r => r.Usuarios.Consulta("bia")).Returns(new UsuarioBO { Email = "bia@x.com" });
			repo.Setup(r => r.ClientesFornecedores.Consulta(40)).Returns(new ClienteFornecedorBO { Nome = "AUTO PECAS" });
			ordem.ReportaAprovacao("ana");
			repo.Verify(r => r.Usuarios.Consulta("velho"), Times.Never());
			repo.Verify(r => r.ClientesFornecedores.Consulta(40));
		}

		[Fact]
		public void C1_55_Cancela_desvincula_as_origens_e_exige_permissao_se_aprovada()
		{
			var repo = Repos.Novo();
			// The session user has profile 3. Until permission 145 exists for that profile, the
			// fallback returns null and cancelling an approved order throws.
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { IdPerfil = 3 });
			var ordem = new Ordem { Situacao = 1, Repositorio = repo.Object };
			var item = new Ordem.ItemBO();
			item.AdicionaOrigens(new[] { new Ordem.OrigemDeItem { IdItemDeRequisicao = 7 }, new Ordem.OrigemDeItem { IdItemDeRequisicao = 8 } });
			ordem.AdicionaItem(item);
			Assert.Equal("Sem permissão para cancelar ordens já aprovadas!", Assert.Throws<Exception>(() => ordem.Cancela()).Message);

			repo.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(3, 145)).Returns(new PermissaoPorFuncionalidadeBO());
			ordem.Cancela();
			Assert.Equal(4, ordem.Situacao);
			// Cancelling empties each item's list of requisition origins.
			Assert.Empty(item.Origens);
			Assert.Equal("Ordem já cancelada!", Assert.Throws<Exception>(() => ordem.Cancela()).Message);
		}

		[Fact]
		public void C1_56_valida_vigencia_e_saldo_do_empenho_e_quantidade_entregue()
		{
			var repo = Repos.Novo();
			// The lambda creates a new empenho per call. The empenho is valid through 2024 with
			// 100 for parts and 100 for services. The summary already uses all 100 of services, so
			// the services balance check fails.
			repo.Setup(r => r.Empenhos.ConsultaEmpenho(5)).Returns(() => new EmpenhoBO { Id = 5, DataInicioVigencia = new DateTime(2024, 1, 1), DataTerminoVigencia = new DateTime(2024, 12, 31), ValorPecas = 100m, ValorServicos = 100m });
			repo.Setup(r => r.Empenhos.ConsultaSumarioDeCompras(5)).Returns(new SumarioDeComprasPorEmpenhoDTO { ValorOrdensPecas = 50m, ValorOrdensServicos = 100m });
			// The three cases show the checks in order: empenho missing, date outside vigência,
			// then balance.
			string Erro(int? idEmpenho, DateTime data) => Assert.Throws<Exception>(() => new Ordem { IdEmpenho = idEmpenho, DataDeElaboracao = data, Repositorio = repo.Object }.ValidaEmpenho()).Message;
			Assert.Equal("Número da nota de empenho não informado!", Erro(null, new DateTime(2024, 5, 1)));
			Assert.Equal("Ordem fora do período de vigência do empenho!", Erro(5, new DateTime(2025, 1, 1)));
			Assert.Equal("Saldo do empenho insuficiente para compras de serviços!", Erro(5, new DateTime(2024, 5, 1)));

			var item = new Ordem.ItemBO { Id = 3, Repositorio = repo.Object };
			// The first setup matches only the id list {3}, where delivered equals ordered and
			// validation passes. The second matches any list, and 10.5 delivered over 10 ordered
			// throws.
			repo.Setup(r => r.EntregasDeCompras.ListaTotaisEntreguesPorItemDeOrdem(It.Is<IEnumerable<int>>(ids => ids.Single() == 3)))
				.Returns(new List<TotalEntreguePorItemDeOrdemDeCompraDTO> { new TotalEntreguePorItemDeOrdemDeCompraDTO { QuantidadePedida = 10m, QuantidadeEntregue = 10m } });
			item.ValidaQuantidadeEntregue();
			repo.Setup(r => r.EntregasDeCompras.ListaTotaisEntreguesPorItemDeOrdem(It.IsAny<IEnumerable<int>>()))
				.Returns(new List<TotalEntreguePorItemDeOrdemDeCompraDTO> { new TotalEntreguePorItemDeOrdemDeCompraDTO { QuantidadePedida = 10m, QuantidadeEntregue = 10.5m } });
			Assert.Equal("Quantidade(s) acima da ordem de compra!", Assert.Throws<Exception>(() => item.ValidaQuantidadeEntregue()).Message);
		}

		/// <summary>
		/// The parameter is clamped into 0..2: −1 becomes 0 and 5 becomes 2.
		/// </summary>
		[Theory]
		[InlineData(-1, 0)]
		[InlineData(5, 2)]
		public void C1_57_tipo_de_aprovacao_limitado_de_0_a_2(int parametro, int tipo)
		{
			var ordem = new Ordem { Id = 12, Repositorio = RepoAprovacao(parametro).Object };
			Assert.Equal(tipo, ordem.TipoDeAprovacaoRequerida);
		}

		[Fact]
		public void C1_57_documentos_relacionados_e_situacao()
		{
			var repo = RepoAprovacao(2, "bia");
			// Requisitions are looked up by the items' origin ids; an order without items yields
			// an empty list, as the last assert shows.
			repo.Setup(r => r.RequisicoesDeCompras.ListaRequisicoesContendo(It.Is<IEnumerable<int>>(ids => ids.SequenceEqual(new[] { 7 })))).Returns(new List<RequisicaoDeCompraBO> { new RequisicaoDeCompraBO { Id = 70 } });
			repo.Setup(r => r.Empresas.ConsultaEmpresa(1)).Returns(new ContabilidadeGerencial.EmpresaBO { Id = 1 });
			// Situação 4 gives IsCancelada and "Cancelada". Empenho is null because IdEmpenho is
			// unset. IdMoeda 1 gives no foreign-currency document.
			var ordem = new Ordem { Id = 12, IdEmpresa = 1, IdMoeda = 1, Situacao = 4, Repositorio = repo.Object };
			var item = new Ordem.ItemBO { Id = 3 };
			item.AdicionaOrigem(new Ordem.OrigemDeItem { IdItemDeRequisicao = 7 });
			ordem.AdicionaItens(new[] { item, new Ordem.ItemBO() });

			Assert.Equal(70, Assert.Single(ordem.Requisicoes).Id);
			Assert.Equal(1, ordem.Empresa.Id);
			Assert.Null(ordem.Empenho);
			Assert.Null(ordem.DocumentoEmMoedaEstrangeira);
			Assert.Equal("bia", Assert.Single(ordem.Aprovacoes).NomeDoUsuario);
			// Alçada 2 with one approval by bia sets both the first-approval flag and the
			// double-alçada flag.
			Assert.True(ordem.IsJaPossuiPrimeiraAprovacao && ordem.IsRequerDuplaAlcada && ordem.IsAprovacaoPorAlcada && ordem.IsCancelada);
			Assert.Equal("Cancelada", ordem.DescricaoDaSituacao);
			// Only item 3 appears; the second item, left with the default Id, is not listed.
			Assert.Equal(new[] { 3 }, ordem.IdsItens);
			Assert.True(ordem.ContemItem(3));
			Assert.Empty(new Ordem { Repositorio = repo.Object }.Requisicoes);
		}
	}
}
