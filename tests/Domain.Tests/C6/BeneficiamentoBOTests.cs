/*
 * Tests BeneficiamentoBO, which turns a raw-material stock item into product items. Atualiza
 * copies the DTO, AtualizaEstoques posts the raw-material outflow at the day's average cost and
 * spreads that value over the product stock cards, and Contabiliza credits the raw material's
 * stock-group account and debits each product's. Repo links items 10, 11 and 12 to groups 1, 2 and
 * 3, and so to accounts 100, 110 and 120, which lets ledger lines be traced back to items.
 * Beneficiamento always builds the same operation: 600 of item 10 from location 20 into 400 of
 * item 11 at location 20 and 150 of item 12 at location 21.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.interfaces;
using Moq;
using Xunit;
using P = DataTransfer.DTO.BeneficiamentoDTO.ProdutoDTO;

namespace Domain.Tests.C6
{
	public class BeneficiamentoBOTests
	{
		/// <summary>
		/// Dia is also the only date the mocked ConsultaAno answers, so the crop year resolves to
		/// 24 only for this date.
		/// </summary>
		static readonly DateTime Dia = new DateTime(2024, 4, 10);

		static Mock<IRepositorio> Repo()
		{
			var repo = Fakes.Repo(new UsuarioBO { Id = 6 }).Contabil();
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(2)).Returns(new UnidadeDeMedidaBO { Abreviatura = "KG" });
			foreach (var (id, nome, grupo) in new[] { (10, "Soja", 1), (11, "Soja limpa", 2), (12, "Soja quebrada", 3) })
				repo.Setup(r => r.ItensDeEstoque.Consulta(id)).Returns(new ItemDeEstoqueBO { Id = id, Nome = nome, IdUnidade = 2, IdGrupo = grupo });
			foreach (var (grupo, conta) in new[] { (1, 100), (2, 110), (3, 120) })
				repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(grupo)).Returns(new GrupoDeEstoqueBO { IdContaContabil = conta });
			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(20)).Returns(new LocalDeArmazenagemBO { Id = 20, Nome = "Silo", IdEmpresa = 1 });
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(Dia)).Returns(new AnoAgricolaBO { Id = 24, Ativo = true });
			return repo;
		}

		static P Produto(int item, int local, decimal qtd) => new P { ItemDeEstoque = new ItemDeEstoqueDTO { Id = item }, LocalDeArmazenagem = new LocalDeArmazenagemDTO { Id = local }, Quantidade = qtd, Rendimento = qtd / 6m };

		static BeneficiamentoBO Beneficiamento(Mock<IRepositorio> repo)
		{
			// Id 7 reappears as the entry's IdOrigem checked in the Contabiliza test.
			var bo = new BeneficiamentoBO { Id = 7 }.Com(repo);
			bo.Atualiza(new BeneficiamentoDTO { Data = Dia, MateriaPrima = new BeneficiamentoDTO.MateriaPrimaDTO { ItemDeEstoque = new ItemDeEstoqueDTO { Id = 10 }, LocalDeArmazenagem = new LocalDeArmazenagemDTO { Id = 20 }, Quantidade = 600m },
				Produtos = new List<P> { Produto(11, 20, 400m), Produto(12, 21, 150m) } });
			return bo;
		}

		/// <summary>
		/// Builds a stock card for one item at one location, holding the given entries and wired to
		/// the same repository.
		/// </summary>
		static FichaDeEstoqueBO Ficha(Mock<IRepositorio> repo, int item, int local, params FichaDeEstoqueBO.Item[] itens)
			=> new FichaDeEstoqueBO { IdItemDeEstoque = item, IdLocalDeArmazenagem = local, Itens = itens.ToList() }.Com(repo);

		[Fact]
		public void C6_09_Atualiza_registra_materia_prima_e_produtos()
		{
			var bo = Beneficiamento(Fakes.Repo());
			// Id is changed after Atualiza and the products still report 70, so their
			// IdBeneficiamento follows the parent's current Id.
			bo.Id = 70;
			Assert.Equal((10, 20, 600m, Dia), (bo.IdMateriaPrima, bo.IdLocalDeArmazenagemDaMateriaPrima, bo.QuantidadeDeMateriaPrima, bo.Data));
			Assert.Equal(new[] { (11, 20, 400m, 70), (12, 21, 150m, 70) }, bo.Produtos.Select(p => (p.IdItemDeEstoque, p.IdLocalDeArmazenagem, p.Quantidade, p.IdBeneficiamento)));
			// Stock keys list the raw material first, then the products in their order.
			Assert.Equal(new[] { (10, 20), (11, 20), (12, 21) }, bo.ChavesDeEstoque.Select(c => (c.IdItemDeEstoque, c.IdLocalDeArmazenagem)));
			bo.RemoveProduto(bo.Produtos[0]);
			Assert.Single(bo.Produtos);
		}

		[Fact]
		public void C6_10_AtualizaEstoques_baixa_ao_custo_medio_do_dia_e_rateia_aos_produtos()
		{
			Fakes.EmPtBr(() =>
			{
				var repo = Repo();
				var bo = Beneficiamento(repo);
				// Cost of the day: an opening 1000 units worth 1200 plus this same-day inflow of
				// 200 worth 300 gives 1200 units worth 1500, an average of 1.25. Taking 600 out
				// therefore costs 750 and leaves 600 worth 750.
				var fichaMp = Ficha(repo, 10, 20, new FichaDeEstoqueBO.Item { Id = 5, IdOrigem = 99, DataReferencia = Dia, Natureza = "ENTRADA", QuantidadeMovimento = 200m, ValorMovimento = 300m, ValorOriginalMovimento = 300m });
				fichaMp.QuantidadeInicial = 1000m;
				fichaMp.ValorInicial = 1200m;
				var ficha11 = Ficha(repo, 11, 20);
				var ficha12 = Ficha(repo, 12, 21);

				var eventos = bo.AtualizaEstoques(new[] { fichaMp, ficha11, ficha12 });

				Assert.Empty(eventos);
				var saida = fichaMp.Itens.Single(i => i.Natureza == "SAIDA");
				Assert.Equal((600m, 750m, 600m, 750m), (saida.QuantidadeMovimento, saida.ValorMovimento, saida.QuantidadeSaldo, saida.ValorSaldo));
				// The quantity is printed as 600,00, which is why this test runs under pt-BR.
				Assert.Equal("BENEFICIAMENTO DE 600,00 KG DE Soja, ORIGEM Silo", saida.Historico);
				Assert.Equal(750m, bo.ValorDaMateriaPrima);
				Assert.Equal((400m, 500m), (ficha11.Itens.Single().QuantidadeMovimento, ficha11.Itens.Single().ValorMovimento));
				Assert.Equal((150m, 250m), (ficha12.Itens.Single().QuantidadeMovimento, ficha12.Itens.Single().ValorMovimento));
				// The product values 500 and 250 add up to the 750 taken from the raw material.
				Assert.Equal(new[] { 500m, 250m }, bo.Produtos.Select(p => p.Valor));
			});
		}

		[Fact]
		public void C6_10_entrada_de_outra_origem_com_o_mesmo_id_entra_no_custo_do_dia()
		{
			var repo = Repo();
			var bo = Beneficiamento(repo);
			// This inflow shares the operation's id 7 but has a different Origem, and it is still
			// counted in the day's cost, giving the same 750.
			var fichaMp = Ficha(repo, 10, 20, new FichaDeEstoqueBO.Item { Id = 5, Origem = "NotaFiscalDeCompra", IdOrigem = 7, DataReferencia = Dia, Natureza = "ENTRADA", QuantidadeMovimento = 200m, ValorMovimento = 300m, ValorOriginalMovimento = 300m });
			fichaMp.QuantidadeInicial = 1000m;
			fichaMp.ValorInicial = 1200m;
			bo.AtualizaEstoques(new[] { fichaMp, Ficha(repo, 11, 20), Ficha(repo, 12, 21) });
			Assert.Equal(750m, bo.ValorDaMateriaPrima);
		}

		[Fact]
		public void C6_10_baixa_total_leva_todo_o_valor_e_falta_de_ficha_de_produto_e_erro()
		{
			var repo = Repo();
			var bo = Beneficiamento(repo);
			var fichaMp = Ficha(repo, 10, 20);
			// With 600 on hand and 600 taken, the outflow carries the whole 1000 and leaves a zero
			// balance, rather than 600 times an average of 1.666….
			fichaMp.QuantidadeInicial = 600m;
			fichaMp.ValorInicial = 1000m;
			// The card for item 12 is left out, so AtualizaEstoques throws. It does so only after
			// the raw-material outflow was already posted, as the next two assertions show.
			Assert.Equal("Ficha de estoque não localizada!", Assert.Throws<Exception>(() => bo.AtualizaEstoques(new[] { fichaMp, Ficha(repo, 11, 20) })).Message);
			Assert.Equal(1000m, fichaMp.Itens.Single().ValorMovimento);
			Assert.Equal(0m, fichaMp.Itens.Single().ValorSaldo);
		}

		[Fact]
		public void C6_11_Contabiliza_credita_materia_prima_e_debita_produtos()
		{
			var repo = Repo();
			var bo = Beneficiamento(repo);
			// Values are set directly, so Contabiliza is tested apart from AtualizaEstoques.
			bo.ValorDaMateriaPrima = 750m;
			bo.Produtos[0].Valor = 500m;
			bo.Produtos[1].Valor = 250m;

			var lancamento = bo.Contabiliza();

			// Year 24 comes from the mocked lookup for Dia, and company 1 comes from location 20.
			Assert.Equal(new object[] { "Beneficiamento", 7, 24, 1, 750m }, new object[] { lancamento.Origem, lancamento.IdOrigem, lancamento.IdAnoAgricola, lancamento.IdEmpresa, lancamento.Valor });
			Assert.Equal((100, 750m), (lancamento.Creditos.Single().IdContaContabil, lancamento.Creditos.Single().ValorCredito.Value));
			Assert.Equal(new[] { (110, 500m), (120, 250m) }, lancamento.Debitos.Select(d => (d.IdContaContabil, d.ValorDebito.Value)));
			// Debits now total 700 against a 750 credit, so Contabiliza refuses the entry.
			bo.Produtos[1].Valor = 200m;
			Assert.Contains("Total dos débitos não corresponde", Assert.Throws<Exception>(() => bo.Contabiliza()).Message);
		}
	}
}
