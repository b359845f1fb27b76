/*
 * Tests the bookkeeping entries built when a receivable is settled by an advance. A mocked
 * repository provides the receivable, its invoice, the retentions and the credits. A simple rule
 * turns each ledger account into a tax-book account: the account id divided by ten. The first test
 * checks every resulting entry. The second shows that a single unmapped account makes the whole
 * result null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.Vendas;
using Moq;
using Xunit;

namespace Domain.Tests.C6
{
	public class RecebimentoDeTituloBOTests
	{
		static Mock<IRepositorio> Repo()
		{
			// The receivable's principal of 2000 sits on an invoice of 4000, and the invoice
			// carries an 80 retention; these proportions drive the retention amount expected
			// below.
			var repo = Fakes.Repo();
			repo.Setup(r => r.ContasAReceber.Consulta(40)).Returns(new ContaAReceberBO { IdCliente = 9, ValorPrincipal = 2000m, IdFatura = 4 });
			repo.Setup(r => r.Faturas.ConsultaFatura(4)).Returns(new FaturaBO { ValorTotalLiquido = 4000m });
			repo.Setup(r => r.Faturas.ListaRetencoesDeContaAReceber(40)).Returns(new List<RetencaoEmRecebimentoDeTituloDTO> { new RetencaoEmRecebimentoDeTituloDTO { IdContaContabil = 810, NomeDoDesconto = "FUNRURAL", ValorDaRetencao = 80m } });
			// The two credits, 600 and 400, add up to the 1000 principal received, and both point
			// to rural property 3.
			repo.Setup(r => r.CreditosDeContasAReceber.ListaCreditosDeContaAReceber(40)).Returns(new List<CreditoDeContaAReceberDTO> {
				new CreditoDeContaAReceberDTO { IdContaContabil = 820, Valor = 600m, IdImovelRural = 3, IdLancamento = 11, IdPartida = 111 },
				new CreditoDeContaAReceberDTO { IdContaContabil = 821, Valor = 400m, IdImovelRural = 3, IdLancamento = 11, IdPartida = 112 } });
			// Integer division maps 800 to 80, 810 to 81, 820 and 821 to 82, and 840 to 84, which
			// gives the tax-book account ids asserted in the first test.
			repo.Setup(r => r.ContasContabeis.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id, IdContaIRPF = id / 10 });
			return repo;
		}

		/// <summary>
		/// The settlement entry is balanced: a 1015 debit equals the 1000 credit plus 15 of
		/// interest. It has id 55, and its date and history are the ones the result is expected to
		/// carry over.
		/// </summary>
		static LancamentoContabilBO Baixa()
		{
			var lancamento = new LancamentoContabilBO { Id = 55, DataReferencia = new DateTime(2024, 7, 1), Historico = "BAIXA POR ADIANTAMENTO", Valor = 1015m };
			lancamento.AdicionaPartida(new LancamentoContabilBO.Partida { IdContaContabil = 800, ValorDebito = 1015m, IdClienteFornecedor = 9 });
			lancamento.AdicionaPartida(new LancamentoContabilBO.Partida { IdContaContabil = 830, ValorCredito = 1000m, IdClienteFornecedor = 9 });
			lancamento.AdicionaPartida(new LancamentoContabilBO.Partida { IdContaContabil = 840, ValorCredito = 15m });
			return lancamento;
		}

		[Fact]
		public void C6_36_livro_caixa_da_baixa_por_adiantamento_com_retencao_creditos_rateados_e_juros()
		{
			var recebimento = new RecebimentoDeTituloBO { IdContaAReceber = 40, ValorPrincipal = 1000m, ValorRecebido = 1015m, CoeficienteDeRetencao = 1.02m }.Com(Repo());

			var irpf = recebimento.ContabilizaBaixaDeContaAReceberPorAdiantamento(Baixa());

			// The total of 1035 is the 1015 received plus the 20 retention share, that is 80 ×
			// 1000 / 4000, and the origin id is the settlement entry's id 55.
			Assert.Equal((1035m, 55, "BAIXA POR ADIANTAMENTO"), (irpf.Valor, irpf.IdOrigem, irpf.Historico));
			// Each credit is scaled by the 1.02 coefficient: 600 × 1.02 = 612 and 400 × 1.02 =
			// 408. The 15 of interest passes through unchanged. Debits (1015 + 20) and credits
			// (612 + 408 + 15) both come to 1035.
			Assert.Equal(new[] { (80, (decimal?)1015m, (decimal?)null), (81, 20m, null), (82, null, 612m), (82, null, 408m), (84, null, 15m) },
				irpf.Partidas.Select(p => (p.IdContaIRPF, p.ValorDebito, p.ValorCredito)));
			// Only the first, client-side debit has no rural property; the retention line and the
			// two credit lines take property 3 from the credits, and so does the interest line.
			Assert.Equal(new int?[] { null, 3, 3, 3, 3 }, irpf.Partidas.Select(p => p.IdImovelRural));
		}

		[Fact]
		public void C6_36_qualquer_falha_devolve_nulo()
		{
			var repo = Repo();
			// Account 810 now comes back with no tax-book account id, so the retention line cannot
			// be mapped.
			repo.Setup(r => r.ContasContabeis.ConsultaConta(810)).Returns(new ContaContabilBO { Id = 810 });
			var recebimento = new RecebimentoDeTituloBO { IdContaAReceber = 40, ValorPrincipal = 1000m, ValorRecebido = 1015m, CoeficienteDeRetencao = 1.02m }.Com(repo);
			Assert.Null(recebimento.ContabilizaBaixaDeContaAReceberPorAdiantamento(Baixa()));
		}
	}
}
