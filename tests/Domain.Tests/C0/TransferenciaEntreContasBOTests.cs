/*
 * Exercises the transfer business object against a mocked repository. Transfere creates an
 * outgoing and an incoming financial movement, plus one accounting entry for each. For a loan
 * between companies those entries go through the accounts of the loan contract; otherwise they go
 * through a transit account. Atualiza rewrites the movements already stored for a transfer.
 * AlteraData pushes a new date into the transfer, both movements and both entries, and saves them.
 */
using System;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using DataTransfer.DTO;
using Moq;
using Xunit;

namespace Domain.Tests.C0
{
	public class TransferenciaEntreContasBOTests
	{
		/// <summary>
		/// Account 1 (CAIXA, ledger 101) belongs to company 1, and account 2 (BANCO, ledger 102)
		/// belongs to the company passed in, so 1 gives a same-company transfer and 2 an
		/// inter-company one. Companies are named "EMP" plus their id, the year lookup returns Id
		/// 0, and the parametrized transit account is 900.
		/// </summary>
		static Mock<Domain.interfaces.IRepositorio> Repo(int idEmpresaDestino)
		{
			var repo = Fakes.RepoContabil();
			repo.Setup(r => r.ContasCorrentes.ConsultaConta(1)).Returns(new ContaCorrenteBO { Id = 1, IdEmpresa = 1, IdContaContabil = 101, Nome = "CAIXA" });
			repo.Setup(r => r.ContasCorrentes.ConsultaConta(2)).Returns(new ContaCorrenteBO { Id = 2, IdEmpresa = idEmpresaDestino, IdContaContabil = 102, Nome = "BANCO" });
			repo.Setup(r => r.Empresas.ConsultaEmpresa(It.IsAny<int>())).Returns((int id) => new EmpresaBO { Id = id, RazaoSocial = "EMP" + id });
			repo.Setup(r => r.AnosAgricolas.ConsultaOuCriaAno(It.IsAny<DateTime>())).Returns(new AnoAgricolaBO { Id = 0 });
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_TRANSFERENCIAS")).Returns(new ContaContabilBO { Id = 900 });
			return repo;
		}

		/// <summary>
		/// Turns an entry's postings into "D&lt;account&gt;:&lt;value&gt;
		/// C&lt;account&gt;:&lt;value&gt;" text, so each assertion compares one string.
		/// </summary>
		static string Partidas(LancamentoContabilBO l) => Fakes.Partidas(l);

		[Fact]
		public void C0_11_transferencia_na_mesma_empresa_passa_pela_conta_transitoria_e_cria_o_ano()
		{
			var repo = Repo(1);
			var t = new TransferenciaEntreContasBO { IdTipoDeTransferencia = 1, IdContaDeOrigem = 1, IdContaDeDestino = 2, Data = new DateTime(2024, 5, 2), Valor = 250m, Descricao = "obs", NumeroDoDocumento = "77" }.Com(repo);

			t.Transfere();

			var saida = t.MovimentacaoFinanceiraDeOrigem; var entrada = t.MovimentacaoFinanceiraDeDestino;
			Assert.Equal(new object[] { "SAIDA", 1, "TRANSFERÊNCIA PARA BANCO - obs", 250m, new DateTime(2024, 5, 2) }, new object[] { saida.Natureza, saida.IdContaCorrente, saida.Descricao, saida.Valor, saida.DataVencimento });
			Assert.Equal(new object[] { "ENTRADA", 2, "TRANSFERÊNCIA DE CAIXA - obs", "EMP1" }, new object[] { entrada.Natureza, entrada.IdContaCorrente, entrada.Descricao, entrada.NomeFavorecido });
			// The origin entry debits transit account 900 and credits CAIXA's 101, and the
			// destination entry debits BANCO's 102 and credits 900, so for 250 the transit account
			// nets to zero.
			Assert.Equal("D900:250 C101:250", Partidas(t.LancamentoContabilDeOrigem));
			Assert.Equal("D102:250 C900:250", Partidas(t.LancamentoContabilDeDestino));
			Assert.Equal("TRANSFERÊNCIA PARA BANCO - obs", t.LancamentoContabilDeOrigem.Historico);
			// The year comes back with Id 0, and the test expects it to be saved exactly once.
			repo.Verify(r => r.AnosAgricolas.SalvaAno(It.IsAny<AnoAgricolaBO>()), Times.Once);
			var lancamento = t.LancamentoContabilDeOrigem;
			// The ids are set only after Transfere, yet the links read 5, 5 and 11, so the
			// movements and the entry take them from their parent objects at access time rather
			// than copying them when built.
			t.Id = 5;
			saida.Id = 11;
			Assert.Equal(new int?[] { 5, 5, 11 }, new int?[] { saida.IdTransferencia, entrada.IdTransferencia, lancamento.IdOrigem });
		}

		[Fact]
		public void C0_11_emprestimo_usa_as_contas_do_contrato_de_mutuo()
		{
			var repo = Repo(2);
			// The contract between companies 1 and 2 supplies IdContaContabilCedente 301 and
			// IdContaContabilFavorecido 302.
			repo.Setup(r => r.ContratosDeMutuo.ConsultaContrato(1, 2)).Returns(new ContratoDeMutuoBO { Ativo = true, IdContaContabilCedente = 301, IdContaContabilFavorecido = 302 });
			var t = new TransferenciaEntreContasBO { IdTipoDeTransferencia = 3, IdContaDeOrigem = 1, IdContaDeDestino = 2, Data = new DateTime(2024, 5, 2), Valor = 80m }.Com(repo);
			t.Transfere();
			Assert.Equal("EMPRÉSTIMO A EMP2", t.MovimentacaoFinanceiraDeOrigem.Descricao);
			// These contract accounts take the transit account's place: the origin entry is D301
			// C101 and the destination entry D102 C302.
			Assert.Equal("D301:80 C101:80", Partidas(t.LancamentoContabilDeOrigem));
			Assert.Equal("D102:80 C302:80", Partidas(t.LancamentoContabilDeDestino));

			// Re-stubbing the same call overrides its earlier result, so the second transfer meets
			// an inactive contract and must throw with a message naming both companies.
			repo.Setup(r => r.ContratosDeMutuo.ConsultaContrato(1, 2)).Returns(new ContratoDeMutuoBO { Ativo = false });
			var inativo = new TransferenciaEntreContasBO { IdTipoDeTransferencia = 3, IdContaDeOrigem = 1, IdContaDeDestino = 2, Data = new DateTime(2024, 5, 2), Valor = 80m }.Com(repo);
			Assert.Equal("O contrato de mútuo entre EMP1 e EMP2 está inativo!", Assert.Throws<Exception>(() => inativo.Transfere()).Message);
		}

		[Fact]
		public void C0_11_edicao_readapta_os_movimentos_existentes()
		{
			var repo = Repo(1);
			var saida = new MovimentacaoFinanceiraBO { Id = 11 }; var entrada = new MovimentacaoFinanceiraBO { Id = 12 };
			repo.Setup(r => r.MovimentacoesFinanceiras.ConsultaOrigemDeTransferencia(5)).Returns(saida);
			repo.Setup(r => r.MovimentacoesFinanceiras.ConsultaDestinoDeTransferencia(5)).Returns(entrada);
			repo.Setup(r => r.LancamentosContabeis.Consulta("MovimentacaoFinanceira", 11)).Returns(new LancamentoContabilBO());
			repo.Setup(r => r.LancamentosContabeis.Consulta("MovimentacaoFinanceira", 12)).Returns(new LancamentoContabilBO());
			// Only the Id is set, so Atualiza has to find the stored movements through transfer 5
			// and their entries by origin "MovimentacaoFinanceira" with ids 11 and 12.
			var t = new TransferenciaEntreContasBO { Id = 5 }.Com(repo);

			t.Atualiza(new TransferenciaEntreContasDTO { IdTipoDeTransferencia = 6, Data = new DateTime(2024, 6, 1), Valor = 40m,
				MovimentacaoDeOrigem = new MovimentacaoFinanceiraDTO { IdContaCorrente = 1, Situacao = "C" }, MovimentacaoDeDestino = new MovimentacaoFinanceiraDTO { IdContaCorrente = 2, Situacao = "N" } });

			Assert.Equal(new object[] { "DEPÓSITO EM BANCO", "C", 40m, 5 }, new object[] { saida.Descricao, saida.Situacao, saida.Valor, saida.IdTransferencia });
			Assert.Equal("DEPÓSITO DE CAIXA", entrada.Descricao);
			Assert.Equal("D102:40 C900:40", Partidas(t.LancamentoContabilDeDestino));
			// The origin entry keeps pointing at the existing movement 11.
			Assert.Equal(11, t.LancamentoContabilDeOrigem.IdOrigem);
		}

		[Fact]
		public void C0_12_altera_a_data_da_transferencia_dos_movimentos_e_lancamentos()
		{
			var repo = Fakes.Repo();
			var saida = new MovimentacaoFinanceiraBO { Id = 11 };
			var entrada = new MovimentacaoFinanceiraBO { Id = 12 };
			var lancamentoDeSaida = new LancamentoContabilBO();
			var lancamentoDeEntrada = new LancamentoContabilBO();
			repo.Setup(r => r.MovimentacoesFinanceiras.ConsultaOrigemDeTransferencia(5)).Returns(saida);
			repo.Setup(r => r.MovimentacoesFinanceiras.ConsultaDestinoDeTransferencia(5)).Returns(entrada);
			repo.Setup(r => r.LancamentosContabeis.Consulta("MovimentacaoFinanceira", 11)).Returns(lancamentoDeSaida);
			repo.Setup(r => r.LancamentosContabeis.Consulta("MovimentacaoFinanceira", 12)).Returns(lancamentoDeEntrada);
			var t = new TransferenciaEntreContasBO { Id = 5 }.Com(repo);

			t.AlteraData(new DateTime(2024, 7, 1));

			Assert.All(new object[] { t.Data, saida.Data, entrada.Data, lancamentoDeSaida.DataReferencia, lancamentoDeEntrada.DataReferencia }, d => Assert.Equal(new DateTime(2024, 7, 1), (DateTime)d));
			// AlteraData must save the transfer and both movements; Verify without a count accepts
			// one or more calls.
			repo.Verify(r => r.TransferenciasEntreContas.SalvaTransferencia(t));
			repo.Verify(r => r.MovimentacoesFinanceiras.SalvaMovimentacao(saida));
			repo.Verify(r => r.MovimentacoesFinanceiras.SalvaMovimentacao(entrada));
		}
	}
}
