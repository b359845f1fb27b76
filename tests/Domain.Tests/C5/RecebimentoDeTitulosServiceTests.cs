/*
 * Tests RecebimentoDeTitulosService.ExecutaRecebimento, which receives receivable titles into a
 * bank account: it builds the financial movement, settles the titles and books an entry that
 * reverses each title's provision and records interest and discount. Repo stubs the history
 * template and IRPF switch, two receivables with their provision entries, bank account 9 tied to
 * ledger account 100, and the agricultural year of the receipt date. Per-title mode saves lists of
 * movements and entries; consolidated mode saves one of each and, with IRPF on, emits an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.dto;
using Domain.entity;
using Domain.Financeiro;
using Domain.interfaces;
using Infra.Type;
using Moq;
using Xunit;

namespace Domain.Tests.C5
{
	public class RecebimentoDeTitulosServiceTests
	{
		static readonly DateTime Dia = Fakes.D(2024, 3, 15);

		/// <summary>
		/// With provisao false the provision list is empty, which leads to the Título não
		/// contabilizado error.
		/// </summary>
		static Mock<IRepositorio> Repo(string historico, bool irpf = false, bool provisao = true)
		{
			var repo = Fakes.Repo().ComContabilidade();
			var parametros = repo.Sub(r => r.ParametrosDeSistema);
			parametros.Setup(p => p.ValorDeParametro("HISTORICO_RECEBIMENTOS_DE_TITULOS")).Returns(historico);
			parametros.Setup(p => p.ValorDeParametroAsBool("IRPF_ATIVADO")).Returns(irpf);
			repo.Sub(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 5 });
			var contas = repo.Sub(r => r.ContasAReceber);
			contas.Setup(c => c.Lista(It.IsAny<IEnumerable<int>>())).Returns(new List<ContaAReceberBO> { new ContaAReceberBO { Id = 1, IdEmpresa = 2, ValorDosJurosAReceber = 20m }, new ContaAReceberBO { Id = 2, IdEmpresa = 2 } });
			// Title 1 was provisioned debit 110 for customer 7 against 600; title 2 debit 111 for
			// customer 8; receiving credits these debit accounts back.
			contas.Setup(c => c.ListaPartidasContabeis(It.IsAny<IEnumerable<int>>())).Returns(!provisao ? new List<PartidaContabilDeContaAReceberDTO>() : new List<PartidaContabilDeContaAReceberDTO> {
				new PartidaContabilDeContaAReceberDTO { IdContaAReceber = 1, IsDebito = true, IdContaContabil = 110, IdClienteFornecedor = 7, Valor = 1000m },
				new PartidaContabilDeContaAReceberDTO { IdContaAReceber = 1, IsDebito = false, IdContaContabil = 600, Valor = 1000m },
				new PartidaContabilDeContaAReceberDTO { IdContaAReceber = 2, IsDebito = true, IdContaContabil = 111, IdClienteFornecedor = 8, Valor = 500m } });
			repo.Sub(r => r.ContasCorrentes).Setup(c => c.ConsultaConta(9)).Returns(new ContaCorrenteBO { IdContaContabil = 100, IdEmpresa = 2 });
			repo.Sub(r => r.RecebimentosDeTitulos);
			repo.Sub(r => r.MovimentacoesFinanceiras);
			repo.Sub(r => r.LancamentosContabeis);
			repo.Sub(r => r.Eventos);
			repo.Sub(r => r.CentrosDeCustos);
			repo.Sub(r => r.AnosAgricolas).Setup(a => a.ConsultaOuCriaAno(Dia)).Returns(new AnoAgricolaBO { Id = 24 });
			return repo;
		}

		static RecebimentoDeTitulosDTO Formulario(bool consolidado, int titulos = 1)
		{
			var recebimentos = new ExtendedBindingList<RecebimentoDeTitulo> {
				new RecebimentoDeTitulo { IdContaAReceber = 1, IdCliente = 7, NomeDoCliente = "ACME", NumeroDocumento = "123", NumeroParcela = "2/3", DataVencimento = Fakes.D(2024, 3, 10), ValorPrincipal = 1000m, ValorDosJuros = 20m, ValorDosDescontos = 10m } };
			if (titulos == 2)
				recebimentos.Add(new RecebimentoDeTitulo { IdContaAReceber = 2, IdCliente = 8, NomeDoCliente = "BETA", NumeroDocumento = "9", NumeroParcela = "1", ValorPrincipal = 500m });
			var classificacao = new RecebimentoDeTitulosDTO.ClassificacaoContabil();
			return new RecebimentoDeTitulosDTO { IsConsolidado = consolidado, DataDeRecebimento = Dia, IdContaFavorecida = 9, NumeroDaLiquidacao = "L1", Recebimentos = recebimentos,
				TitulosRecebidos = new List<ContaAReceber> { new ContaAReceber { Id = 1, ValorDosJurosAReceber = 20m }, new ContaAReceber { Id = 2 } },
				ClassificacaoJuros = new RecebimentoDeTitulosDTO.ClassificacaoContabil { IdConta = 300 }, ClassificacaoDesconto = new RecebimentoDeTitulosDTO.ClassificacaoContabil { IdConta = 301 },
				ClassificacaoMulta = classificacao, ClassificacaoOutrosAcrescimos = classificacao, ClassificacaoVariacaoCambial = classificacao };
		}

		[Fact]
		public void C5_39_ExecutaRecebimento_por_titulo_movimenta_baixa_e_contabiliza()
		{
			// Bracketed fields are filled from the title, and the expected text shows the
			// installment and due date gaining PARC. and VENC. prefixes.
			var repo = Repo("RECEB. [NomeDoCliente] DOC [NumeroDocumento][NumeroParcela] [DataVencimento]");
			var movimentacoes = new List<MovimentacaoFinanceiraBO>();
			repo.Sub(r => r.MovimentacoesFinanceiras).Setup(m => m.SalvaMovimentacoes(It.IsAny<IEnumerable<MovimentacaoFinanceiraBO>>())).Callback((IEnumerable<MovimentacaoFinanceiraBO> m) => movimentacoes.AddRange(m));
			var lancamentos = new List<LancamentoContabilBO>();
			repo.Sub(r => r.LancamentosContabeis).Setup(l => l.Salva(It.IsAny<IEnumerable<LancamentoContabilBO>>())).Callback((IEnumerable<LancamentoContabilBO> l) => lancamentos.AddRange(l));
			var formulario = Formulario(false);

			List<Evento.EventoBO> eventos = null;
			Fakes.PtBr(() => eventos = new RecebimentoDeTitulosService(repo.Object).ExecutaRecebimento(formulario));

			Assert.Empty(eventos);
			var movimentacao = Assert.Single(movimentacoes);
			Assert.Equal("RECEB. ACME DOC 123 PARC.2/3 VENC.10/03/2024", movimentacao.Descricao);
			Assert.Equal((1010m, "ENTRADA", 7), (movimentacao.Valor, movimentacao.Natureza, movimentacao.IdClienteFornecedor));
			var lancamento = Assert.Single(lancamentos);
			Assert.Equal(1020m, lancamento.Valor);
			// Credits reverse provision 110 for 1000 and book interest 300 for 20; debits put 1010
			// in bank 100 and 10 in discount 301, 1020 per side.
			Assert.Equal(new[] { (110, 1000m), (300, 20m) }, lancamento.Creditos.Select(c => (c.IdContaContabil, c.ValorCredito.Value)));
			Assert.Equal(new[] { (100, 1010m), (301, 10m) }, lancamento.Debitos.Select(d => (d.IdContaContabil, d.ValorDebito.Value)));
			var titulo = formulario.TitulosRecebidos[0];
			// Principal and interest received are recorded, interest still due drops to 0, and the
			// same holds on the entity passed to Salva.
			Assert.Equal((1000m, 20m, 0m, "L1"), (titulo.ValorPrincipalRecebido, titulo.ValorDosJurosRecebidos, titulo.ValorDosJurosAReceber, titulo.NumeroDaLiquidacao));
			Mock.Get(repo.Object.ContasAReceber).Verify(c => c.Salva(It.Is<IEnumerable<ContaAReceberBO>>(l => l.First().ValorPrincipalRecebido == 1000m && l.First().ValorDosJurosAReceber == 0m)));
		}

		[Fact]
		public void C5_39_ExecutaRecebimento_consolidado_com_irpf_gera_evento()
		{
			// Braces mark the per-title part, repeated and joined by commas when consolidated; two
			// customers turn the name into CLIENTES DIVERSOS.
			var repo = Repo("RECEB. [NomeDoCliente] {DOC [NumeroDocumento][NumeroParcela]}", irpf: true);
			// The stub returns this same list instance, so clearing the customer here is what the
			// service sees later.
			repo.Object.ContasAReceber.ListaPartidasContabeis(null).Last().IdClienteFornecedor = null; // provisão do título 2 sem cliente
			MovimentacaoFinanceiraBO movimentacao = null;
			repo.Sub(r => r.MovimentacoesFinanceiras).Setup(m => m.SalvaMovimentacao(It.IsAny<MovimentacaoFinanceiraBO>())).Callback((MovimentacaoFinanceiraBO m) => movimentacao = m);
			LancamentoContabilBO lancamento = null;
			repo.Sub(r => r.LancamentosContabeis).Setup(l => l.Salva(It.IsAny<LancamentoContabilBO>())).Callback((LancamentoContabilBO l) => lancamento = l);

			var eventos = new RecebimentoDeTitulosService(repo.Object).ExecutaRecebimento(Formulario(true, 2));

			Assert.Equal("RECEB. CLIENTES DIVERSOS DOC 123 PARC.2/3, DOC 9", movimentacao.Descricao);
			// The bank receives 1010 + 500 = 1510, and with two customers the movement carries
			// customer 0.
			Assert.Equal((1510m, 0), (movimentacao.Valor, movimentacao.IdClienteFornecedor));
			// 1510 + 10 discount on the debit side equals 1000 + 20 + 500 on the credit side.
			Assert.Equal(1520m, lancamento.Valor);
			Assert.Equal(new[] { 100, 301 }, lancamento.Debitos.Select(d => d.IdContaContabil));
			Assert.Equal(1510m, lancamento.Debitos[0].ValorDebito);
			Assert.Equal(new[] { 110, 300, 111 }, lancamento.Creditos.Select(c => c.IdContaContabil));
			// With IRPF on, one event for LancamentoContabilBO is returned and also saved through
			// Eventos.
			var evento = Assert.Single(eventos);
			Assert.Equal("LancamentoContabilBO", evento.Classe);
			Mock.Get(repo.Object.Eventos).Verify(e => e.SalvaEvento(evento));
		}

		[Fact]
		public void C5_39_erros_de_historico_e_de_provisao()
		{
			// An empty history parameter counts as missing.
			Assert.Equal("Histórico padrão para recebimentos de títulos não encontrado. Verifique a tela de parâmetros do sistema!",
				Assert.Throws<Exception>(() => new RecebimentoDeTitulosService(Repo("").Object).ExecutaRecebimento(Formulario(true))).Message);
			// A title without provision entries cannot be received.
			Assert.Equal("Título não contabilizado!",
				Assert.Throws<Exception>(() => new RecebimentoDeTitulosService(Repo("X", provisao: false).Object).ExecutaRecebimento(Formulario(false))).Message);
		}
	}
}
