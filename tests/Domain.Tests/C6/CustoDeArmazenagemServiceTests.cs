/*
 * Tests CustoDeArmazenagemService. CalculaCustos reads stock movements for the chosen locations
 * and item, plus moisture per weighing ticket. It returns one row per fortnight with inflows,
 * outflows, calculation base, technical loss, stock, storage cost and reception cost or retention.
 * ZeraQuebrasTecnicas clears the loss of the chosen rows, recomputes the stock of the rows that
 * follow and saves them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.Estoques;
using Domain.Frota;
using Domain.Graos;
using Domain.Imobilizado;
using Domain.interfaces;
using Domain.Nuntec;
using Infra.Type;
using Moq;
using Xunit;
using T = DataTransfer.DTO.TabelaDeClassificacaoDeGraosDTO;

namespace Domain.Tests.C6
{
	public class CustoDeArmazenagemServiceTests
	{
		/// <summary>
		/// Fortnights run from the second one of March to the first one of April, with a 1%
		/// technical loss and a storage rate of 2.
		/// </summary>
		static ParametrosCustosDeArmazenagemDTO Parametros(string forma) => new ParametrosCustosDeArmazenagemDTO
		{
			IdsLocaisDeArmazenagem = new[] { 1 }, IdItemDeEstoque = 5, IdTabelaDeCustosDeRecepcao = 3, FormaDeCobrancaDosCustosDeRecepcao = forma,
			QuinzenaInicial = new Quinzena(2024, 3, 2), QuinzenaFinal = new Quinzena(2024, 4, 1), PercentagemDeQuebraTecnica = 1m, TaxaDeArmazenagem = 2m
		};

		static Mock<IRepositorio> RepoArmazenagem()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.MovimentosDeEstoque.ConsultaMenorDataDeReferencia(It.IsAny<IEnumerable<int>>(), 5)).Returns(new DateTime(2024, 3, 2));
			// Days past 31 spill into April, so 34 becomes day 3 of April.
			MovimentoDeEstoqueBO Mov(int dia, string natureza, decimal qtd) => new MovimentoDeEstoqueBO { IdLocal = 1, IdItem = 5, DataReferencia = new DateTime(2024, dia > 31 ? 4 : 3, dia > 31 ? dia - 31 : dia), Natureza = natureza, Quantidade = qtd };
			// The 10000 inflow on day 5 of March falls before the range and only feeds the opening
			// stock.
			repo.Setup(r => r.MovimentosDeEstoque.QueryMovimentos).Returns(new[] { Mov(5, "ENTRADA", 10000m), Mov(20, "ENTRADA", 5000m), Mov(20, "SAIDA", 2000m), Mov(34, "SAIDA", 1000m) }.AsQueryable());
			var tabela = new TabelaDeCustosDeRecepcaoBO();
			// Each band holds a moisture level, a cost per tonne and a retention percentage.
			tabela.Faixas.Add(new TabelaDeCustosDeRecepcaoBO.FaixaBO { Umidade = 14m, CustoPorTonelada = 10m, PercDeRetencao = 1m });
			tabela.Faixas.Add(new TabelaDeCustosDeRecepcaoBO.FaixaBO { Umidade = 18m, CustoPorTonelada = 20m, PercDeRetencao = 2m });
			repo.Setup(r => r.TabelasDeCustosDeRecepcao.Consulta(3)).Returns(tabela);
			return repo;
		}

		/// <summary>
		/// This is one ticket at 15% moisture with a net weight of 10000, in the first fortnight of
		/// the range.
		/// </summary>
		static readonly UmidadePorRomaneioDTO[] Romaneios = { new UmidadePorRomaneioDTO { IdLocalDestino = 1, IdItemDeEstoque = 5, Ano = 2024, Mes = 3, Quinzena = 2, PercentagemObservada = 15m, PesoLiquidoDestino = 10000 } };

		[Fact]
		public void C6_26_calcula_custos_quinzenais_de_armazenagem()
		{
			var repo = RepoArmazenagem();
			var custos = new CustoDeArmazenagemService(repo.Object).CalculaCustos(Parametros("Monetária"), Romaneios);

			Assert.Equal(new[] { 2024032, 2024041 }, custos.Select(c => c.Quinzena.ToInteger));
			Assert.Equal(new[] { 5000, 0 }, custos.Select(c => c.Entradas));
			Assert.Equal(new[] { 2000, 1000 }, custos.Select(c => c.Saidas));
			// In the second row, technical loss is 1% of 7000 = 70, storage cost is 7000 / 1000 ×
			// 2 = 14, and stock is 13000 − 1000 = 12000.
			Assert.Equal(new[] { 0, 7000 }, custos.Select(c => c.BaseDeCalculo));
			Assert.Equal(new[] { 0, 70 }, custos.Select(c => c.QuebraTecnica));
			Assert.Equal(new[] { 13000, 12000 }, custos.Select(c => c.Estoque));
			Assert.Equal(new[] { 0m, 14m }, custos.Select(c => c.CustoArmazenagem));
			// At 15% moisture the 18 band applies: 10 tonnes × 20 = 200 in money, or 2% of 10000 =
			// 200 kg retained in the Física run.
			Assert.Equal(new[] { 200m, 0m }, custos.Select(c => c.CustoRecepcao));

			var retencao = new CustoDeArmazenagemService(repo.Object).CalculaCustos(Parametros("Física"), Romaneios);
			Assert.Equal(new[] { 200, 0 }, retencao.Select(c => c.RetencaoRecepcao));
			repo.Setup(r => r.MovimentosDeEstoque.QueryMovimentos).Returns(new[] { new MovimentoDeEstoqueBO { IdLocal = 1, IdItem = 5, DataReferencia = new DateTime(2024, 3, 5), Natureza = "ENTRADA", Quantidade = 99850m } }.AsQueryable());
			var fracionada = Parametros("Monetária");
			fracionada.TaxaDeArmazenagem = 2.5m;
			var custo = new CustoDeArmazenagemService(repo.Object).CalculaCustos(fracionada, Romaneios).Last();
			// 99850 / 1000 × 2.5 = 249.625, which is kept as 249.62.
			Assert.Equal((99850, 249.62m), (custo.BaseDeCalculo, custo.CustoArmazenagem));
			repo.Setup(r => r.TabelasDeCustosDeRecepcao.Consulta(3)).Returns((TabelaDeCustosDeRecepcaoBO)null);
			// Without a reception table the service throws, even for physical charging.
			Assert.Equal("Tabela de custos de recepção não encontrada!", Assert.Throws<Exception>(() => new CustoDeArmazenagemService(repo.Object).CalculaCustos(Parametros("Física"), Romaneios)).Message);
		}

		static CustoDeArmazenagemBO Custo(int id, int mes, int quinzena, int entradas, int saidas, int quebra)
			=> new CustoDeArmazenagemBO { Id = id, IdLocalDeArmazenagem = 1, IdItemDeEstoque = 5, Ano = 2024, Mes = mes, NumeroDaQuinzena = quinzena, Entradas = entradas, Saidas = saidas, QuebraTecnica = quebra };

		[Fact]
		public void C6_27_zera_quebras_tecnicas_e_recalcula_estoques_seguintes()
		{
			var repo = Fakes.Repo();
			var c1 = Custo(1, 3, 1, 10000, 0, 50);
			var c2 = Custo(2, 3, 2, 5000, 2000, 60);
			var c3 = Custo(3, 4, 1, 0, 1000, 70);
			// Asking by any id list returns only c2, so asking for 2 and 3 gets only one row back.
			repo.Setup(r => r.CustosDeArmazenagem.ListaCustos(It.IsAny<IEnumerable<int>>())).Returns(new List<CustoDeArmazenagemBO> { c2 });
			repo.Setup(r => r.CustosDeArmazenagem.ListaCustos(1, 5)).Returns(new List<CustoDeArmazenagemBO> { c1, c2, c3 });
			IEnumerable<CustoDeArmazenagemBO> salvos = null;
			repo.Setup(r => r.CustosDeArmazenagem.SalvaCustos(It.IsAny<IEnumerable<CustoDeArmazenagemBO>>())).Callback<IEnumerable<CustoDeArmazenagemBO>>(c => salvos = c);

			new CustoDeArmazenagemService(repo.Object).ZeraQuebrasTecnicas(new[] { 2 });

			Assert.Equal(new[] { 50, 0, 70 }, new[] { c1.QuebraTecnica, c2.QuebraTecnica, c3.QuebraTecnica });
			// Each following row's stock is the previous stock, minus the previous row's loss,
			// plus inflows, minus outflows: 10000 − 50 + 5000 − 2000 = 12950, then 12950 − 0 −
			// 1000 = 11950.
			Assert.Equal(new[] { 10000, 12950, 11950 }, new[] { c1.Estoque, c2.Estoque, c3.Estoque });
			// All rows of the location and item are saved, in order.
			Assert.Equal(new[] { c1, c2, c3 }, salvos);
			repo.Verify(r => r.SubmitChanges());

			// A loss already posted to the stock card blocks clearing.
			c2.IdMovimentoQuebraTecnica = 9;
			Assert.Equal("Operação não permitida para quinzenas com quebra técnica já lançada na ficha de estoque!", Assert.Throws<Exception>(() => new CustoDeArmazenagemService(repo.Object).ZeraQuebrasTecnicas(new[] { 2 })).Message);
			// c2 still has its posted loss, but the row-count mismatch is reported first.
			Assert.Equal("Falha ao recuperar os custos!", Assert.Throws<Exception>(() => new CustoDeArmazenagemService(repo.Object).ZeraQuebrasTecnicas(new[] { 2, 3 })).Message);
		}
	}
}
