/*
 * Tests PlanoDiarioDeProducaoDeRacoesBO and its items: refresh from a DTO, and how an item adds or
 * removes feed batches to match its quantity to produce, using the current formula of the stock
 * item read through the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Racoes;
using Moq;
using Xunit;
using ItemDoPlano = Domain.Racoes.PlanoDiarioDeProducaoDeRacoesBO.ItemBO;

namespace Domain.Tests.C5
{
	public class PlanoDiarioDeProducaoDeRacoesBOTests
	{
		[Fact]
		public void C5_62_Atualiza_recria_os_itens_do_plano()
		{
			var plano = new PlanoDiarioDeProducaoDeRacoesBO { Id = 3 };
			// This pre-existing item 99 must be gone after Atualiza.
			plano.AdicionaItem(new ItemDoPlano { IdItemDeEstoque = 99 });

			plano.Atualiza(new PlanoDiarioDeProducaoDeRacoesDTO { DataDeProducao = Fakes.D(2024, 7, 1), IdWorkflow = 5, Itens = new List<PlanoDiarioDeProducaoDeRacoesDTO.Item> {
				new PlanoDiarioDeProducaoDeRacoesDTO.Item { ItemDeEstoque = new ItemDeEstoqueDTO { Id = 1 }, IdItemDePedido = 8, IdPlano = 3, QuantidadeAProduzir = 2500m, Sequencia = 1 },
				new PlanoDiarioDeProducaoDeRacoesDTO.Item { ItemDeEstoque = new ItemDeEstoqueDTO { Id = 2 }, QuantidadeAProduzir = 800m, Sequencia = 2 } } });

			Assert.Equal((Fakes.D(2024, 7, 1), 5), (plano.DataDeProducao, plano.IdWorkflow));
			Assert.Equal(new[] { (1, 8, 2500m, 1), (2, 0, 800m, 2) }, plano.Itens.Select(i => (i.IdItemDeEstoque, i.IdItemDePedido ?? 0, i.QuantidadeAProduzir, i.Sequencia)));
			// Changing the plan Id afterwards shows IdPlano follows the plan's current Id rather
			// than the DTO value.
			plano.Id = 4;
			Assert.All(plano.Itens, i => Assert.Equal(4, i.IdPlano));
		}

		static Mock<IRepositorio> Repo()
		{
			var repo = Fakes.Repo().ComItens(new ItemDeEstoqueBO { Id = 1, Nome = "Ração Inicial" });
			var formula = new FormulaDeRacaoBO();
			// The ingredients total 600 + 400 = 1000, matching the full batch size seen in C5_63.
			formula.AdicionaItens(new[] { new FormulaDeRacaoBO.Item { IdProduto = 10, Quantidade = 600m }, new FormulaDeRacaoBO.Item { IdProduto = 11, Quantidade = 400m } });
			repo.Sub(r => r.FormulasDeRacoes).Setup(f => f.ConsultaFormulaVigente(1)).Returns(formula);
			return repo;
		}

		[Fact]
		public void C5_63_AcrescentaBateladas_ate_a_quantidade_em_formas_da_formula()
		{
			var item = new ItemDoPlano { Id = 6, IdItemDeEstoque = 1, IdItemDePedido = 8, QuantidadeAProduzir = 2500m, Repositorio = Repo().Object };
			var bateladas = new List<BateladaDeRacaoBO> { new BateladaDeRacaoBO { QuantidadeAProduzir = 300m } };

			item.AcrescentaBateladas(bateladas, Fakes.D(2024, 7, 1));

			// With 300 already planned, the remaining 2500 − 300 = 2200 becomes batches of 1000,
			// 1000 and 200.
			Assert.Equal(new[] { 300m, 1000m, 1000m, 200m }, bateladas.Select(b => b.QuantidadeAProduzir));
			var nova = bateladas[3];
			Assert.Equal((6, 1, Fakes.D(2024, 7, 1)), (nova.IdItemDePlanoDeProducao, nova.IdItemDeEstoque, nova.DataDeProducao.Value));
			Assert.Equal(new[] { 10, 11 }, nova.Ingredientes.Select(i => i.IdProduto));
			// A new batch copies the formula ingredients and gets one destination for order item 8
			// with its own quantity.
			Assert.Equal((8, 200m), (nova.Destinos.Single().IdItemDePedido, nova.Destinos.Single().Quantidade));
		}

		[Fact]
		public void C5_63_AcrescentaBateladas_recusa_formula_sem_quantidade()
		{
			var repo = Fakes.Repo().ComItens(new ItemDeEstoqueBO { Id = 1, Nome = "Ração Inicial" });
			var formula = new FormulaDeRacaoBO();
			formula.AdicionaItens(new[] { new FormulaDeRacaoBO.Item { IdProduto = 10 } });
			var consultas = 0; // sem a correção o laço não termina: a 50ª consulta devolve null
			repo.Sub(r => r.FormulasDeRacoes).Setup(f => f.ConsultaFormulaVigente(1)).Returns(() => ++consultas < 50 ? formula : null);
			var item = new ItemDoPlano { IdItemDeEstoque = 1, QuantidadeAProduzir = 500m, Repositorio = repo.Object };

			var erro = Assert.Throws<Exception>(() => item.AcrescentaBateladas(new List<BateladaDeRacaoBO>(), Fakes.D(2024, 7, 1)));
			// A formula whose ingredients total zero is rejected, naming the stock item.
			Assert.Equal("A fórmula ativa de Ração Inicial não possui quantidade de ingredientes!", erro.Message);
		}

		[Fact]
		public void C5_63_RemoveBateladas_reduz_ou_remove_as_nao_produzidas_mais_recentes()
		{
			var item = new ItemDoPlano { IdItemDeEstoque = 1, QuantidadeAProduzir = 1500m, Repositorio = Repo().Object };
			BateladaDeRacaoBO B(int numero, decimal quantidade, decimal produzida = 0m) => new BateladaDeRacaoBO { NumeroDaBatelada = numero, QuantidadeAProduzir = quantidade, QuantidadeProduzida = produzida };
			var bateladas = new List<BateladaDeRacaoBO> { B(1, 1000m, 1000m), B(2, 1000m), B(3, 300m) };

			item.RemoveBateladas(bateladas);

			// Bringing 2300 down to 1500 removes the newest unproduced batch 3 (300) and cuts
			// batch 2 from 1000 to 500; produced batch 1 is untouched.
			Assert.Equal(new[] { (1, 1000m), (2, 500m) }, bateladas.Select(b => (b.NumeroDaBatelada, b.QuantidadeAProduzir)));

			item.QuantidadeAProduzir = 200m;
			// With a target of 200, below the 1000 already produced in batch 1, RemoveBateladas
			// throws.
			var erro = Assert.Throws<Exception>(() => item.RemoveBateladas(bateladas));
			Assert.Equal("Não há bateladas de Ração Inicial que possam ser removidas!", erro.Message);
		}
	}
}
