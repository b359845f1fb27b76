/*
 * Checks fuel refuelling records. A refuel takes the session user, its odometer reading is checked
 * against the asset's reading history when that is required, and it produces a stock movement and
 * ledger exit priced at the current average cost. It is then posted from expense to the stock
 * group account, and a supplier advance can be raised for the asset owner at cost plus a margin.
 * Each test gets its own mock repository, with setups added per test.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.Frota;
using Domain.Imobilizado;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class AbastecimentoDeCombustivelBOTests
	{
		/// <summary>
		/// Session user 77; item 8 is diesel with unit 6 in group 3; asset 40 belongs to owner 9;
		/// location 2 is in company 1, business unit 4. The current balance there is 1000 litres
		/// worth 6123.45 at 6.1234 each.
		/// </summary>
		static Mock<IRepositorio> Repo()
		{
			var repo = new Mock<IRepositorio>();
			repo.Com(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 77 });
			repo.Com(r => r.ItensDeEstoque).Setup(i => i.Consulta(8)).Returns(new ItemDeEstoqueBO { Id = 8, Nome = "DIESEL S10", IdUnidade = 6, IdGrupo = 3 });
			repo.Com(r => r.ItensDoImobilizado).Setup(i => i.Consulta(40)).Returns(new ItemDeImobilizadoBO { Descricao = "TRATOR 7200", IdProprietario = 9 });
			repo.Com(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(2)).Returns(new LocalDeArmazenagemBO { Nome = "TANQUE", IdEmpresa = 1, IdUnidadeDeNegocio = 4 });
			repo.Com(r => r.SaldosDeEstoque).Setup(s => s.ConsultaSaldoAtual(2, 8, null)).Returns(new SaldoDeEstoqueBO { Quantidade = 1000m, Valor = 6123.45m, CustoMedio = 6.1234m });
			return repo;
		}

		/// <summary>
		/// Builds refuel 15 on 2024-05-15 at reading 1250; passing a null asset leaves the DTO's
		/// asset reference null.
		/// </summary>
		static AbastecimentoDeCombustivelBO Abastecimento(Mock<IRepositorio> repo, decimal litros = 100m, int? idItemDeImobilizado = 40)
		{
			var abastecimento = new AbastecimentoDeCombustivelBO { Repositorio = repo.Object, Id = 15 };
			abastecimento.Atualiza(new AbastecimentoDeCombustivelDTO
			{
				DataReferencia = D(2024, 5, 15), HorimetroOdometro = 1250, IdAnoAgricola = 2, IdItemDeEstoque = 8, IdLocalDeArmazenagem = 2, Quantidade = litros,
				ItemDeImobilizado = idItemDeImobilizado == null ? null : new ItemDeImobilizadoDTO { Id = idItemDeImobilizado.Value },
			});
			return abastecimento;
		}

		[Fact]
		public void C3_40_registra_abastecimento_com_usuario_da_sessao()
		{
			var abastecimento = Abastecimento(Repo());
			Assert.Equal(77, abastecimento.IdUsuario);
			Assert.Equal(40, abastecimento.IdItemDeImobilizado);
			Assert.Equal(1250, abastecimento.HorimetroOdometro);
			Assert.Equal(100m, abastecimento.Quantidade);
			Assert.Null(Abastecimento(Repo(), idItemDeImobilizado: null).IdItemDeImobilizado);
		}

		/// <summary>
		/// The history has 1200 on May 1 and 1500 on June 1, bracketing the May 15 refuel. When
		/// readings are mandatory, 1100 and 1600 fail and 1250 passes; when they are optional, even
		/// 1100 passes.
		/// </summary>
		[Theory]
		[InlineData(true, 1100, "Leitura de horímetro/odômetro de T-1 - TRATOR inconsistente!")]
		[InlineData(true, 1600, "Leitura de horímetro/odômetro de T-1 - TRATOR inconsistente!")]
		[InlineData(true, 1250, null)]
		[InlineData(false, 1100, null)]
		public void C3_41_valida_horimetro_contra_o_historico(bool obrigatorio, int leitura, string erro)
		{
			var repo = Repo();
			repo.Com(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_ABASTECIMENTOS")).Returns(obrigatorio);
			repo.Com(r => r.HistoricosDeHorimetrosOdometros).Setup(h => h.ConsultaHistorico(40)).Returns(new HistoricoDeHorimetroOdometroBO
			{
				Item = new HistoricoDeHorimetroOdometroBO.ItemDeImobilizado { CodigoDeFrota = "T-1", Descricao = "TRATOR" },
				Leituras = new List<HistoricoDeHorimetroOdometroBO.Leitura>
				{
					new HistoricoDeHorimetroOdometroBO.Leitura { DataDeReferencia = D(2024, 5, 1), Valor = 1200m },
					new HistoricoDeHorimetroOdometroBO.Leitura { DataDeReferencia = D(2024, 6, 1), Valor = 1500m },
				},
			});
			var abastecimento = Abastecimento(repo);
			abastecimento.HorimetroOdometro = leitura;

			// Record.Exception returns null when nothing is thrown, so a null expected message
			// means validation passes.
			Assert.Equal(erro, Record.Exception(() => abastecimento.Valida())?.Message);
		}

		/// <summary>
		/// 100 litres × 6.1234 = 612.34. Taking all 1000 litres uses the full balance value of
		/// 6123.45 rather than 1000 × 6.1234 = 6123.40.
		/// </summary>
		[Theory]
		[InlineData(100, 612.34)]
		[InlineData(1000, 6123.45)]
		public void C3_42_gera_movimento_ao_custo_medio_do_saldo_atual(int litros, double valor)
		{
			// The pt-BR culture scope makes the quantity print as "100,00" in the history text.
			using (new PtBr())
			{
				var movimento = Abastecimento(Repo(), litros).GeraMovimentoDeEstoque();

				Assert.Equal($"ABASTECIMENTO DE TRATOR 7200 COM {litros},00 LITROS DE DIESEL S10", movimento.Historico);
				Assert.Equal((decimal)valor, movimento.Valor);
				// The movement's unit cost is its value divided by litres, rounded to four places.
				Assert.Equal(decimal.Round((decimal)valor / litros, 4), movimento.CustoMedio);
				Assert.Equal("AbastecimentoDeCombustivel", movimento.Origem);
				Assert.Equal("15", movimento.NumeroDocumento);
				Assert.Equal(6, movimento.IdUnidadeDeMedida);
			}
		}

		[Fact]
		public void C3_42_baixa_estoque_na_ficha()
		{
			var item = Abastecimento(Repo()).BaixaEstoque();

			Assert.Equal("SAIDA", item.Natureza);
			Assert.Equal(100m, item.QuantidadeMovimento);
			Assert.Equal(77, item.IdUsuario);
			Assert.Equal(15, item.IdOrigem);
			// Taking stock out of the ledger requires an asset, so the asset-less refuel throws.
			Assert.Equal("Abastecimento sem informação do item de imobilizado!", Assert.Throws<Exception>(() => Abastecimento(Repo(), idItemDeImobilizado: null).BaixaEstoque()).Message);
		}

		[Fact]
		public void C3_43_contabiliza_consumo_de_combustivel()
		{
			var repo = Repo().Contabil();
			// The chosen expense account 520 is set up as a DRE expense group account, and stock
			// group 3 maps to inventory account 130.
			repo.Com(r => r.ContasContabeis).Setup(c => c.ConsultaConta(520)).Returns(new ContaContabilBO { Id = 520, GrupoDoDRE = "DESPESAS" });
			repo.Com(r => r.GruposDeEstoque).Setup(g => g.ConsultaGrupo(3)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 130 });
			repo.Com(r => r.CentrosDeCustos).Setup(c => c.Consulta(11)).Returns(new CentroDeCustoBO { IdUnidade = 4 });
			var baixa = new FichaDeEstoqueBO.Item { Id = 60, Historico = "ABASTECIMENTO", NumeroDocumento = "15", ValorMovimento = 612.34m };

			// The ledger exit supplies history, origin Id 60 and value. The debit goes to account
			// 520 on centre 11, whose business unit is 4, with the refuelled 100 litres as
			// quantity.
			var lancamento = Abastecimento(repo).Contabiliza(baixa, 520, 11);

			Assert.Equal(("ABASTECIMENTO", 60, 612.34m), (lancamento.Historico, lancamento.IdOrigem, lancamento.Valor.Value));
			var debito = Assert.Single(lancamento.Debitos);
			Assert.Equal((520, 11, 4, 100m), (debito.IdContaContabil, debito.IdCentroDeCustos.Value, debito.IdUnidadeDeNegocios.Value, debito.Quantidade));
			Assert.Equal(130, Assert.Single(lancamento.Creditos).IdContaContabil);
		}

		/// <summary>
		/// The exit leaves 900 litres worth 5400, so the cost is 6.00. The 10 margin turns it into
		/// 6.00 × 1.10 = 6.60 per litre, and 100 litres give 660. The history names owner 9 and
		/// prints the price with a decimal comma.
		/// </summary>
		[Fact]
		public void C3_44_adiantamento_ao_proprietario_com_margem()
		{
			using (new PtBr())
			{
				var repo = Repo();
				repo.Com(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsDecimal("MARGEM_FORNECIMENTO_COMBUSTIVEIS")).Returns(10m);
				repo.Com(r => r.ClientesFornecedores).Setup(c => c.Consulta(9)).Returns(new ClienteFornecedorBO { Nome = "JOÃO TRANSPORTES" });
				var baixa = new FichaDeEstoqueBO.Item { QuantidadeSaldo = 900m, ValorSaldo = 5400m };

				var adiantamento = Abastecimento(repo).GeraAdiantamentoAFornecedor(baixa, new ContaDeAdiantamentoBO { Id = 33 });

				Assert.Equal(6.6m, adiantamento.PrecoUnitario);
				Assert.Equal(660m, adiantamento.Valor);
				Assert.Equal(6m, adiantamento.CustoMedio);
				Assert.Equal("ADIANTAMENTO DE 100 LITROS DE DIESEL S10 A R$ 6,60/LITRO A JOÃO TRANSPORTES", adiantamento.Historico);
				Assert.Equal((33, 4, 77, "DEBITO", "Combustível"), (adiantamento.IdContaDeAdiantamento, adiantamento.IdUnidadeDeNegocio.Value, adiantamento.IdUsuario, adiantamento.Natureza, adiantamento.Tipo));
			}
		}
	}
}
