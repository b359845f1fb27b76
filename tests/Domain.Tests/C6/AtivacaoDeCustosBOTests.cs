/*
 * Tests AtivacaoDeCustosBO entries that move a crop's costs into its crops-in-formation account
 * 500 for company 1, year 24 and crop 3. One entry prorates the CMV adjustment across business
 * units by quantity sold. Another adjusts the stock value and comes with a value-only stock
 * movement. The fixtures are internal static so other tests can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.Estoques;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C6
{
	public class AtivacaoDeCustosBOTests
	{
		internal static readonly DateTime FimDoPeriodo = new DateTime(2024, 6, 30);
		/// <summary>
		/// One positive cost, one negative cost and one without a value. The third must add no
		/// partidas.
		/// </summary>
		internal static readonly List<CustoAAtivarDTO> Custos = new List<CustoAAtivarDTO> { new CustoAAtivarDTO { IdContaContabil = 300, Valor = 1000m }, new CustoAAtivarDTO { IdContaContabil = 301, Valor = -200m }, new CustoAAtivarDTO { IdContaContabil = 302 } };
		internal static readonly List<SumarioDeVendasPorMesDTO> VendasDoMes = new List<SumarioDeVendasPorMesDTO> { new SumarioDeVendasPorMesDTO { Ano = 2024, Mes = 6, IdUnidadeDeNegocio = 7, Quantidade = 300m }, new SumarioDeVendasPorMesDTO { Ano = 2024, Mes = 6, IdUnidadeDeNegocio = 8, Quantidade = 100m } };

		/// <summary>
		/// Only the first balance has a quantity and a value. It stands for item 10 at place 20,
		/// unit 2 and stock account 700.
		/// </summary>
		internal static List<SaldoEmEstoquePorMesDTO> Saldos(decimal valorSaldo) => new List<SaldoEmEstoquePorMesDTO> {
			new SaldoEmEstoquePorMesDTO { Ano = 2024, Mes = 6, IdItem = 10, IdLocal = 20, IdUnidadeDeMedida = 2, IdContaContabil = 700, QuantidadeSaldo = 600m, ValorSaldo = valorSaldo },
			new SaldoEmEstoquePorMesDTO { Ano = 2024, Mes = 6, IdItem = 11, IdLocal = 21, IdContaContabil = 710 } };

		/// <summary>
		/// Passing null for idContaCmv leaves the crop without a CMV account.
		/// </summary>
		internal static Mock<IRepositorio> Repo(int? idContaCmv = 600)
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.Culturas.Consulta(3)).Returns(new CulturaBO { Id = 3, Nome = "Soja", IdContaCulturasEmFormacao = 500, IdContaCmv = idContaCmv });
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(24)).Returns(new AnoAgricolaBO { Id = 24, AnoFormatado = "2023/2024" });
			return repo;
		}

		static AtivacaoDeCustosBO Ativacao(Mock<IRepositorio> repo) => new AtivacaoDeCustosBO { IdEmpresa = 1, IdAnoAgricola = 24, IdCultura = 3 }.Com(repo);

		/// <summary>
		/// Turns the partidas into (account, debit, credit, unit) tuples, so a whole entry can be
		/// compared in one assertion.
		/// </summary>
		internal static (int, decimal?, decimal?, int?)[] Partidas(LancamentoContabilBO l) => l.Partidas.Select(p => (p.IdContaContabil, p.ValorDebito, p.ValorCredito, p.IdUnidadeDeNegocios)).ToArray();

		[Fact]
		public void C6_13_ContabilizaAtivacao_credita_custos_e_debita_culturas_em_formacao()
		{
			var lancamento = Ativacao(Repo()).ContabilizaAtivacao(Custos, FimDoPeriodo);
			Assert.Equal(("ATIVAÇÃO DOS CUSTOS DE Soja - 2023/2024", 1200m, "Ativação de custos"), (lancamento.Historico, lancamento.Valor, lancamento.Origem));
			// The cost of 1000 is credited on 300 and debited on 500. The −200 goes the other way:
			// debit on 301 and credit on 500. The entry's value is 1000 + 200 = 1200.
			Assert.Equal(new[] { (300, (decimal?)null, (decimal?)1000m, (int?)null), (301, 200m, null, null), (500, 1000m, null, null), (500, null, 200m, null) }, Partidas(lancamento));
		}

		[Fact]
		public void C6_14_ContabilizaAjusteDeCmv_rateia_pelas_vendas_de_cada_unidade()
		{
			var lancamento = Ativacao(Repo()).ContabilizaAjusteDeCmv(1000m, VendasDoMes, FimDoPeriodo);
			// 1000 leaves account 500 and is debited to CMV account 600 by share of sales: 300/400
			// gives 750 to unit 7 and 100/400 gives 250 to unit 8.
			Assert.Equal(new[] { (500, (decimal?)null, (decimal?)1000m, (int?)null), (600, 750m, null, 7), (600, 250m, null, 8) }, Partidas(lancamento));
			var tresUnidades = new[] { 7, 8, 9 }.Select(u => new SumarioDeVendasPorMesDTO { IdUnidadeDeNegocio = u, Quantidade = 1m }).ToList();
			// A −100 split across three equal units becomes credits of 33.33, 33.33 and 33.34. The
			// last unit takes the rounding rest, so the total stays 100.
			Assert.Equal(new decimal?[] { 33.33m, 33.33m, 33.34m }, Ativacao(Repo()).ContabilizaAjusteDeCmv(-100m, tresUnidades, FimDoPeriodo).Creditos.Select(p => p.ValorCredito));
			Assert.Equal("Conta contábil de CMV não atribuída para Soja!", Assert.Throws<Exception>(() => Ativacao(Repo(idContaCmv: null)).ContabilizaAjusteDeCmv(1m, VendasDoMes, FimDoPeriodo)).Message);
		}

		[Fact]
		public void C6_15_ajuste_financeiro_de_estoque_lanca_e_cria_movimento_so_de_valor()
		{
			var ativacao = Ativacao(Repo());
			// Adjustments are keyed by (item, place): −150 for item 10 at place 20.
			var ajustes = new Dictionary<(int, int), decimal> { [(10, 20)] = -150m };
			var lancamento = ativacao.ContabilizaAjusteFinanceiroDeEstoque(Saldos(3000m), ajustes, FimDoPeriodo);
			Assert.Equal((150m, true), (lancamento.Valor, lancamento.IsTransferenciaDeSaldo));
			// A negative adjustment credits stock account 700 and debits 500 by its absolute
			// value, 150.
			Assert.Equal(new[] { (500, (decimal?)150m, (decimal?)null, (int?)null), (700, null, 150m, null) }, Partidas(lancamento));

			var movimento = ativacao.CriaMovimentoDeAjusteFinanceiroDeEstoque(Saldos(3000m)[0], 6, -150m, FimDoPeriodo);
			// The movement keeps quantity 0, so it changes only value. The −150 becomes a SAIDA of
			// 150 in the unit of the balance.
			Assert.Equal(("SAIDA", 0m, 150m, 2, "AJUSTE DE CUSTO MÉDIO DE Soja - 2023/2024 (ATIVAÇÃO DOS CUSTOS)"), (movimento.Natureza, movimento.Quantidade, movimento.Valor, movimento.IdUnidadeDeMedida, movimento.Historico));
			ativacao.Id = 88;
			// Id is set after both objects were built, and both still report 88, so IdOrigem is
			// read from the activation and not copied.
			Assert.Equal((88, 88), (lancamento.IdOrigem, movimento.IdOrigem));
		}
	}
}
