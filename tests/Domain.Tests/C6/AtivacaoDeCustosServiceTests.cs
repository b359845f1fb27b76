/*
 * Runs AtivacaoDeCustosService.AtivaCustos for one company, crop year and crop, using a mocked
 * repository and five mocked readers. Moq callbacks capture every accounting entry saved and the
 * last stock movement saved. Repo, Custos, FimDoPeriodo, VendasDoMes, Saldos and Partidas come
 * from the statically imported AtivacaoDeCustosBOTests. The two cases differ in the balance of
 * account 500 and in the stock value, so one case produces an inflow (ENTRADA) and the other an
 * outflow (SAIDA).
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
using static Domain.Tests.C6.AtivacaoDeCustosBOTests;

namespace Domain.Tests.C6
{
	public class AtivacaoDeCustosServiceTests
	{
		[Theory]
		[InlineData(5000, 1000, 3000, 1920, 2880, 1440, 480, "ENTRADA")]
		[InlineData(0, 5800, 2500, -2500, -2500, -1875, -625, "SAIDA")]
		public void C6_12_ativa_custos_e_zera_culturas_em_formacao_por_cmv_e_estoque(int debito, int credito, int valorEmEstoque, int cmv, int estoque, int cmvUnidade7, int cmvUnidade8, string natureza)
		{
			var repo = Repo();
			var lancamentos = new List<LancamentoContabilBO>();
			// Each entry passed to Salva is appended in call order, which is why the assertions
			// index them as 0, 1 and 2.
			repo.Setup(r => r.LancamentosContabeis.Salva(It.IsAny<LancamentoContabilBO>())).Callback<LancamentoContabilBO>(lancamentos.Add);
			MovimentoDeEstoqueBO movimento = null;
			repo.Setup(r => r.MovimentosDeEstoque.SalvaMovimento(It.IsAny<MovimentoDeEstoqueBO>())).Callback<MovimentoDeEstoqueBO>(m => movimento = m);
			var periodo = new BasicPeriodoDTO { DataInicial = new DateTime(2024, 6, 1), DataFinal = FimDoPeriodo };
			var leitores = new { Custos = new Mock<ICustoAAtivarReader>(), Movimento = new Mock<IMovimentoContabilReader>(), Producao = new Mock<ISumarioDeProducaoPorMesReader>(), Vendas = new Mock<ISumarioDeVendasPorMesReader>(), Saldos = new Mock<ISaldoEmEstoquePorAnoDeBalancoReader>() };
			// Setups match exact arguments, including this periodo instance, so a call with other
			// ids gets Moq's default result instead.
			leitores.Custos.Setup(c => c.ListaCustosAAtivar(1, 24, 3, periodo)).Returns(Custos);
			leitores.Movimento.Setup(m => m.ConsultaMovimentoAte(500, 1, 24, FimDoPeriodo)).Returns(new MovimentoContabilDTO { ValorDebito = debito, ValorCredito = credito });
			leitores.Producao.Setup(p => p.ListaSumarios(1, 24, 3)).Returns(new List<SumarioDeProducaoPorMesDTO> { new SumarioDeProducaoPorMesDTO { Quantidade = 1000m } });
			leitores.Vendas.Setup(v => v.ListaSumarios(1, 24, 3)).Returns(VendasDoMes);
			leitores.Saldos.Setup(s => s.ListaSaldos(1, 3)).Returns(Saldos(valorEmEstoque));
			var service = new AtivacaoDeCustosService { Repositorio = repo.Object, CustoAAtivarReader = leitores.Custos.Object, MovimentoContabilReader = leitores.Movimento.Object,
				SumarioDeProducaoReader = leitores.Producao.Object, SumarioDeVendasReader = leitores.Vendas.Object, SaldoEmEstoqueReader = leitores.Saldos.Object };

			// The 6 passed as the second argument is what later shows up as the movement's
			// IdUsuario.
			service.AtivaCustos(new ComandoDeAtivacaoDeCustosDTO { IsZerarContasDeCulturasEmFormacao = true, Itens = new List<ComandoDeAtivacaoDeCustosDTO.ItemDTO> { new ComandoDeAtivacaoDeCustosDTO.ItemDTO { IdEmpresa = 1, IdAnoAgricola = 24, IdCultura = 3, Periodo = periodo } } }, 6);

			// Only an activation for crop 3 satisfies this check, and all the changes must be
			// committed by a single SubmitChanges.
			repo.Verify(r => r.AtivacoesDeCustos.SalvaAtivacao(It.Is<AtivacaoDeCustosBO>(a => a.IdCultura == 3)));
			repo.Verify(r => r.SubmitChanges(), Times.Once());
			Assert.Equal(3, lancamentos.Count);
			Assert.Equal(1200m, lancamentos[0].Valor);
			// Deb and Cred turn a signed amount into debit and credit columns: 2880 gives (500,
			// null, 2880) and (700, 2880, null), while -2500 gives (500, 2500, null) and (700,
			// null, 2500). Zero would leave both columns null.
			decimal? Deb(int v) => v < 0 ? -v : (decimal?)null;
			decimal? Cred(int v) => v > 0 ? v : (decimal?)null;
			Assert.Equal(new[] { (500, Deb(estoque), Cred(estoque), (int?)null), (700, Cred(estoque), Deb(estoque), null) }, Partidas(lancamentos[1]));
			// The two unit lines split the CMV between them: 1440 + 480 = 1920 and -1875 + -625 =
			// -2500.
			Assert.Equal(new[] { (500, Deb(cmv), Cred(cmv), (int?)null), (600, Cred(cmvUnidade7), Deb(cmvUnidade7), 7), (600, Cred(cmvUnidade8), Deb(cmvUnidade8), 8) }, Partidas(lancamentos[2]));
			// Quantity stays 0, so the movement adjusts only value. Valor is the absolute stock
			// amount and Natureza carries the direction.
			Assert.Equal((10, 20, 0m, (decimal)Math.Abs(estoque), natureza, 6), (movimento.IdItem, movimento.IdLocal, movimento.Quantidade, movimento.Valor, movimento.Natureza, movimento.IdUsuario));
		}
	}
}
