/*
 * Tests PedidoDeVendaBO: updating header and items, writing stock exits into stock records at
 * average cost, and accounting those exits as cost of goods sold. The repository mock supplies the
 * session user, the item, the location and the accounts. BaixaEstoques has to run before
 * ContabilizaBaixasDeEstoque because the accounting reads ValorDaBaixaDeEstoque.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.interfaces;
using Domain.ControleAgricola;
using Domain.Vendas;
using Moq;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class PedidoDeVendaBOTests
	{
		/// <summary>
		/// A null location leaves InfoLocalDeArmazenagem null, and such an item needs no stock
		/// record.
		/// </summary>
		static PedidoDeVendaDTO.Item ItemDto(int id, int idItem, int? idLocal, decimal quantidade, decimal valor) => new PedidoDeVendaDTO.Item
		{
			Id = id, InfoItemDeEstoque = new PedidoDeVendaDTO.Info { Id = idItem }, InfoLocalDeArmazenagem = idLocal == null ? null : new PedidoDeVendaDTO.Info { Id = idLocal.Value },
			Quantidade = quantidade, Valor = valor,
		};

		/// <summary>
		/// Both items are product 8. Only the first, 30 units at location 2, will draw from stock.
		/// </summary>
		static PedidoDeVendaBO Pedido(Mock<IRepositorio> repo) 
		{
			var pedido = new PedidoDeVendaBO { Repositorio = repo.Object };
			pedido.Atualiza(new PedidoDeVendaDTO
			{
				NumeroDoPedido = "P-1", DataDeEmissao = D(2024, 5, 10), InfoCliente = new PedidoDeVendaDTO.Info { Id = 9 }, InfoEmpresa = new PedidoDeVendaDTO.Info { Id = 1 },
				Itens = new List<PedidoDeVendaDTO.Item> { ItemDto(1, 8, 2, 30m, 900m), ItemDto(2, 8, null, 5m, 100m) },
			});
			return pedido;
		}

		[Fact]
		public void C3_18_atualiza_pedido_e_refaz_itens()
		{
			var pedido = Pedido(new Mock<IRepositorio>());
			var antigo = pedido.Itens[0];
			// The update replaces the item list. ValorTotal, 300, is recomputed from the single
			// remaining item.
			pedido.Atualiza(new PedidoDeVendaDTO
			{
				InfoCliente = new PedidoDeVendaDTO.Info { Id = 9 }, InfoEmpresa = new PedidoDeVendaDTO.Info { Id = 1 },
				Itens = new List<PedidoDeVendaDTO.Item> { ItemDto(3, 8, 2, 10m, 300m) },
			});

			Assert.Equal(9, pedido.IdCliente);
			var item = Assert.Single(pedido.Itens);
			Assert.Equal(2, item.IdLocalDeArmazenagem);
			Assert.Equal(300m, pedido.ValorTotal);
			pedido.Id = 4;
			Assert.Equal(4, item.IdPedido);
			// The old item was detached, so it no longer follows the pedido's Id.
			Assert.NotEqual(4, antigo.IdPedido);
		}

		/// <summary>
		/// The opening balance of 100 units worth 1000 gives an average cost of 10. A later exit of
		/// 60 units on 1 June, recorded at value 0, will be revalued.
		/// </summary>
		static FichaDeEstoqueBO Ficha(Mock<IRepositorio> repo) => new FichaDeEstoqueBO
		{
			Repositorio = repo.Object, IdLocalDeArmazenagem = 2, IdItemDeEstoque = 8, QuantidadeInicial = 100m, ValorInicial = 1000m,
			Itens = new List<FichaDeEstoqueBO.Item>
			{
				new FichaDeEstoqueBO.Item { Id = 50, Natureza = "SAIDA", Origem = "AplicacaoDeInsumos", DataReferencia = D(2024, 6, 1), QuantidadeMovimento = 60m, ValorMovimento = 0m },
			},
		};

		/// <summary>
		/// Item 8 supplies the name, unit and group. Location 2 supplies the name and business unit
		/// 4, which the accounting debit uses.
		/// </summary>
		static Mock<IRepositorio> RepoDeEstoque()
		{
			var repo = new Mock<IRepositorio>();
			repo.Com(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 77 });
			repo.Com(r => r.ItensDeEstoque).Setup(i => i.Consulta(8)).Returns(new ItemDeEstoqueBO { Id = 8, Nome = "ADUBO", IdUnidade = 6, IdGrupo = 3 });
			repo.Com(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(2)).Returns(new LocalDeArmazenagemBO { Nome = "SILO", IdUnidadeDeNegocio = 4 });
			repo.Com(r => r.ParametrosDeSistema);
			return repo;
		}

		[Fact]
		public void C3_19_baixa_estoques_ao_custo_medio_e_recalcula()
		{
			var repo = RepoDeEstoque();
			var pedido = Pedido(repo);
			var ficha = Ficha(repo);

			// Thirty units at 10 give an exit of 300, which is also stored on the order item. The
			// 1 June exit is recalculated as 60 × 10 = 600 and reported as the only event, with
			// origin 50.
			var eventos = pedido.BaixaEstoques(new[] { ficha });

			var baixa = ficha.Itens.Single(i => i.Origem == "Item de Pedido de Venda");
			Assert.Equal("PEDIDO DE VENDA P-1", baixa.Historico);
			Assert.Equal(77, baixa.IdUsuario);
			Assert.Equal(6, baixa.IdUnidadeDeMedida);
			Assert.Equal(300m, baixa.ValorMovimento);
			Assert.Equal(300m, pedido.Itens[0].ValorDaBaixaDeEstoque);
			Assert.Equal(600m, ficha.Itens.Last().ValorMovimento);
			Assert.Equal(50, Assert.Single(eventos).IdOrigem);
		}

		[Fact]
		public void C3_19_sem_ficha_ou_sem_saldo_recusa()
		{
			var repo = RepoDeEstoque();
			// With no stock records, the item at location 2 fails with a message naming product 8
			// at location 2.
			var erro = Assert.Throws<Exception>(() => Pedido(repo).BaixaEstoques(new FichaDeEstoqueBO[0]));
			Assert.Equal("Ficha de estoque do produto 8 no local 2 não encontrada!", erro.Message);

			var ficha = Ficha(repo);
			// 80 − 30 leaves 50, which is short of the 60 units needed on 1 June. The message is
			// trimmed.
			ficha.QuantidadeInicial = 80m;
			using (new PtBr())
				erro = Assert.Throws<Exception>(() => Pedido(repo).BaixaEstoques(new[] { ficha }));
			Assert.Equal("Quantidade insuficiente de ADUBO em SILO no dia 01/06/2024!", erro.Message.Trim());
		}

		/// <summary>
		/// A crop on the item means its CMV account (610) is debited. Without a crop, the
		/// parameterized account 600 is used.
		/// </summary>
		[Theory]
		[InlineData(null, 600)]
		[InlineData(5, 610)]
		public void C3_20_contabiliza_cmv_da_cultura_ou_conta_parametrizada(int? idCultura, int contaDeDebito)
		{
			var repo = RepoDeEstoque().Contabil();
			repo.Com(r => r.ItensDeEstoque).Setup(i => i.Consulta(8)).Returns(new ItemDeEstoqueBO { Id = 8, IdGrupo = 3, IdCultura = idCultura });
			// The credit goes to the stock group's account, 130. The agricultural year is looked
			// up by the issue date.
			repo.Com(r => r.GruposDeEstoque).Setup(g => g.ConsultaGrupo(3)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 130 });
			repo.Com(r => r.Culturas).Setup(c => c.Consulta(5)).Returns(new CulturaBO { IdContaCmv = 610 });
			repo.Com(r => r.ContasContabeis).Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_CMV")).Returns(new ContaContabilBO { Id = 600 });
			repo.Com(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(D(2024, 5, 10))).Returns(new AnoAgricolaBO { Id = 2 });
			var pedido = Pedido(repo);
			pedido.Id = 12;
			// Only the first item carries an exit value, so the entry has one credit and one debit
			// of 300, with the item's 30 units.
			pedido.Itens[0].ValorDaBaixaDeEstoque = 300m;

			var lancamento = pedido.ContabilizaBaixasDeEstoque();

			Assert.Equal("BAIXAS DE ESTOQUE CONFORME PEDIDO DE VENDA NÚMERO 12", lancamento.Historico);
			Assert.Equal(2, lancamento.IdAnoAgricola);
			Assert.Equal(300m, lancamento.Valor);
			var credito = Assert.Single(lancamento.Creditos);
			Assert.Equal(130, credito.IdContaContabil);
			var debito = Assert.Single(lancamento.Debitos);
			Assert.Equal(contaDeDebito, debito.IdContaContabil);
			Assert.Equal(4, debito.IdUnidadeDeNegocios);
			Assert.Equal(30m, debito.Quantidade);
		}
	}
}
