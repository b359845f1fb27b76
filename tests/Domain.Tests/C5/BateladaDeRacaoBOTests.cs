/*
 * Tests BateladaDeRacaoBO, a feed batch, through its life cycle. It covers replacing destinations,
 * deriving ingredients from the current formula, and registering and undoing production. It also
 * covers stock withdrawals for ingredients that scale with output and consume the
 * earliest-expiring lot first, the product's stock entry, and the accounting entry. Repo()
 * registers product 1 and ingredients 10 and 11; item 11 is lot-controlled. Their group ids
 * reappear as accounts in the accounting test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Racoes;
using Moq;
using Xunit;

namespace Domain.Tests.C5
{
	public class BateladaDeRacaoBOTests
	{
		static readonly DateTime Dia = Fakes.D(2024, 3, 5);

		static Mock<IRepositorio> Repo() => Fakes.Repo().ComItens(
			new ItemDeEstoqueBO { Id = 1, Nome = "Ração", IdGrupo = 500, IdUnidade = 3 },
			new ItemDeEstoqueBO { Id = 10, Nome = "Milho", IdGrupo = 400, IdUnidade = 3 },
			new ItemDeEstoqueBO { Id = 11, Nome = "Soja", IdGrupo = 401, IdUnidade = 3, ControlarEstoquePorLote = true });

		/// <summary>
		/// The default batch has 300 of item 10 and 200 of item 11 for 1000 planned. The quantity
		/// produced defaults to 1000 and can be overridden to test shortages.
		/// </summary>
		static BateladaDeRacaoBO Batelada(Mock<IRepositorio> repo, decimal produzida = 1000m)
		{
			var batelada = new BateladaDeRacaoBO { Id = 6, NumeroDaBatelada = 3, IdItemDeEstoque = 1, DataDeProducao = Dia, QuantidadeAProduzir = 1000m, QuantidadeProduzida = produzida, Repositorio = repo.Object };
			batelada.AdicionaIngredientes(new[] { new BateladaDeRacaoBO.Ingrediente { IdProduto = 10, Quantidade = 300m }, new BateladaDeRacaoBO.Ingrediente { IdProduto = 11, Quantidade = 200m } });
			return batelada;
		}

		[Fact]
		public void C5_26_Atualiza_recria_os_destinos()
		{
			// Atualiza replaces the existing destination (pedido item 1). QuantidadeDestinada sums
			// the new ones: 600 + 400 = 1000.
			var batelada = new BateladaDeRacaoBO { Id = 6 };
			batelada.AdicionaDestino(new BateladaDeRacaoBO.Destino { IdItemDePedido = 1, Quantidade = 5m });

			batelada.Atualiza(new BateladaDeRacaoDTO { NumeroDaBatelada = 9, IdItemDeEstoque = 1, DataDeProducao = Dia, QuantidadeAProduzir = 1000m, IsAvulsa = true,
				Destinos = new List<BateladaDeRacaoDTO.Destino> { new BateladaDeRacaoDTO.Destino { IdItemDePedido = 2, Quantidade = 600m }, new BateladaDeRacaoDTO.Destino { IdItemDePedido = 3, Quantidade = 400m } } });

			Assert.Equal(9, batelada.NumeroDaBatelada);
			Assert.True(batelada.IsAvulsa);
			Assert.Equal(new[] { 2, 3 }, batelada.Destinos.Select(d => d.IdItemDePedido));
			Assert.Equal(1000m, batelada.QuantidadeDestinada);
			Assert.All(batelada.Destinos, d => Assert.Equal(6, d.IdBatelada));
		}

		/// <summary>
		/// The ingredient for product 10 is reused as the same instance and set to 700. Product 11
		/// is dropped and 12 is added. GeraDestino(44) creates one destination for the full 1000.
		/// GeraDestino(null) adds nothing.
		/// </summary>
		[Fact]
		public void C5_27_GeraIngredientes_da_formula_vigente_e_GeraDestino()
		{
			var repo = Repo();
			var formula = new FormulaDeRacaoBO();
			formula.AdicionaItens(new[] { new FormulaDeRacaoBO.Item { IdProduto = 10, Quantidade = 700m }, new FormulaDeRacaoBO.Item { IdProduto = 12, Quantidade = 300m } });
			var formulas = repo.Sub(r => r.FormulasDeRacoes);
			formulas.Setup(f => f.ConsultaFormulaVigente(1)).Returns(formula);
			var batelada = Batelada(repo);
			var milho = batelada.Ingredientes[0];

			batelada.GeraIngredientes();
			batelada.GeraDestino(44);
			batelada.GeraDestino(null);

			Assert.Equal(new[] { 10, 12 }, batelada.Ingredientes.Select(i => i.IdProduto));
			Assert.Equal(new[] { 700m, 300m }, batelada.Ingredientes.Select(i => i.Quantidade));
			Assert.Same(milho, batelada.Ingredientes[0]);
			var destino = Assert.Single(batelada.Destinos);
			Assert.Equal(44, destino.IdItemDePedido);
			Assert.Equal(1000m, destino.Quantidade);

			// With no current formula, GeraIngredientes throws, and the message names the product.
			formulas.Setup(f => f.ConsultaFormulaVigente(1)).Returns((FormulaDeRacaoBO)null);
			Assert.Equal("Não há uma fórmula ativa para produção de Ração!", Assert.Throws<Exception>(() => batelada.GeraIngredientes()).Message);
		}

		[Fact]
		public void C5_28_registra_e_desfaz_a_producao()
		{
			// RegistraProducao sets QuantidadeProduzida to QuantidadeAProduzir (800) along with
			// the location and time. AtualizaQuantidadeProduzida is refused while production is
			// registered, and works again after LimpaRegistroDaProducao sets the quantity to 0 and
			// the user to null.
			var batelada = new BateladaDeRacaoBO { NumeroDaBatelada = 3, QuantidadeAProduzir = 800m };
			batelada.RegistraProducao(new RegistroDeProducaoDeBateladaDeRacaoDTO { DataEHora = Dia, IdLocalDeArmazenagem = 4, IdUsuario = 5 });
			Assert.Equal(800m, batelada.QuantidadeProduzida);
			Assert.Equal(4, batelada.IdLocalDeArmazenagem);
			Assert.Equal(Dia, batelada.DataEHoraProducao);
			Assert.Equal("Produção já registrada para a batelada 3!", Assert.Throws<Exception>(() => batelada.AtualizaQuantidadeProduzida()).Message);

			batelada.LimpaRegistroDaProducao();
			Assert.Equal(0m, batelada.QuantidadeProduzida);
			Assert.Null(batelada.IdUsuario);
			batelada.AtualizaQuantidadeProduzida();
			Assert.Equal(800m, batelada.QuantidadeProduzida);
		}

		/// <summary>
		/// Item 10 has one balance with no lot at cost 1. Item 11 has lot 1, expiring 2024-09-01
		/// (300 at 2), and lot 2, expiring 2024-06-01 (250 at 2.2, value 550).
		/// </summary>
		static List<SaldoDeEstoqueBO> Saldos(Mock<IRepositorio> repo, decimal milho = 5000m)
		{
			var lotes = repo.Sub(r => r.LotesDeEstoque);
			lotes.Setup(l => l.ConsultaLote(1)).Returns(new LoteDeEstoqueBO { DataDeValidade = Fakes.D(2024, 9, 1) });
			lotes.Setup(l => l.ConsultaLote(2)).Returns(new LoteDeEstoqueBO { DataDeValidade = Fakes.D(2024, 6, 1) });
			return new List<SaldoDeEstoqueBO> {
				new SaldoDeEstoqueBO { IdItem = 10, Quantidade = milho, Valor = milho, CustoMedio = 1m },
				new SaldoDeEstoqueBO { IdItem = 11, IdLote = 1, Quantidade = 300m, Valor = 600m, CustoMedio = 2m, Repositorio = repo.Object },
				new SaldoDeEstoqueBO { IdItem = 11, IdLote = 2, Quantidade = 250m, Valor = 550m, CustoMedio = 2.2m, Repositorio = repo.Object } };
		}

		/// <summary>
		/// The expected quantities match scaling each ingredient by output over the ingredient
		/// total: 1000 / (300 + 200) = 2, giving 600 and 400. Soja takes all 250 from lot 2, which
		/// expires first (value 550), then 150 from lot 1 at 2 (value 300). Its average cost is 850
		/// / 400 = 2.125.
		/// </summary>
		[Fact]
		public void C5_29_baixas_proporcionais_consumindo_primeiro_o_lote_que_vence_antes()
		{
			var repo = Repo();
			var batelada = Batelada(repo);

			var baixas = batelada.GeraBaixasDeEstoqueDosIngredientes(5, 4, Saldos(repo));

			Assert.All(baixas, b => Assert.Equal("SAIDA", b.Natureza));
			Assert.Equal(new[] { 10, 11, 11 }, baixas.Select(b => b.IdItem));
			Assert.Equal(new int?[] { null, 2, 1 }, baixas.Select(b => b.IdLote));
			Assert.Equal(new[] { 600m, 250m, 150m }, baixas.Select(b => b.Quantidade));
			Assert.Equal(new[] { 600m, 550m, 300m }, baixas.Select(b => b.Valor));
			Assert.Equal("Batelada 3", baixas[0].NumeroDocumento);
			Assert.Equal(2.125m, batelada.Ingredientes[1].CustoMedio);
			Assert.Equal(1m, batelada.Ingredientes[0].CustoMedio);
		}

		/// <summary>
		/// With the same scaling: 100 of milho cannot cover 600. With output 2000, soja needs 800
		/// but only 550 is available.
		/// </summary>
		[Theory]
		[InlineData(100, 1000, "Estoque insuficiente de Milho")]
		[InlineData(5000, 2000, "Estoque insuficiente de Soja")]
		public void C5_29_falta_de_estoque(int milho, int produzida, string mensagem)
		{
			var repo = Repo();
			var erro = Assert.Throws<Exception>(() => Batelada(repo, produzida).GeraBaixasDeEstoqueDosIngredientes(5, 4, Saldos(repo, milho)));
			Assert.Equal(mensagem, erro.Message);
		}

		/// <summary>
		/// CustoMedio is the given value over the quantity produced: 1450 / 1000 = 1.45. The unit
		/// of measure 3 comes from the product. The history uses pt-BR number and date formats.
		/// </summary>
		[Fact]
		public void C5_30_GeraEntradaDeEstoqueDeProduto()
		{
			var entrada = Batelada(Repo()).GeraEntradaDeEstoqueDeProduto(5, 4, 1450m);

			Assert.Equal("ENTRADA", entrada.Natureza);
			Assert.Equal(1, entrada.IdItem);
			Assert.Equal(4, entrada.IdLocal);
			Assert.Equal(1000m, entrada.Quantidade);
			Assert.Equal(1.45m, entrada.CustoMedio);
			Assert.Equal(3, entrada.IdUnidadeDeMedida);
			Fakes.PtBr(() => Assert.Equal("Produção de 1.000 Kg de Ração em 05/03/2024", Batelada(Repo()).GeraEntradaDeEstoqueDeProduto(5, 4, 1450m).Historico));
		}

		/// <summary>
		/// The ano agrícola is found by the production date. The product's group account 500 is
		/// debited 1450. Credits are grouped per ingredient group account: 600 to 400 and 550 + 300
		/// = 850 to 401.
		/// </summary>
		[Fact]
		public void C5_31_GeraLancamentoContabil_debita_o_produto_e_credita_os_ingredientes()
		{
			var repo = Repo().ComContabilidade();
			repo.Sub(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(Dia)).Returns(new AnoAgricolaBO { Id = 24 });
			var batelada = Batelada(repo);
			MovimentoDeEstoqueBO Mov(int item, decimal valor) => new MovimentoDeEstoqueBO { IdItem = item, Valor = valor, Quantidade = valor, Repositorio = repo.Object };

			var lancamento = batelada.GeraLancamentoContabil(2, new[] { Mov(10, 600m), Mov(11, 550m), Mov(11, 300m) }, Mov(1, 1450m));

			Assert.Equal(24, lancamento.IdAnoAgricola);
			Assert.Equal("BateladaDeRacao", lancamento.Origem);
			var debito = Assert.Single(lancamento.Debitos);
			Assert.Equal(500, debito.IdContaContabil);
			Assert.Equal(1450m, debito.ValorDebito);
			Assert.Equal(new[] { 400, 401 }, lancamento.Creditos.Select(c => c.IdContaContabil));
			Assert.Equal(new decimal?[] { 600m, 850m }, lancamento.Creditos.Select(c => c.ValorCredito));
		}
	}
}
