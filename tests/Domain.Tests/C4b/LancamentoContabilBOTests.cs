/*
 * Checks how the accounting entry object merges and swaps its postings, clones a single posting,
 * derives the IRPF entry for a supplier invoice, and turns entries into events that carry JSON.
 * The helper P builds one posting in a line. NotaDeFornecedor builds an entry wired to a mocked
 * repository and also returns the account mock, so a test can change a lookup after setup.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Moq;
using Newtonsoft.Json.Linq;
using Xunit;
using Partida = Domain.ContabilidadeGerencial.LancamentoContabilBO.Partida;

namespace Domain.Tests.C4b
{
	public class LancamentoContabilBOTests
	{
		/// <summary>
		/// Fills only one side per posting: the other side is left null, and the quantity is 0
		/// unless given.
		/// </summary>
		static Partida P(int conta, decimal? debito, decimal? credito, int? cc = null, decimal qtd = 0) =>
			new Partida { IdContaContabil = conta, ValorDebito = debito, ValorCredito = credito, IdCentroDeCustos = cc, Quantidade = qtd };

		[Fact]
		public void C4_49_consolida_partidas_iguais_e_inverte_naturezas()
		{
			var lancamento = new LancamentoContabilBO();
			// The first two postings share account 1 and cost center 7, so they merge into a debit
			// of 10+5=15 with quantity 2+3=5. Account 1 with cost center 8 stays apart as the
			// debit of 4, and the credit of 19 stays alone.
			lancamento.AdicionaPartidas(new[] { P(1, 10m, null, 7, 2m), P(1, 5m, null, 7, 3m), P(1, 4m, null, 8), P(2, null, 19m) });
			// Gives the first posting an Id so the test can show the merged posting is a new one
			// with Id 0, not the old posting reused.
			lancamento.Partidas[0].Id = 99;

			lancamento.ConsolidaPartidas();

			Assert.Equal(new[] { 15m, 4m }, lancamento.Debitos.Select(d => d.ValorDebito.Value));
			Assert.Equal(5m, lancamento.Debitos[0].Quantidade);
			Assert.Equal(0, lancamento.Debitos[0].Id);
			Assert.Equal(19m, Assert.Single(lancamento.Creditos).ValorCredito);

			// After the swap, the single credit on account 2 becomes the only debit, and the two
			// debits become credits in the same order.
			lancamento.InverteNaturezas();
			Assert.Equal(2, Assert.Single(lancamento.Debitos).IdContaContabil);
			Assert.Equal(new[] { 15m, 4m }, lancamento.Creditos.Select(c => c.ValorCredito.Value));
		}

		[Fact]
		public void C4_49_consolida_debitos_e_creditos_separadamente_e_clona_partida()
		{
			var lancamento = new LancamentoContabilBO();
			lancamento.AdicionaPartidas(new[] { P(1, 10m, null), P(1, 5m, null), P(2, null, 7m), P(2, null, 8m) });

			// Merging debits leaves the credits alone, so the credits of 7 and 8 stay separate
			// until ConsolidaCreditos runs.
			lancamento.ConsolidaDebitos();
			Assert.Equal(15m, Assert.Single(lancamento.Debitos).ValorDebito);
			Assert.Equal(2, lancamento.Creditos.Count);

			lancamento.ConsolidaCreditos();
			Assert.Equal(15m, Assert.Single(lancamento.Creditos).ValorCredito);

			var original = P(3, 1m, null, 4);
			original.IdClienteFornecedor = 6;
			var clone = original.Clona();
			Assert.NotSame(original, clone);
			Assert.Equal((3, 1m, (int?)4, (int?)6), (clone.IdContaContabil, clone.ValorDebito.Value, clone.IdCentroDeCustos, clone.IdClienteFornecedor));
		}

		/// <summary>
		/// The debits add up to 60+40=100 on account 6, which matches Valor only when valor is 100.
		/// The credit of 100 on account 5 carries supplier 8. Accounts 5 and 6 map to IRPF accounts
		/// 50 and 60, and account 5 is also the one returned for the advance-billing parameter
		/// name.
		/// </summary>
		static (LancamentoContabilBO, Mock<IContaContabilRepository>) NotaDeFornecedor(bool escriturar, decimal valor)
		{
			var repo = new Mock<IRepositorio>();
			repo.Em(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsBool("IRPF_ESCRITURAR_REMESSA_FAT_ANTECIPADO")).Returns(escriturar);
			var contas = repo.Em(r => r.ContasContabeis);
			contas.Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_FATURAMENTO_ANTECIPADO")).Returns(new ContaContabilBO { Id = 5 });
			contas.Setup(c => c.ConsultaConta(5)).Returns(new ContaContabilBO { Id = 5, IdContaIRPF = 50 });
			contas.Setup(c => c.ConsultaConta(6)).Returns(new ContaContabilBO { Id = 6, IdContaIRPF = 60 });
			var lancamento = new LancamentoContabilBO { Origem = "NotaFiscalDeFornecedor", Id = 3, IdEmpresa = 1, Valor = valor, DataReferencia = new System.DateTime(2024, 5, 2), Repositorio = repo.Object };
			lancamento.Debite(6, 60m);
			lancamento.Debite(6, 40m);
			lancamento.Credite(5, 100m).IdClienteFornecedor = 8;
			return (lancamento, contas);
		}

		[Fact]
		public void C4_50_contabiliza_irpf_de_nota_de_fornecedor_faturamento_antecipado()
		{
			var (lancamento, _) = NotaDeFornecedor(true, 100m);

			// The two debits on account 6 come back as one IRPF debit of 100 on account 60. That
			// debit takes supplier 8 from the credit side.
			var irpf = Assert.Single(lancamento.ContabilizaIRPF());

			Assert.Equal(100m, irpf.Valor);
			Assert.Equal(3, irpf.IdOrigem);
			var debito = Assert.Single(irpf.Debitos);
			Assert.Equal((60, 100m, (int?)8), (debito.IdContaIRPF, debito.ValorDebito.Value, debito.IdClienteFornecedor));
			Assert.Equal(50, Assert.Single(irpf.Creditos).IdContaIRPF);
		}

		/// <summary>
		/// Each row breaks one condition: the parameter is off, the debits total 100 against a
		/// Valor of 90, or the origin is not a supplier invoice.
		/// </summary>
		[Theory]
		[InlineData(false, 100, null)]  // parameter off
		[InlineData(true, 90, null)]    // debits differ from Valor
		[InlineData(true, 100, "Outra")] // origin without IRPF
		public void C4_50_contabiliza_irpf_devolve_null(bool escriturar, int valor, string origem)
		{
			var (lancamento, _) = NotaDeFornecedor(escriturar, valor);
			if (origem != null) lancamento.Origem = origem;

			Assert.Null(lancamento.ContabilizaIRPF());
		}

		[Fact]
		public void C4_50_contabiliza_irpf_devolve_null_sem_conta_irpf()
		{
			var (lancamento, contas) = NotaDeFornecedor(true, 100m);
			// Replaces the lookup of account 6 with an account that has no IRPF counterpart, and
			// that alone is enough to return null.
			contas.Setup(c => c.ConsultaConta(6)).Returns(new ContaContabilBO { Id = 6 });

			Assert.Null(lancamento.ContabilizaIRPF());
		}

		[Fact]
		public void C4_51_gera_eventos_de_contabilizacao_com_o_lancamento_em_json()
		{
			var repo = new Mock<IRepositorio>().ComUsuario(4);
			var lancamentos = new[] { 11, 12 }.Select(id => new LancamentoContabilBO { Id = id, Historico = "H" + id, Repositorio = repo.Object }).ToList();
			lancamentos[0].Debite(1, 2m);

			// Runs on a fresh entry and builds one event per entry in the list, in list order.
			// Dados holds the entry serialized as JSON, including its postings, so the first event
			// shows the debit of 2.
			var eventos = new LancamentoContabilBO().GeraEventosDeContabilizacaoRealizada(lancamentos);

			Assert.Equal(new[] { 11, 12 }, eventos.Select(e => e.IdOrigem));
			Assert.All(eventos, e => Assert.Equal((4, "LancamentoContabilBO", "LancamentoContabilBO"), (e.IdUsuario, e.Classe, e.Origem)));
			var json = JObject.Parse(eventos[0].Dados);
			Assert.Equal("H11", (string)json["Historico"]);
			Assert.Equal(2m, (decimal)json["Partidas"][0]["ValorDebito"]);
		}
	}
}
