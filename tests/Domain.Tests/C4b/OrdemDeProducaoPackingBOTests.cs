/*
 * Checks the packing production order. It is updated from a DTO, and for one pallet it builds
 * stock movements: packaging goes out, raw material goes out and finished product comes in.
 * Cenario provides the shared setup: packing house 1 stores at location 9, every stock item id n
 * gets the name ITEMn and unit n+100, and technical sheet 3 yields product 20.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Packing;
using Moq;
using Xunit;

namespace Domain.Tests.C4b
{
	public class OrdemDeProducaoPackingBOTests
	{
		[Fact]
		public void C4_85_atualiza_ordem_de_producao_com_notas_de_saida()
		{
			var ordem = new OrdemDeProducaoPackingBO();

			// The DTO leaves IdFichaTecnica2 unset, so it stays null. The output notes turn into a
			// list of ids in the same order.
			ordem.Atualiza(new OrdemDeProducaoPackingDTO
			{
				Id = 4, IdPackingHouse = 1, IdCliente = 2, IdProduto = 40, IdLavouraDeOrigem = 5, IdFichaTecnica1 = 6, IdFichaTecnica3 = 7, IdImportador = 8, NomeImportador = "IMP", DataDeLancamento = new DateTime(2024, 7, 1),
				NotasFiscaisDeSaida = new List<OrdemDeProducaoPackingDTO.NotaFiscalDeSaida> { new OrdemDeProducaoPackingDTO.NotaFiscalDeSaida { IdNotaFiscalDeSaida = 91 }, new OrdemDeProducaoPackingDTO.NotaFiscalDeSaida { IdNotaFiscalDeSaida = 92 } }
			});

			Assert.Equal((4, (int?)1, (int?)2, (int?)40, (int?)5, (int?)6, (int?)null, (int?)7), (ordem.Id, ordem.IdPackingHouse, ordem.IdCliente, ordem.IdProduto, ordem.IdLavouraDeOrigem, ordem.IdFichaTecnica1, ordem.IdFichaTecnica2, ordem.IdFichaTecnica3));
			Assert.Equal(((int?)8, "IMP", new DateTime(2024, 7, 1)), (ordem.IdImportador, ordem.NomeImportador, ordem.DataDeLancamento));
			Assert.Equal(new[] { 91, 92 }, ordem.IdsNotasFiscaisDeSaida);
			Assert.False(ordem.EmbalamentoProprio);
		}

		/// <summary>
		/// Per box, sheet 3 uses 1.5 of item 30 and 2 of item 31. The pallet has 10 boxes and a
		/// volume of 200.
		/// </summary>
		static (OrdemDeProducaoPackingBO, PalletDaProducaoPackingBO, Mock<IRepositorio>) Cenario()
		{
			var repo = new Mock<IRepositorio>().ComUsuario(4);
			repo.Em(r => r.PackingHouse).Setup(p => p.ConsultaPackingHouse(1)).Returns(new PackingHouseBO { IdLocalDeArmazenagem = 9 });
			repo.Em(r => r.ItensDeEstoque).Setup(i => i.Consulta(It.IsAny<int>())).Returns((int id) => new ItemDeEstoqueBO { Id = id, Nome = "ITEM" + id, IdUnidade = id + 100 });
			var ficha = new FichaTecnicaPackingBO { IdProduto = 20, Repositorio = repo.Object };
			ficha.AdicionaItem(new FichaTecnicaPackingBO.ItemBO { IdItemDeEstoque = 30, Quantidade = 1.5m });
			ficha.AdicionaItem(new FichaTecnicaPackingBO.ItemBO { IdItemDeEstoque = 31, Quantidade = 2m });
			repo.Em(r => r.FichasTecnicasPacking).Setup(f => f.ConsultaFicha(3)).Returns(ficha);
			var ordem = new OrdemDeProducaoPackingBO { Repositorio = repo.Object, IdPackingHouse = 1, IdProduto = 40, DataDeLancamento = new DateTime(2024, 7, 2) };
			var pallet = new PalletDaProducaoPackingBO { Id = 5, Repositorio = repo.Object, Caixas = 10, Volume = 200m, NumeroDoPallet = 12, IdFichaTecnica = 3 };
			return (ordem, pallet, repo);
		}

		[Fact]
		public void C4_86_baixa_embalagens_pelo_custo_medio_ou_pelo_saldo_todo()
		{
			var (ordem, pallet, repo) = Cenario();
			var saldos = repo.Em(r => r.SaldosDeEstoque);
			saldos.Setup(s => s.ListaSaldosAtuaisDoLocal(9, It.IsAny<IEnumerable<int>>())).Returns(new List<SaldoDeEstoqueDTO>
			{
				new SaldoDeEstoqueDTO { IdItem = 30, Quantidade = 15m, Valor = 45.01m, CustoMedio = 3m },
				new SaldoDeEstoqueDTO { IdItem = 31, Quantidade = 100m, Valor = 250m, CustoMedio = 2.5m },
			});

			// Item 30 needs 1.5×10=15, which is its whole balance, so the whole value of 45.01 is
			// taken and its cost is 45.01/15≈3.0007. Item 31 needs 2×10=20 of its 100 on hand,
			// valued at the average cost: 20×2.5=50. Unit 130 is item 30 plus 100.
			var movimentos = ordem.BaixaEstoqueDeEmbalagens(pallet);

			Assert.Equal(new[] { (30, 15m, 45.01m, 3.0007m), (31, 20m, 50m, 2.5m) }, movimentos.Select(m => (m.IdItem, m.Quantidade, m.Valor, m.CustoMedio)));
			var primeiro = movimentos[0];
			Assert.Equal(("SAIDA", 9, 5, 130, 4, "Pallet 12", "Pallet de produção packing"), (primeiro.Natureza, primeiro.IdLocal, primeiro.IdOrigem, primeiro.IdUnidadeDeMedida, primeiro.IdUsuario, primeiro.NumeroDocumento, primeiro.Origem));
			// The history text is in uppercase and names the box count, the sheet's product item
			// 20 and the pallet number.
			Assert.Equal("EMBALAMENTO DE 10 CAIXAS DE ITEM20 - PALLET 12", primeiro.Historico);

			// With only an empty balance for item 30 listed, baixa fails, and the message names
			// item 31 with its name and id.
			saldos.Setup(s => s.ListaSaldosAtuaisDoLocal(9, It.IsAny<IEnumerable<int>>())).Returns(new List<SaldoDeEstoqueDTO> { new SaldoDeEstoqueDTO { IdItem = 30 } });
			Assert.Equal("Não há estoque suficiente de ITEM31 31!", Assert.Throws<Exception>(() => ordem.BaixaEstoqueDeEmbalagens(pallet)).Message);
		}

		/// <summary>
		/// The pallet's volume of 200 comes out of product 40's balance. With 1000 on hand worth
		/// 500, it is valued at the average cost: 200×0.5=100. With exactly 200 on hand, the whole
		/// 90.5 is taken, giving 90.5/200=0.4525. With no balance, both value and cost are 0.
		/// </summary>
		[Theory]
		[InlineData(1000, 500.0, 100, 0.5)] // average cost
		[InlineData(200, 90.5, 90.5, 0.4525)] // whole balance
		[InlineData(null, null, 0, 0)]      // no balance
		public void C4_86_baixa_materia_prima_e_gera_produto_acabado(int? saldoQuantidade, double? saldoValor, double valor, double custo)
		{
			var (ordem, pallet, repo) = Cenario();
			repo.Em(r => r.SaldosDeEstoque).Setup(s => s.ConsultaSaldoAtual(9, 40, null)).Returns(saldoQuantidade == null ? null : new SaldoDeEstoqueBO { Quantidade = saldoQuantidade.Value, Valor = (decimal)saldoValor });

			var materiaPrima = ordem.BaixaEstoqueDeMateriaPrima(pallet);

			Assert.Equal((40, "SAIDA", 200m, (decimal)valor, (decimal)custo, 140), (materiaPrima.IdItem, materiaPrima.Natureza, materiaPrima.Quantidade, materiaPrima.Valor, materiaPrima.CustoMedio, materiaPrima.IdUnidadeDeMedida));
			// Changing the product changes the item that goes out and its unit, which is
			// 41+100=141.
			ordem.IdProduto = 41;
			Assert.Equal((41, 141), (ordem.BaixaEstoqueDeMateriaPrima(pallet).IdItem, ordem.BaixaEstoqueDeMateriaPrima(pallet).IdUnidadeDeMedida));
			ordem.IdProduto = 40;

			// The finished product is the sheet's item 20 with the pallet volume as its quantity.
			// A value of 150 gives a cost of 150/200=0.75, and the unit is 20+100=120.
			var acabado = ordem.GeraEstoqueDeProdutoAcabado(pallet, 150m);
			Assert.Equal((20, "ENTRADA", 200m, 150m, 0.75m, 120), (acabado.IdItem, acabado.Natureza, acabado.Quantidade, acabado.Valor, acabado.CustoMedio, acabado.IdUnidadeDeMedida));
		}

		[Fact]
		public void C4_87_contabiliza_saidas_de_embalagens_devolve_cabecalho_sem_partidas()
		{
			// Works without a repository and returns only the header: the origin and the order id,
			// with no postings.
			var lancamento = new OrdemDeProducaoPackingBO { Id = 6 }.ContabilizaSaidasDeEmbalagens();

			Assert.Equal((6, "Baixa de Estoque NF Saída"), (lancamento.IdOrigem, lancamento.Origem));
			Assert.Empty(lancamento.Partidas);
		}
	}
}
