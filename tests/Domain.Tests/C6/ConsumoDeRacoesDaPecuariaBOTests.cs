/*
 * Tests ConsumoDeRacoesDaPecuariaBO, which records feed used at a livestock location. Atualiza
 * loads head counts and items, BaixaEstoques posts an outflow on each item's stock card at its
 * average cost, and Contabiliza debits the stock group's cost account at the location's cost
 * center while crediting its stock account. Repo links item 50 to group 8 (stock account 100, cost
 * account 400) and location 3 to cost center 70 in unit 4. Contabil(400) makes 400 an expense
 * account, which then needs both a cost center and a unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Pecuaria;
using Moq;
using Xunit;
using I = DataTransfer.DTO.ConsumoDeRacoesDaPecuariaDTO.Item;

namespace Domain.Tests.C6
{
	public class ConsumoDeRacoesDaPecuariaBOTests
	{
		/// <summary>
		/// idCustoDespesa lets a test remove the group's cost account.
		/// </summary>
		static Mock<IRepositorio> Repo(int? idCustoDespesa = 400)
		{
			var repo = Fakes.Repo(new UsuarioBO { Id = 6 }).Contabil(400);
			repo.Setup(r => r.ItensDeEstoque.Consulta(50)).Returns(new ItemDeEstoqueBO { Id = 50, Nome = "Sal mineral", IdUnidade = 2, IdGrupo = 8 });
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(8)).Returns(new GrupoDeEstoqueBO { Nome = "Rações", IdContaContabil = 100, IdCustoDespesa = idCustoDespesa });
			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(30)).Returns(new LocalDeArmazenagemBO { Id = 30, Nome = "Depósito", IdEmpresa = 1 });
			repo.Setup(r => r.LocaisDePecuaria.Consulta(3)).Returns(new LocalDePecuariaBO { Id = 3, Nome = "Piquete 1" });
			repo.Setup(r => r.CentrosDeCustos.Consulta("Local de pecuária", 3)).Returns(new CentroDeCustoBO { Id = 70, IdUnidade = 4 });
			// Any date resolves to the active year 24 until a test overrides this setup.
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.IsAny<DateTime>())).Returns(new AnoAgricolaBO { Id = 24, Ativo = true });
			return repo;
		}

		static ConsumoDeRacoesDaPecuariaBO Consumo(Mock<IRepositorio> repo)
		{
			var consumo = new ConsumoDeRacoesDaPecuariaBO { Id = 15 }.Com(repo);
			// Item 51 has a zero total and no mocked item or group, and Atualiza drops it.
			consumo.Atualiza(new ConsumoDeRacoesDaPecuariaDTO { DataDeReferencia = new DateTime(2024, 5, 10), IdLocalDePecuaria = 3, NumeroDeBois = 10, NumeroDeVacas = 20, Itens = new List<I> {
				new I { IdItemDeEstoque = 50, IdLocalDeArmazenagem = 30, ConsumoPorBoi = 2.5m, ConsumoPorVaca = 1.25m, ConsumoTotal = 50 },
				new I { IdItemDeEstoque = 51, IdLocalDeArmazenagem = 30, ConsumoTotal = 0 } } });
			return consumo;
		}

		[Fact]
		public void C6_32_Atualiza_carrega_cabecas_e_itens_descartando_os_de_total_zero()
		{
			var consumo = Consumo(Fakes.Repo());
			var item = Assert.Single(consumo.Itens);
			Assert.Equal((10, 20, 50, 15), (consumo.NumeroDeBois, consumo.NumeroDeVacas, item.ConsumoTotal, item.IdConsumoDeRacoes));
			// The total is recomputed from head counts: 10 × 2.5 + 21 × 1.25 = 51.25, reported as
			// 51 (before the change it was 25 + 25 = 50).
			consumo.NumeroDeVacas = 21;
			Assert.Equal(51, item.ConsumoTotal);
		}

		/// <summary>
		/// 1000 units worth 1500 gives an average cost of 1.5.
		/// </summary>
		static FichaDeEstoqueBO Ficha(Mock<IRepositorio> repo) => new FichaDeEstoqueBO { IdLocalDeArmazenagem = 30, IdItemDeEstoque = 50, QuantidadeInicial = 1000m, ValorInicial = 1500m, Itens = new List<FichaDeEstoqueBO.Item>() }.Com(repo);

		[Fact]
		public void C6_33_BaixaEstoques_lanca_saida_ao_custo_medio_da_ficha()
		{
			var repo = Repo();
			var consumo = Consumo(repo);
			var ficha = Ficha(repo);

			var eventos = consumo.BaixaEstoques(new[] { ficha });

			Assert.Empty(eventos);
			var saida = Assert.Single(ficha.Itens);
			// 50 × 1.5 = 75, which leaves 950 units worth 1425. User 6 comes from the session user
			// and unit 2 from the item.
			Assert.Equal(new object[] { "SAIDA", 50m, 75m, 950m, 1425m, "CONSUMO DE 50 KG DE Sal mineral EM Piquete 1", 6, 2 },
				new object[] { saida.Natureza, saida.QuantidadeMovimento, saida.ValorMovimento, saida.QuantidadeSaldo, saida.ValorSaldo, saida.Historico, saida.IdUsuario, saida.IdUnidadeDeMedida });
			Assert.Equal(75m, consumo.Itens.Single().Valor);

			var semFicha = Consumo(repo);
			// With no card for the item, the message names both the item and the storage location.
			Assert.Equal("Ficha de estoque de Sal mineral em Depósito não encontrada!", Assert.Throws<Exception>(() => semFicha.BaixaEstoques(new FichaDeEstoqueBO[0])).Message);
		}

		[Fact]
		public void C6_34_Contabiliza_debita_custo_no_centro_do_local_e_credita_estoque()
		{
			var repo = Repo();
			var consumo = Consumo(repo);
			consumo.Itens[0].Valor = 75m;

			var lancamento = consumo.Contabiliza();

			// The history names the feed category with a fixed phrase rather than the item's own
			// name.
			Assert.Equal(new object[] { 75m, 24, 1, "CONSUMO DE 50 KG DE RAÇÕES E CONCENTRADOS EM Piquete 1" }, new object[] { lancamento.Valor, lancamento.IdAnoAgricola, lancamento.IdEmpresa, lancamento.Historico });
			var debito = lancamento.Debitos.Single();
			// The debit goes to cost account 400 with cost center 70 and unit 4, which
			// Contabil(400) requires for that account.
			Assert.Equal(new object[] { 400, 70, 4, 75m }, new object[] { debito.IdContaContabil, debito.IdCentroDeCustos, debito.IdUnidadeDeNegocios, debito.ValorDebito });
			Assert.Equal((100, 75m), (lancamento.Creditos.Single().IdContaContabil, lancamento.Creditos.Single().ValorCredito.Value));
		}

		[Fact]
		public void C6_34_Contabiliza_recusa_ano_encerrado_e_grupo_sem_conta_de_custo()
		{
			Fakes.EmPtBr(() =>
			{
				var repo = Repo(idCustoDespesa: null);
				Assert.Equal("Conta de custo não definida para o grupo de estoque Rações!", Assert.Throws<Exception>(() => Consumo(repo).Contabiliza()).Message);
				// The same repository still lacks the cost account, yet the closed-year message
				// comes out, so the year is checked before the group.
				repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.IsAny<DateTime>())).Returns(new AnoAgricolaBO { Id = 23, Ativo = false, AnoFormatado = "2023/2024" });
				Assert.Equal("O ano 2023/2024 está encerrado!", Assert.Throws<Exception>(() => Consumo(repo).Contabiliza()).Message);
				repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.IsAny<DateTime>())).Returns((AnoAgricolaBO)null);
				// The date in the message is formatted as dd/MM/yyyy under pt-BR.
				Assert.Equal("Ano que contém 10/05/2024 não cadastrado!", Assert.Throws<Exception>(() => Consumo(repo).Contabiliza()).Message);
			});
		}
	}
}
