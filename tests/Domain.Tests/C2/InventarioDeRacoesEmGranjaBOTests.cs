/*
 * Tests the monthly feed inventory of a farm unit against a mocked repository. The Inventario
 * helper builds an inventory from a DTO, and each test then drives one step of its flow: Atualiza
 * and Valida, BaixaEstoques against current balances or against stock cards, and then Contabiliza.
 * All tests share the constructor's setup, so the ids below (granja 2, location 3, the item and
 * group ids) only make sense together with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Racoes;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class InventarioDeRacoesEmGranjaBOTests
	{
		readonly Mock<IRepositorio> repo = Repo().Contabil();

		public InventarioDeRacoesEmGranjaBOTests()
		{
			repo.M(r => r.Granjas).Setup(g => g.ConsultaGranja(2)).Returns(new GranjaBO { Id = 2, Nome = "Granja Sul", Situacao = "Ativa" });
			// Centro 40 has no unit and centro 41 carries unit 4, and the accounting test expects
			// the debits on centro 41.
			repo.M(r => r.Granjas).Setup(g => g.ListaCentrosDeCustos(2)).Returns(new List<CentroDeCustoBO> { new CentroDeCustoBO { Id = 40 }, new CentroDeCustoBO { Id = 41, IdUnidade = 4 } });
			repo.M(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(3)).Returns(new LocalDeArmazenagemBO { Id = 3, IdEmpresa = 1, Nome = "Silo Granja" });
			// Each item id is also its group id. Group 9 has no cost account and any other group n
			// gets account 600 + n, so item 5 posts to 605, item 7 to 607, and item 9 fails.
			repo.M(r => r.ItensDeEstoque).Setup(i => i.Consulta(It.IsAny<int>())).Returns((int id) => new ItemDeEstoqueBO { Id = id, Nome = "Ração " + id, IdUnidade = 2, IdGrupo = id, Repositorio = repo.Object });
			repo.M(r => r.GruposDeEstoque).Setup(g => g.ConsultaGrupo(It.IsAny<int>())).Returns((int id) => new GrupoDeEstoqueBO { Nome = "G" + id, IdCustoDespesa = id == 9 ? (int?)null : 600 + id });
			repo.M(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 9 });
			// Only agricultural year 2023 is set up, and it is inactive; the helper itself uses
			// 2024.
			repo.M(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(2023)).Returns(new AnoAgricolaBO { Ativo = false });
		}

		/// <summary>
		/// Fixes the inventory at Id 12 for February 2024, granja 2 and location 3, with one DTO
		/// item for each (item, consumo) tuple, in the order given.
		/// </summary>
		InventarioDeRacoesEmGranjaBO Inventario(params (int item, decimal consumo)[] itens)
		{
			var inventario = new InventarioDeRacoesEmGranjaBO { Repositorio = repo.Object, Id = 12 };
			inventario.Atualiza(new InventarioDeRacoesEmGranjaDTO
			{
				Ano = 2024, Mes = 2, IdAnoAgricola = 2024, IdGranja = 2, IdLocalDeArmazenagem = 3,
				Itens = itens.Select(i => new InventarioDeRacoesEmGranjaDTO.Item { IdItemDeEstoque = i.item, Consumo = i.consumo }).ToList()
			});
			return inventario;
		}

		[Fact]
		public void C2_50_atualiza_o_inventario_do_mes_e_valida_o_ano_agricola()
		{
			var inventario = Inventario((5, 1000), (6, 0));
			// February 2024 is a leap month, so the period ends on the 29th.
			Assert.Equal((D(2024, 2, 1), D(2024, 2, 29), "02/2024"), (inventario.DataInicial, inventario.DataFinal, inventario.DescricaoDoMesEAno));
			Assert.Equal(new[] { 5, 6 }, inventario.IdsItensDeEstoque);
			Assert.All(inventario.Itens, i => Assert.Equal(12, i.IdInventario));
			inventario.Valida();

			inventario.IdAnoAgricola = 2023;
			// Switching to the inactive 2023 year makes Valida throw.
			Assert.Equal("Ano agrícola inativo!", Assert.Throws<Exception>(() => inventario.Valida()).Message);
			inventario.RemoveItem(inventario.Itens[1]);
			Assert.Single(inventario.Itens);
		}

		[Fact]
		public void C2_51_baixa_o_consumo_pelo_custo_medio_atual()
		{
			repo.M(r => r.SaldosDeEstoque).Setup(s => s.ListaSaldosAtuais(3, It.IsAny<IEnumerable<int>>())).Returns(new List<SaldoDeEstoqueBO>
			{
				new SaldoDeEstoqueBO { IdItem = 5, Quantidade = 3000, Valor = 4500, CustoMedio = 1.5m }, new SaldoDeEstoqueBO { IdItem = 7, Quantidade = 200, Valor = 333.33m, CustoMedio = 1.6667m }
			});
			var movimentos = PtBrResultado(() => Inventario((5, 1000), (6, 0), (7, 200)).BaixaEstoques());
			// Item 6 has zero consumption and yields no movement. Item 5 is costed at 1000 × 1.5 =
			// 1500. Item 7 uses up its whole 200 kg balance, so it takes the balance's value of
			// 333.33 rather than 200 × 1.6667 = 333.34.
			Assert.Equal(new[] { (5, 1000m, 1500m), (7, 200m, 333.33m) }, movimentos.Select(m => (m.IdItem, m.Quantidade, m.Valor)));
			Assert.Equal(("SAIDA", "ConsumoDeRacao", D(2024, 2, 29), "Consumo de 1.000 kg de Ração 5 em Granja Sul no mês 02/2024"), (movimentos[0].Natureza, movimentos[0].Origem, movimentos[0].DataReferencia, movimentos[0].Historico));
		}

		[Fact]
		public void C2_51_lanca_o_consumo_nas_fichas_recalcula_e_guarda_o_valor()
		{
			// The card for item 5 at location 3 opens with 2000 kg worth 3000, an average of 1.5
			// per kg.
			var ficha = new FichaDeEstoqueBO { Repositorio = repo.Object, IdLocalDeArmazenagem = 3, IdItemDeEstoque = 5, QuantidadeInicial = 2000, ValorInicial = 3000, Itens = new List<FichaDeEstoqueBO.Item>() };
			var inventario = Inventario((5, 500));

			// When cards are passed, no movements come back. Instead a 500 kg line worth 500 × 1.5
			// = 750 is added to the card, and that value is stored on the inventory item.
			Assert.Empty(inventario.BaixaEstoques(new[] { ficha }));

			var linha = Assert.Single(ficha.Itens);
			Assert.Equal((500m, 750m, 1500m, "ConsumoDeRacao"), (linha.QuantidadeMovimento, linha.ValorMovimento, linha.QuantidadeSaldo, linha.Origem));
			Assert.Equal(750m, inventario.Itens[0].Valor);
			var semFicha = Inventario((6, 10));
			Assert.Equal("Ficha de estoque de Ração 6 em Silo Granja não encontrada!", Assert.Throws<Exception>(() => semFicha.BaixaEstoques(new[] { ficha })).Message);
			// After the first line the card holds only 1500 kg, so consuming 2000 kg fails.
			Assert.Contains("Quantidade insuficiente de Ração 5", Assert.Throws<Exception>(() => Inventario((5, 2000)).BaixaEstoques(new[] { ficha })).Message);
		}

		[Fact]
		public void C2_52_debita_o_custo_do_grupo_no_centro_principal_e_credita_o_estoque_da_granja()
		{
			repo.M(r => r.ContasContabeis).Setup(c => c.ConsultaContaParametrizada("RACOES_CONTA_ESTOQUE_GRANJA")).Returns(new ContaContabilBO { Id = 140 });
			var inventario = Inventario((5, 500), (5, 100), (7, 50), (6, 0));
			inventario.Itens[0].Valor = 750;
			inventario.Itens[1].Valor = 150;
			inventario.Itens[2].Valor = 80;

			var lancamento = inventario.Contabiliza();

			// Both item 5 lines add up to one debit on 605 (750 + 150 = 900), and item 7 debits
			// 607 with 80, both on centro 41. Parameterized account 140 is credited with the total
			// 980, and item 6, which has no value, does not appear.
			Assert.Equal("D605/41=900 D607/41=80 C140/=980", lancamento.Partidas());
			Assert.Equal(("CONSUMO DE RAÇÕES E CONCENTRADOS EM GRANJA SUL NO MÊS 02/2024", 1, 980m), (lancamento.Historico, lancamento.IdEmpresa, lancamento.Valor.Value));
			// Group 9 has no cost account, so nothing is posted.
			Assert.Equal("Conta de custos do grupo G9 não parametrizada!", Assert.Throws<Exception>(() => Inventario((9, 1)).Contabiliza()).Message);
		}

		/// <summary>
		/// Runs f inside PtBr and returns its result, so that formatted texts such as "1.000 kg"
		/// can be asserted.
		/// </summary>
		static T PtBrResultado<T>(Func<T> f) { T r = default; PtBr(() => r = f()); return r; }
	}
}
