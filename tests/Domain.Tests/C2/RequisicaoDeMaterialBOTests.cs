/*
 * Checks material requisitions. The DTO fills the header, items and service orders, and stock
 * exits and returns are generated from withdrawal and return DTOs. Exits are priced by the stored
 * balance and returns by what was withdrawn. Both are then posted to the accounting through cost
 * centres or through the crops of the linked service order. Each test builds its requisition
 * through one helper that first programs the shared repository mock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.Estoques;
using Domain.interfaces;
using Domain.PlanejamentoAgricola;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class RequisicaoDeMaterialBOTests
	{
		/// <summary>
		/// One mock per test instance; the helper and the individual tests keep adding setups to
		/// it, so setups made before a call are the ones that call sees.
		/// </summary>
		readonly Mock<IRepositorio> repo = Repo().Contabil();

		/// <summary>
		/// Builds requisition 12 with session user 9, storage location 3 of company 1, and one item
		/// for stock item 5 (lot 8, quantity 10) and service order 77. Stock groups resolve to
		/// inventory account 100 and expense 600. A cost centre's business unit is its id divided
		/// by ten, so centre 40 belongs to unit 4.
		/// </summary>
		RequisicaoDeMaterialBO Requisicao(int? idCentro = null)
		{
			repo.M(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 9 });
			repo.M(r => r.ItensDeEstoque).Setup(i => i.Consulta(It.IsAny<int>())).Returns((int id) => new ItemDeEstoqueBO { Id = id, Nome = "Item" + id, IdUnidade = 2, Repositorio = repo.Object });
			repo.M(r => r.GruposDeEstoque).Setup(g => g.ConsultaGrupo(It.IsAny<int>())).Returns(new GrupoDeEstoqueBO { IdContaContabil = 100, IdCustoDespesa = 600 });
			repo.M(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(3)).Returns(new LocalDeArmazenagemBO { Id = 3, IdEmpresa = 1 });
			repo.M(r => r.CentrosDeCustos).Setup(c => c.Consulta(It.IsAny<int>())).Returns((int id) => new CentroDeCustoBO { Id = id, IdUnidade = id / 10 });
			var requisicao = new RequisicaoDeMaterialBO { Repositorio = repo.Object, Id = 12 };
			requisicao.Atualiza(new RequisicaoDeMaterialDTO
			{
				IdLocalDeArmazenagem = 3, IdCentroDeCusto = idCentro, IdAnoAgricola = 2024, DataDeEmissao = D(2024, 5, 1), Situacao = "Aberta",
				Itens = new List<RequisicaoDeMaterialDTO.Item> { new RequisicaoDeMaterialDTO.Item { Id = 4, IdItemDeEstoque = 5, Quantidade = 10, Lote = new LoteDeEstoqueDTO { Id = 8 } } },
				Ordens = new List<RequisicaoDeMaterialDTO.Ordem> { new RequisicaoDeMaterialDTO.Ordem { Id = 6, IdOrdemDeServico = 77 } }
			});
			return requisicao;
		}

		/// <summary>
		/// Builds either a withdrawal or a return for requisition 12. It holds the tested movement
		/// plus a zero-quantity line for item 9. Every test expects a single result, so the zero
		/// line must produce nothing.
		/// </summary>
		static T Mov<T>(decimal quantidade, int idItem = 5) where T : RetiradaDeMaterialDTO, new() => new T
		{
			IdRequisicaoDeMaterial = 12, Data = D(2024, 5, 2),
			Movimentos = new List<RetiradaDeMaterialDTO.Movimento> { new RetiradaDeMaterialDTO.Movimento { IdItem = idItem, NomeDoItem = "Ureia", NomeDaUnidade = "KG", IdContaDebito = 600, Quantidade = quantidade }, new RetiradaDeMaterialDTO.Movimento { IdItem = 9, Quantidade = 0 } }
		};

		static MovimentoDeEstoqueBO Movimento(string natureza, decimal quantidade, decimal valor) =>
			new MovimentoDeEstoqueBO { IdItem = 5, Natureza = natureza, Quantidade = quantidade, Valor = valor };

		[Fact]
		public void C2_04_atualiza_cabecalho_itens_e_ordens_e_liga_os_filhos_ao_id()
		{
			var requisicao = Requisicao(40);
			var item = Assert.Single(requisicao.Itens);
			Assert.Equal((5, 8, 10m, 12), (item.IdItemDeEstoque, item.IdLote.Value, item.Quantidade, item.IdRequisicaoDeMaterial));
			Assert.Equal(77, Assert.Single(requisicao.Ordens).IdOrdemDeServico);
			Assert.Equal((3, 40, "Aberta"), (requisicao.IdLocalDeArmazenagem, requisicao.IdCentroDeCusto.Value, requisicao.Situacao));

			requisicao.Id = 13;
			Assert.Equal(13, item.IdRequisicaoDeMaterial);
			Assert.Equal(13, requisicao.Ordens[0].IdRequisicaoDeMaterial);
			requisicao.RemoveItem(item);
			requisicao.RemoveOrdens();
			requisicao.Id = 14;
			Assert.Equal(13, item.IdRequisicaoDeMaterial);
			Assert.Empty(requisicao.Itens);
			Assert.Empty(requisicao.Ordens);
		}

		/// <summary>
		/// Withdrawing 4 of the 9 in stock costs 4 × 30.8654 = 123.4616, rounded to 123.46.
		/// Withdrawing all 9 takes the full balance of 300 instead of 9 × 30.8654 = 277.79, so no
		/// residue is left.
		/// </summary>
		[Theory]
		[InlineData(4, 123.46)]
		[InlineData(9, 300)]
		public void C2_05_baixa_pelo_custo_medio_ou_todo_o_saldo_quando_retira_tudo(decimal quantidade, decimal valor)
		{
			var requisicao = Requisicao();
			// The balance lookup is matched only for location 3 and today's date.
			repo.M(r => r.SaldosDeEstoque).Setup(s => s.ListaSaldos(3, It.IsAny<IEnumerable<int>>(), DateTime.Today))
				.Returns(new List<SaldoDeEstoqueBO> { new SaldoDeEstoqueBO { IdItem = 5, Quantidade = 9, Valor = 300, CustoMedio = 30.8654m } });

			var baixa = Assert.Single(requisicao.GeraBaixasDeEstoque(Mov<RetiradaDeMaterialDTO>(quantidade)));

			Assert.Equal(("SAIDA", "RequisicaoDeMateriais", 12, quantidade, valor, 9), (baixa.Natureza, baixa.Origem, baixa.IdOrigem, baixa.Quantidade, baixa.Valor, baixa.IdUsuario));
			Assert.Equal("RETIRADA CFME REQUISIÇÃO NR. 12", baixa.Historico);
		}

		[Fact]
		public void C2_06_devolucao_entra_pelo_custo_do_que_foi_retirado_e_nao_excede_a_retirada()
		{
			var requisicao = Requisicao();
			var movimentos = new List<MovimentoDeEstoqueBO> { Movimento("SAIDA", 6, 90), Movimento("ENTRADA", 3, 40) };
			repo.M(r => r.MovimentosDeEstoque).Setup(m => m.ListaMovimentos("RequisicaoDeMateriais", 12)).Returns(movimentos);

			// Withdrawn 6 for 90 minus returned 3 for 40 leaves 3 units worth 50, so the unit cost
			// is 50 / 3 = 16.6667. Returning 2 gives 33.33.
			var entrada = Assert.Single(requisicao.GeraEntradasEmEstoque(Mov<DevolucaoDeMaterialDTO>(2)));
			Assert.Equal(("ENTRADA", 2m, 33.33m, 16.6667m), (entrada.Natureza, entrada.Quantidade, entrada.Valor, entrada.CustoMedio));

			// Only 3 units remain out, so returning 4 is refused.
			Assert.Equal("Devolução do material Item5 excede a quantidade retirada", Assert.Throws<Exception>(() => requisicao.GeraEntradasEmEstoque(Mov<DevolucaoDeMaterialDTO>(4))).Message);
			movimentos.Add(Movimento("ENTRADA", 3, 50));
			// A further return of 3 brings the net outstanding quantity to zero, so even 1 unit
			// now exceeds it.
			Assert.Equal("Devolução do material Item5 excede a quantidade retirada", Assert.Throws<Exception>(() => requisicao.GeraEntradasEmEstoque(Mov<DevolucaoDeMaterialDTO>(1))).Message);
			// No movement exists for item 7, so the error uses the item name fetched from stock
			// items.
			Assert.Equal("Material Item7 sem movimento!", Assert.Throws<Exception>(() => requisicao.GeraEntradasEmEstoque(Mov<DevolucaoDeMaterialDTO>(1, 7))).Message);
		}

		[Fact]
		public void C2_07_contabiliza_a_retirada_no_centro_de_custo_e_a_devolucao_rateada_pelas_lavouras()
		{
			var baixa = Movimento("SAIDA", 10, 250);
			baixa.Id = 31;
			// The withdrawal debits expense 600 on cost centre 40 and credits inventory 100 for
			// the movement's 250. The entry takes the baixa's Id as its origin and company 1 from
			// the location, and the document number is requisition 12 padded to "012".
			var lancamento = Assert.Single(Requisicao(40).ContabilizaBaixasDeEstoque(Mov<RetiradaDeMaterialDTO>(10), new[] { baixa }));
			Assert.Equal("D600/40=250 C100/=250", lancamento.Partidas());
			Assert.Equal((31, "MovimentoDeEstoque", 1, "012"), (lancamento.IdOrigem, lancamento.Origem, lancamento.IdEmpresa, lancamento.NumeroDocumento));

			var ordem = new OrdemDeServicoBO();
			foreach (var id in new[] { 1, 2, 3 }) ordem.Lavouras.Add(new OrdemDeServicoBO.LavouraAlvoBO { IdLavoura = id });
			repo.M(r => r.OrdensDeServicos).Setup(o => o.ConsultaOrdem(77)).Returns(ordem);
			// Three crops of area 1 each share the return equally: 10 splits into 3.33, 3.33 and
			// 3.34, with the rounding remainder on the last crop.
			repo.M(r => r.Lavouras).Setup(l => l.ListaLavouras(It.IsAny<List<int>>())).Returns(new[] { 51, 52, 53 }.Select(c => new LavouraBO { Area = 1, IdCentroDeCusto = c }).ToList());
			var devolucao = Movimento("ENTRADA", 3, 10);
			// This requisition has no cost centre, so the return is credited through the crops of
			// service order 77 rather than a single centre.
			lancamento = Assert.Single(Requisicao().ContabilizaEntradasEmEstoque(Mov<DevolucaoDeMaterialDTO>(3), new[] { devolucao }));
			Assert.Equal("C600/51=3.33 C600/52=3.33 C600/53=3.34 D100/=10", lancamento.Partidas());

			// The movement is for item 6 but the only exit is for item 5, so no match is found and
			// the error names the movement's item, "Ureia".
			Assert.Equal("Movimento de estoque de Ureia não encontrado!", Assert.Throws<Exception>(() => Requisicao(40).ContabilizaBaixasDeEstoque(Mov<RetiradaDeMaterialDTO>(1, 6), new[] { baixa })).Message);
		}
	}
}
