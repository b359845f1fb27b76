/*
 * Tests RomaneioDeEntradaBO in four areas: its update from a DTO, the stock entry movement valued
 * at the estimated crop cost, the accounting of that entry against the crops-in-formation account,
 * and the accounting of freight payable. Repo() mocks the lookups the romaneio follows: item,
 * group, storage location, lavoura, talhão, farm, crop and estimated cost. Romaneio() builds a
 * romaneio wired to that repository. Single tests then reconfigure one lookup at a time to reach
 * each error message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.Graos;
using Domain.interfaces;
using Domain.PlanejamentoAgricola;
using Moq;
using Xunit;

namespace Domain.Tests.C4b
{
	public class RomaneioDeEntradaBOTests
	{
		[Fact]
		public void C4_94_atualiza_romaneio_de_entrada_com_descontos()
		{
			// The DTO carries no user, yet IdUsuario is expected to be 4, so Atualiza takes the
			// user from this repository.
			var repo = new Mock<IRepositorio>().ComUsuario(4);
			var romaneio = new RomaneioDeEntradaBO { Id = 3, Repositorio = repo.Object };
			// This discount already has Id 1, so the DTO entry with Id 1 must update this same
			// instance (checked with Assert.Same). The DTO entry without an Id becomes a new
			// discount.
			var existente = new RomaneioDeEntradaBO.Desconto { Id = 1, Tipo = "UMIDADE" };
			romaneio.AdicionaDesconto(existente);

			romaneio.Atualiza(new RomaneioDeEntradaDTO
			{
				IdAnoAgricola = 2, Safra = "VERÃO", DataDaEntrada = new DateTime(2024, 2, 1), IdLocalDeArmazenagem = 9, IdItemDeEstoque = 5, IdLavoura = 6, IdTransportadora = 8,
				PesoBruto = 40000, Tara = 12000, PesoLiquido = 28000, PesoDesconto = 1000, PesoLimpoESeco = 27000, FretePorTonelada = 50m, PesoBaseFrete = 28000, ValorBrutoFrete = 1400m, ValorDescontoFrete = 20m, ValorLiquidoFrete = 1380m,
				Lote = new LoteDeEstoqueDTO { Id = 7 },
				Descontos = new List<RomaneioDeEntradaDTO.Desconto>
				{
					new RomaneioDeEntradaDTO.Desconto { Id = 1, IdVariavel = 10, Tipo = "UMIDADE", PercentagemObservada = 16m, PercentagemDesconto = 2.5m, PesoBase = 28000, PesoDesconto = 700 },
					new RomaneioDeEntradaDTO.Desconto { IdVariavel = 11, Tipo = "IMPUREZA", PesoDesconto = 300, IsDescontoFixado = true },
				}
			});

			Assert.Equal((2, "VERÃO", 9, 5, (int?)6, (int?)8, 4, (int?)7), (romaneio.IdAnoAgricola, romaneio.Safra, romaneio.IdLocalDeArmazenagem, romaneio.IdItemDeEstoque, romaneio.IdLavoura, romaneio.IdTransportadora, romaneio.IdUsuario, romaneio.IdLote));
			Assert.Equal((40000, 12000, 28000, 1000, 27000), (romaneio.PesoBruto, romaneio.Tara, romaneio.PesoLiquido, romaneio.PesoDesconto, romaneio.PesoLimpoESeco));
			Assert.Equal((50m, 28000, 1400m, 20m, 1380m), (romaneio.FretePorTonelada, romaneio.PesoBaseFrete, romaneio.ValorBrutoFrete, romaneio.ValorDescontoFrete, romaneio.ValorLiquidoFrete));
			Assert.Same(existente, romaneio.Descontos[0]);
			// The second DTO discount sets no percentages, so both come back as 0m while its
			// weight and fixed flag are kept.
			Assert.Equal(new[] { (10, 16m, 2.5m, 700, false), (11, 0m, 0m, 300, true) }, romaneio.Descontos.Select(d => (d.IdVariavel, d.PercentagemObservada, d.PercentagemDesconto, d.PesoDesconto, d.IsDescontoFixado)));
			// Id is changed after the update and every discount must report the new IdRomaneio, so
			// discounts read the parent's current Id rather than a value copied during Atualiza.
			romaneio.Id = 12;
			Assert.All(romaneio.Descontos, d => Assert.Equal(12, d.IdRomaneio));
		}

		/// <summary>
		/// Lavouras returns a factory lambda, so each lookup yields a fresh LavouraBO. The empresa
		/// of the lavoura (1) differs from the empresa of the storage location (4), which lets the
		/// tests tell which one each lançamento uses.
		/// </summary>
		static Mock<IRepositorio> Repo()
		{
			var repo = new Mock<IRepositorio>().Contabil();
			repo.Em(r => r.ItensDeEstoque).Setup(i => i.Consulta(5)).Returns(new ItemDeEstoqueBO { Nome = "SOJA", DeduzirDescontos = true, IdUnidade = 70, IdGrupo = 3 });
			repo.Em(r => r.GruposDeEstoque).Setup(g => g.ConsultaGrupo(3)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 50 });
			repo.Em(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(9)).Returns(new LocalDeArmazenagemBO { Nome = "SILO", IdEmpresa = 4 });
			repo.Em(r => r.Lavouras).Setup(l => l.Consulta(6)).Returns(() => new LavouraBO { IdTalhao = 4, Area = 100.5m, IdEmpresa = 1, IdCultura = 2 });
			repo.Em(r => r.Talhoes).Setup(t => t.ConsultaTalhao(4)).Returns(new TalhaoBO { Codigo = "T1", Nome = "T1 - SEDE", IdFazenda = 1 });
			repo.Em(r => r.Fazendas).Setup(f => f.ConsultaFazenda(1)).Returns(new FazendaBO { Nome = "Fazenda Boa Vista" });
			repo.Em(r => r.Culturas).Setup(c => c.Consulta(2)).Returns(new CulturaBO { Nome = "SOJA", IdContaCulturasEmFormacao = 30 });
			repo.Em(r => r.CustosEstimadosDeProdutosAgricolas).Setup(c => c.ConsultaCusto(5, 2, "VERÃO")).Returns(new CustoEstimadoDeProdutoAgricolaBO { CustoUnitario = 1.2345m });
			return repo;
		}

		/// <summary>
		/// idLavoura defaults to 6; passing null exercises the path without a field. DataDaEntrada
		/// includes 10:00, while the generated records are expected to carry the date only.
		/// </summary>
		static RomaneioDeEntradaBO Romaneio(Mock<IRepositorio> repo, int? idLavoura = 6) => new RomaneioDeEntradaBO
		{
			Id = 3, Repositorio = repo.Object, IdAnoAgricola = 2, Safra = "VERÃO", DataDaEntrada = new DateTime(2024, 2, 1, 10, 0, 0), IdLocalDeArmazenagem = 9, IdItemDeEstoque = 5, IdLavoura = idLavoura,
			PesoLiquido = 28000, PesoLimpoESeco = 27000, IdTransportadora = 8, NumeroDoConhecimento = "CT1", IdContaDebitoFrete = 70, IdCentroDeCustoFrete = 6, ValorLiquidoFrete = 1380m,
		};

		/// <summary>
		/// Quantidade is PesoLimpoESeco (27000), not PesoLiquido (28000), and Valor is 27000 ×
		/// 1.2345 = 33331.50. The unit of measure 70 comes from the item. With a lavoura, the
		/// history adds farm, talhão, crop and area to the quantity, item and location.
		/// </summary>
		[Theory]
		[InlineData(6, "RECEPÇÃO DE 27.000 Kg DE SOJA DE BOA VISTA - T1 SEDE - SOJA  - 100,5 ha EM SILO")]
		[InlineData(null, "RECEPÇÃO DE 27.000 Kg DE SOJA EM SILO")]
		public void C4_95_gera_movimento_de_estoque_pelo_custo_estimado(int? idLavoura, string historico)
		{
			// The expected history uses pt-BR formatting (27.000 and 100,5), so the culture is
			// pinned here and restored in finally so that other tests are not affected.
			var anterior = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
			try
			{
				var movimento = Romaneio(Repo(), idLavoura).GeraMovimentoDeEstoque();

				Assert.Equal((5, 9, "ENTRADA", 27000m, 33331.50m, 1.2345m, 70), (movimento.IdItem, movimento.IdLocal, movimento.Natureza, movimento.Quantidade, movimento.Valor, movimento.CustoMedio, movimento.IdUnidadeDeMedida));
				Assert.Equal(("Romaneio 3", "Romaneio", 3, new DateTime(2024, 2, 1), historico), (movimento.NumeroDocumento, movimento.Origem, movimento.IdOrigem, movimento.DataReferencia, movimento.Historico));
			}
			finally { CultureInfo.CurrentCulture = anterior; }
		}

		[Fact]
		public void C4_95_sem_custo_estimado_lanca()
		{
			var repo = Repo();
			// A cost record whose CustoUnitario is left at its default counts as not registered
			// and makes GeraMovimentoDeEstoque throw.
			Mock.Get(repo.Object.CustosEstimadosDeProdutosAgricolas).Setup(c => c.ConsultaCusto(5, 2, "VERÃO")).Returns(new CustoEstimadoDeProdutoAgricolaBO());

			Assert.Equal("Custo estimado do produto não cadastrado!", Assert.Throws<Exception>(() => Romaneio(repo).GeraMovimentoDeEstoque()).Message);
		}

		/// <summary>
		/// The credit goes to the crop's IdContaCulturasEmFormacao (30) and the debit to the item
		/// group's account (50). Partidas lists the credit first. IdEmpresa is 1, from the lavoura,
		/// not 4 from the storage location.
		/// </summary>
		[Fact]
		public void C4_96_contabiliza_entrada_em_estoque_creditando_culturas_em_formacao()
		{
			var repo = Repo();
			var romaneio = Romaneio(repo);

			var lancamento = romaneio.ContabilizaEntradaEmEstoque(new MovimentoDeEstoqueBO { Valor = 900m, Historico = "RECEPÇÃO", NumeroDocumento = "Romaneio 3" });

			Assert.Equal(("Romaneio", 3, 1, 900m, new DateTime(2024, 2, 1), "RECEPÇÃO"), (lancamento.Origem, lancamento.IdOrigem, lancamento.IdEmpresa, lancamento.Valor.Value, lancamento.DataReferencia.Value, lancamento.Historico));
			Assert.Equal(new[] { (30, (decimal?)null, (decimal?)900m), (50, 900m, null) }, lancamento.Partidas.Select(p => (p.IdContaContabil, p.ValorDebito, p.ValorCredito)));
			// Switching the item to 15 moves the debit to group 4's account 51, so the debit
			// account is looked up again on every call.
			Mock.Get(repo.Object.ItensDeEstoque).Setup(i => i.Consulta(15)).Returns(new ItemDeEstoqueBO { Nome = "MILHO", IdGrupo = 4 });
			Mock.Get(repo.Object.GruposDeEstoque).Setup(g => g.ConsultaGrupo(4)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 51 });
			romaneio.IdItemDeEstoque = 15;
			Assert.Equal(51, romaneio.ContabilizaEntradaEmEstoque(new MovimentoDeEstoqueBO { Valor = 900m, Historico = "RECEPÇÃO", NumeroDocumento = "Romaneio 3" }).Debitos.Single().IdContaContabil);

			// With a crop that has no crops-in-formation account, the call throws even when the
			// movement is empty.
			Mock.Get(repo.Object.Culturas).Setup(c => c.Consulta(2)).Returns(new CulturaBO());
			Assert.Equal("Conta contábil de culturas em formação não parametrizada!", Assert.Throws<Exception>(() => Romaneio(repo).ContabilizaEntradaEmEstoque(new MovimentoDeEstoqueBO())).Message);
		}

		/// <summary>
		/// Freight is credited to the carrier's supplier account 80 with IdClienteFornecedor 8. It
		/// is debited to account 70 with cost center 6 and business unit 11, taken from that cost
		/// center. The history is built from the CTRC number and carrier name, and IdEmpresa 4
		/// comes from the storage location.
		/// </summary>
		[Fact]
		public void C4_97_contabiliza_frete_a_pagar()
		{
			var repo = Repo();
			// GrupoDoDRE "DESPESAS" is what lets account 70 take a cost center; the later setup
			// without it produces the error.
			Mock.Get(repo.Object.ContasContabeis).Setup(c => c.ConsultaConta(70)).Returns(new ContaContabilBO { Id = 70, GrupoDoDRE = "DESPESAS" });
			repo.Em(r => r.ClientesFornecedores).Setup(c => c.Consulta(8)).Returns(new ClienteFornecedorBO { Nome = "TRANSP", IdContaFornecedor = 80 });
			repo.Em(r => r.CentrosDeCustos).Setup(c => c.Consulta(6)).Returns(new CentroDeCustoBO { IdUnidade = 11 });

			var lancamento = Romaneio(repo).ContabilizaFreteAPagar();

			Assert.Equal(("FreteDeGraos", "CTRC CT1 DE TRANSP", "CT1", 4, 1380m), (lancamento.Origem, lancamento.Historico, lancamento.NumeroDocumento, lancamento.IdEmpresa, lancamento.Valor.Value));
			Assert.Equal(new[] { (80, (int?)8, (int?)null, (int?)null, (decimal?)null, (decimal?)1380m), (70, null, 6, 11, 1380m, null) },
				lancamento.Partidas.Select(p => (p.IdContaContabil, p.IdClienteFornecedor, p.IdCentroDeCustos, p.IdUnidadeDeNegocios, p.ValorDebito, p.ValorCredito)));

			Mock.Get(repo.Object.ContasContabeis).Setup(c => c.ConsultaConta(70)).Returns(new ContaContabilBO { Id = 70, Nome = "FRETES" });
			// The expected message ends with a line break.
			Assert.Equal("A conta FRETES não requer centro de custos!" + Environment.NewLine, Assert.Throws<Exception>(() => Romaneio(repo).ContabilizaFreteAPagar()).Message);
		}
	}
}
