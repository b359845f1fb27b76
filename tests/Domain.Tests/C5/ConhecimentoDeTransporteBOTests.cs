/*
 * Exercises ConhecimentoDeTransporteBO, the freight document, in four ways: copying it from its
 * DTO, posting its accounting entry, linking a payment authorization, and turning it into a
 * delivery against a purchase order item. Ctrc builds a shared fixture whose values the asserts
 * reuse: Id 5, Numero 77, carrier 9 and liquid value 1000. Tests that need repository lookups give
 * it a Fakes.Repo mock and set up only the sub-repositories the method under test reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Compras;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.interfaces;
using Xunit;

namespace Domain.Tests.C5
{
	public class ConhecimentoDeTransporteBOTests
	{
		/// <summary>
		/// Fixture builder. Leaving itemDaOrdem null gives a document with no purchase-order item,
		/// which GeraEntrega treats as nothing to deliver.
		/// </summary>
		static ConhecimentoDeTransporteBO Ctrc(int? itemDaOrdem = null, int pesoLiquido = 25000, decimal liquido = 1000m) =>
			new ConhecimentoDeTransporteBO { Id = 5, IdEmpresa = 1, IdAnoAgricola = 2, Numero = 77, DataDeEntrada = Fakes.D(2024, 4, 2),
				IdTransportadora = 9, PesoLiquido = pesoLiquido, ValorTotalLiquido = liquido, IdItemDeOrdemDeCompra = itemDaOrdem };

		[Fact]
		public void C5_04_Atualiza_copia_o_conhecimento()
		{
			var ctrc = new ConhecimentoDeTransporteBO();
			ctrc.Atualiza(new ConhecimentoDeTransporteDTO { Numero = 10, Serie = "1", IdTransportadora = 3, PesoBruto = 40000, Tara = 15000,
				PesoLiquido = 25000, ValorPorTonelada = 80m, ValorTotalLiquido = 1950m, Origem = "Romaneio",
				OrdemDeCompra = new ConhecimentoDeTransporteDTO.OrdemDeCompraDoFreteDTO { IdItemDeOrdem = 44 } });

			Assert.Equal(25000, ctrc.PesoLiquido);
			Assert.Equal(80m, ctrc.ValorPorTonelada);
			Assert.Equal(1950m, ctrc.ValorTotalLiquido);
			// The nested OrdemDeCompra.IdItemDeOrdem lands on the flat IdItemDeOrdemDeCompra.
			Assert.Equal(44, ctrc.IdItemDeOrdemDeCompra);
			Assert.Equal("Romaneio", ctrc.Origem);
		}

		/// <summary>
		/// Each row pairs the document's Origem with the Origem the posted entry must carry.
		/// </summary>
		[Theory]
		[InlineData("Romaneio", "FreteDeGraos")]
		[InlineData("NotaFiscalDeCompra", "FreteDeCompra")]
		public void C5_05_Contabiliza_debita_a_classificacao_e_credita_a_transportadora(string origem, string origemDoLancamento)
		{
			var repo = Fakes.Repo();
			// Carrier 9 resolves to a supplier whose account 300 must receive the credit.
			repo.Sub(r => r.ClientesFornecedores).Setup(c => c.Consulta(9)).Returns(new ClienteFornecedorBO { Nome = "TRANSP", IdContaFornecedor = 300 });
			var ctrc = Ctrc();
			ctrc.Origem = origem;
			ctrc.Repositorio = repo.Object;

			var lancamento = ctrc.Contabiliza(new ClassificacaoContabilDTO { Itens = new List<ClassificacaoContabilDTO.Item> {
				new ClassificacaoContabilDTO.Item { IdContaContabil = 10, IdCentroDeCustos = 4, Valor = 600m },
				new ClassificacaoContabilDTO.Item { IdContaContabil = 11, Valor = 400m } } });

			Assert.Equal("FRETE A PAGAR A TRANSP", lancamento.Historico);
			Assert.Equal("CTRC 77", lancamento.NumeroDocumento);
			Assert.Equal(origemDoLancamento, lancamento.Origem);
			// There is one debit per classification item, in item order, keeping the item's cost
			// centre. The single credit equals the document's ValorTotalLiquido of 1000, which
			// here also matches 600 + 400.
			Assert.Equal(new[] { 10, 11 }, lancamento.Debitos.Select(p => p.IdContaContabil));
			Assert.Equal(4, lancamento.Debitos[0].IdCentroDeCustos);
			var credito = Assert.Single(lancamento.Creditos);
			Assert.Equal(300, credito.IdContaContabil);
			Assert.Equal(9, credito.IdClienteFornecedor);
			Assert.Equal(1000m, credito.ValorCredito);
		}

		[Fact]
		public void C5_06_vincula_e_desvincula_autorizacao_de_pagamento()
		{
			var ctrc = Ctrc();
			ctrc.VinculaAutorizacaoDePagamentoDeServicos(new AutorizacaoDePagamentoDeServicosDTO { Id = 3, Data = Fakes.D(2024, 5, 1) });
			Assert.Equal(3, ctrc.IdAutorizacaoDePagamento);
			Assert.Equal(Fakes.D(2024, 5, 1), ctrc.DataDeFechamento);

			// A second link while one is already set is refused, and the message names the
			// document Id.
			var erro = Assert.Throws<Exception>(() => ctrc.VinculaAutorizacaoDePagamentoDeServicos(new AutorizacaoDePagamentoDeServicosDTO { Id = 4 }));
			Assert.Equal("O conhecimento 5 já está com o pagamento autorizado!", erro.Message);

			ctrc.DesvinculaAutorizacaoDePagamentoDeServicos();
			Assert.Null(ctrc.IdAutorizacaoDePagamento);
			Assert.Null(ctrc.DataDeFechamento);
		}

		/// <summary>
		/// Rows trace quantity = PesoLiquido / unit Multiplo and price = ValorTotalLiquido /
		/// quantity. For example, 25000/1000 = 25 at 1000/25 = 40, and 30000/60 = 500 at 1000/500 =
		/// 2. With zero weight the quantity is 0 and the price stays the full 1000.
		/// </summary>
		[Theory]
		[InlineData(25000, 1000, 25, 40, 1000)]
		[InlineData(0, 1000, 0, 1000, 1000)]
		[InlineData(30000, 1000, 500, 2, 60)]
		public void C5_07_GeraEntrega_em_toneladas_ao_preco_liquido_por_tonelada(int peso, decimal liquido, decimal quantidade, decimal preco, decimal multiplo)
		{
			var repo = Fakes.Repo();
			var item = new OrdemDeCompraBO.ItemBO { Id = 44, IdUnidadeDeMedida = 2, Repositorio = repo.Object };
			var ordem = new OrdemDeCompraBO();
			ordem.Itens.Add(item);
			// The order is found through the item Id 44, and the item's unit 2 supplies the
			// multiple.
			repo.Sub(r => r.OrdensDeCompras).Setup(o => o.ConsultaOrdemPeloIdDoItem(44)).Returns(ordem);
			repo.Sub(r => r.UnidadesDeMedida).Setup(u => u.ConsultaUnidade(2)).Returns(new UnidadeDeMedidaBO { Multiplo = multiplo });
			var ctrc = Ctrc(44, peso, liquido);
			ctrc.Repositorio = repo.Object;

			var entrega = ctrc.GeraEntrega();

			Assert.Equal(quantidade, entrega.Quantidade);
			Assert.Equal(preco, entrega.PrecoUnitario);
			Assert.Equal(44, entrega.IdItemDeOrdemDeCompra);
			Assert.Equal(5, entrega.IdOrigem);
		}

		[Fact]
		public void C5_07_GeraEntrega_sem_ordem_nula_ou_erro()
		{
			// Without an item Id no lookup happens, so this call needs no repository.
			Assert.Null(Ctrc().GeraEntrega());
			var repo = Fakes.Repo();
			// Touching the sub-repository creates an unconfigured mock whose order lookup returns
			// null, which leads to the not-found error.
			repo.Sub(r => r.OrdensDeCompras);
			var ctrc = Ctrc(44);
			ctrc.Repositorio = repo.Object;
			Assert.Equal("Ordem de compra relacionada ao conhecimento de transporte não encontrada!", Assert.Throws<Exception>(() => ctrc.GeraEntrega()).Message);
		}
	}
}
