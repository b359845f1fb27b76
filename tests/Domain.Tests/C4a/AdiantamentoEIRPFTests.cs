/*
 * Tests two factories. LancamentoContabilDeAdiantamentoFactory turns an Adiantamento into a
 * lancamento whose sides depend on its Tipo and on the holder's ContaDeAdiantamentoBO.
 * SaldosIniciaisIRPFFactory builds a tree of IRPF opening balances from a flat account list and a
 * set of balances. The Adiantamento helper fills the fields that any Tipo might read, so each test
 * shows which ones its branch uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.entity;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.IRPF;
using Xunit;

namespace Domain.Tests.C4a
{
	public class AdiantamentoEIRPFTests
	{
		/// <summary>
		/// Quantidade 100 at CustoMedio 4.555 is a stock cost of 455.50, below Valor 500. The two
		/// partidas, 300 + 200, also total 500.
		/// </summary>
		static Adiantamento Adiantamento(string tipo) => new Adiantamento { Id = 40, Tipo = tipo, Data = new DateTime(2024, 3, 5), Historico = "Adiantamento a João",
			IdAnoAgricola = 2, NumeroDocumento = "A-1", Valor = 500, IdUnidadeDeNegocio = 3, IdContaCorrente = 6, IdItemDeEstoque = 15, Quantidade = 100, CustoMedio = 4.555m, IdContaContabilContraPartida = 70,
			Partidas = new List<PartidaContabil> { new PartidaContabil { IdContaContabil = 81, Valor = 300, IdCentroDeCusto = 4, Historico = "peças" }, new PartidaContabil { IdContaContabil = 82, Valor = 200, IdClienteFornecedor = 9 } } };

		/// <summary>
		/// The holder account is shared by the tests and only read: company 1, titular 9, contabil
		/// account 50.
		/// </summary>
		static readonly ContaDeAdiantamentoBO conta = new ContaDeAdiantamentoBO { IdEmpresa = 1, IdTitular = 9, IdContaContabil = 50 };

		[Fact]
		public void C4_07_adiantamento_em_dinheiro_debita_titular_e_credita_banco()
		{
			var repo = Fakes.Repo();
			// The bank account's contabil account 60 becomes the credit for a Dinheiro advance.
			repo.Setup(r => r.ContasCorrentes.ConsultaConta(6)).Returns(new ContaCorrenteBO { IdContaContabil = 60 });

			var l = new LancamentoContabilDeAdiantamentoFactory(repo.Object).CriaLancamento(Adiantamento("Dinheiro"), conta);

			Assert.Equal(new object[] { "Adiantamento", 40, 1, 2, "A-1", "Adiantamento a João", 500m }, new object[] { l.Origem, l.IdOrigem, l.IdEmpresa, l.IdAnoAgricola, l.NumeroDocumento, l.Historico, l.Valor });
			var d = l.Debitos.Single();
			// The debit goes to the holder's account 50, with titular 9 as cliente/fornecedor and
			// the advance's business unit 3.
			Assert.Equal(new object[] { 50, 9, 3, 500m }, new object[] { d.IdContaContabil, d.IdClienteFornecedor, d.IdUnidadeDeNegocios, d.ValorDebito });
			Assert.Equal(60, l.Creditos.Single().IdContaContabil);
			Assert.Equal(500m, l.TotalCreditos);
		}

		[Fact]
		public void C4_07_combustivel_credita_estoque_ao_custo_e_sobra_como_receita()
		{
			var repo = Fakes.Repo();
			var item = new ItemDeEstoqueBO { IdGrupo = 5 };
			repo.Setup(r => r.ItensDeEstoque.Consulta(15)).Returns(item);
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(5)).Returns(new Domain.Estoques.GrupoDeEstoqueBO { IdContaContabil = 65 });
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("ID_UNIDADE_DE_NEGOCIO_DEFAULT")).Returns(7);
			repo.Setup(r => r.UnidadesDeNegocio.ConsultaUnidade(7)).Returns(new UnidadeDeNegocioBO());
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_RECEITA_ADIANTAMENTOS")).Returns(Fakes.Conta(66));

			var l = new LancamentoContabilDeAdiantamentoFactory(repo.Object).CriaLancamento(Adiantamento("Combustível"), conta);

			// 4.555 × 100 = 455.50 is credited to the stock group's account 65. The rest, 500 −
			// 455.50 = 44.50, goes to the receita account 66.
			Assert.Equal(new decimal?[] { 455.50m, 44.50m }, l.Creditos.Select(c => c.ValorCredito));
			Assert.Equal(new[] { 65, 66 }, l.Creditos.Select(c => c.IdContaContabil));
			// The receita credit takes the default business unit 7 from the parameter, not the
			// advance's own 3.
			Assert.Equal(7, l.Creditos[1].IdUnidadeDeNegocios);

			// A parameter value of 0 is treated as not configured and aborts the lancamento.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("ID_UNIDADE_DE_NEGOCIO_DEFAULT")).Returns(0);
			Assert.Equal("Unidade de negócio padrão não parametrizada!", Assert.Throws<Exception>(() => new LancamentoContabilDeAdiantamentoFactory(repo.Object).CriaLancamento(Adiantamento("Combustível"), conta)).Message);
		}

		[Fact]
		public void C4_07_outros_recursos_e_baixa_por_devolucao_usam_as_partidas_do_adiantamento()
		{
			var fabrica = new LancamentoContabilDeAdiantamentoFactory(Fakes.Repo().Object);

			// Outros debits the holder's account and credits each partida with its own value, cost
			// centre and history.
			var outros = fabrica.CriaLancamento(Adiantamento("Outros"), conta);
			Assert.Equal(50, outros.Debitos.Single().IdContaContabil);
			Assert.Equal(new decimal?[] { 300, 200 }, outros.Creditos.Select(c => c.ValorCredito));
			Assert.Equal(new int?[] { 4, null }, outros.Creditos.Select(c => c.IdCentroDeCustos));
			Assert.Equal("peças", outros.Creditos[0].Historico);

			// Baixa takes the opposite sides: the partidas become debits, and the whole 500 is
			// credited to the counterpart account 70 with titular 9.
			var baixa = fabrica.CriaLancamento(Adiantamento("Baixa"), conta);
			Assert.Equal(new[] { 81, 82 }, baixa.Debitos.Select(d => d.IdContaContabil));
			var c = baixa.Creditos.Single();
			Assert.Equal(new object[] { 70, 9, 500m }, new object[] { c.IdContaContabil, c.IdClienteFornecedor, c.ValorCredito });
		}

		[Fact]
		public void C4_14_arvore_de_saldos_iniciais_irpf()
		{
			var repo = Fakes.Repo();
			// The accounts are listed out of root order and include inactive children 12 and 13,
			// one of which has a balance.
			var contas = new List<ContaIRPFBO>
			{
				new ContaIRPFBO { Id = 2, Classificacao = "2", Nome = "Passivo", Ativa = true },
				new ContaIRPFBO { Id = 1, Classificacao = "1", Nome = "Ativo", Ativa = true, Grau = 1 },
				new ContaIRPFBO { Id = 12, IdContaMae = 1, Classificacao = "1.2", Nome = "Inativa sem saldo" },
				new ContaIRPFBO { Id = 13, IdContaMae = 1, Classificacao = "1.3", Nome = "Inativa com saldo" },
				new ContaIRPFBO { Id = 11, IdContaMae = 1, Classificacao = "1.1", Nome = "Caixa", Ativa = true, CodigoReduzido = 110, Grau = 2 }
			};
			contas.ForEach(c => c.Repositorio = repo.Object);
			repo.Setup(r => r.ContasIRPF.ListaContas()).Returns(contas);

			// Balances exist only for account 11 (debit 100) and account 13 (credit 5).
			var container = new SaldosIniciaisIRPFFactory().CriaContainer(1, "Fazenda", new DateTime(2024, 1, 1), contas,
				new[] { new SaldoIRPFDTO { IdConta = 11, ValorDebito = 100 }, new SaldoIRPFDTO { IdConta = 13, ValorCredito = 5 } });

			Assert.Equal("Fazenda", container.NomeDaEmpresa);
			// The roots come out ordered by Classificacao, Ativo before Passivo, whatever the list
			// order.
			Assert.Equal(new[] { "Ativo", "Passivo" }, container.Saldos.Select(s => s.Nome));
			// A parent row carries no debit of its own, and a root without children has Saldos
			// null rather than empty.
			Assert.Null(container.Saldos[0].ValorDebito);
			Assert.Null(container.Saldos[1].Saldos);
			var filhas = container.Saldos[0].Saldos;
			// Inactive account 12 has no balance and is left out. Inactive account 13 stays
			// because it carries one.
			Assert.Equal(new[] { 11, 13 }, filhas.Select(s => s.IdConta));
			// On a leaf row the side without a balance is 0, not null.
			Assert.Equal(new object[] { 110, 2, 100m, 0m, true }, new object[] { filhas[0].CodigoReduzido, filhas[0].Grau, filhas[0].ValorDebito, filhas[0].ValorCredito, filhas[0].ContaAtiva });
			Assert.Equal(5m, filhas[1].ValorCredito);
		}
	}
}
