/*
 * Exercises FabricacaoBO, a production run that consumes raw materials from stock and enters a
 * finished product. Repo wires the lookups the run reads: items with stock groups, units, session
 * user, storage location, lot, agricultural year and stock balances. Through ComItens, each group
 * Id doubles as its account Id. Fabricacao builds a run of 100 units of item 1 from two materials.
 * The movements from CriaMovimentosDeEstoque feed Contabiliza, so the two are called in that
 * order.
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

namespace Domain.Tests.C5
{
	public class FabricacaoBOTests
	{
		static Mock<IRepositorio> Repo()
		{
			// Product 1 sits in group 500, and materials 10 and 11 sit in groups 400 and 401;
			// these group Ids become the asserted accounts.
			var repo = Fakes.Repo().ComContabilidade().ComItens(new ItemDeEstoqueBO { Id = 1, Nome = "Farelo", IdGrupo = 500, IdUnidade = 3 },
				new ItemDeEstoqueBO { Id = 10, IdGrupo = 400, IdUnidade = 3 }, new ItemDeEstoqueBO { Id = 11, IdGrupo = 401, IdUnidade = 3 });
			// This setup comes after ComItens so that, for unit 3, the later setup with the KG
			// abbreviation takes precedence over the generic one.
			repo.Sub(r => r.UnidadesDeMedida).Setup(u => u.ConsultaUnidade(3)).Returns(new UnidadeDeMedidaBO { Abreviatura = "KG", Multiplo = 1 });
			repo.Sub(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 5 });
			repo.Sub(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(7)).Returns(new LocalDeArmazenagemBO { Id = 7, Nome = "Armazém", IdEmpresa = 2 });
			repo.Sub(r => r.LotesDeEstoque).Setup(l => l.ConsultaLote(3)).Returns(new LoteDeEstoqueBO { Id = 3 });
			repo.Sub(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(Fakes.D(2024, 6, 1))).Returns(new AnoAgricolaBO { Id = 24 });
			// These balances give the unit costs: item 10 at 1.5, and item 11 in lot 3 at 2.5.
			repo.Sub(r => r.SaldosDeEstoque).Setup(s => s.ListaSaldos(It.IsAny<List<LocalItemLoteDTO>>(), Fakes.D(2024, 6, 1))).Returns(new List<SaldoDeEstoqueBO> {
				new SaldoDeEstoqueBO { IdLocal = 7, IdItem = 10, Quantidade = 60m, Valor = 90m, CustoMedio = 1.5m },
				new SaldoDeEstoqueBO { IdLocal = 7, IdItem = 11, IdLote = 3, Quantidade = 200m, Valor = 500m, CustoMedio = 2.5m } });
			return repo;
		}

		static FabricacaoBO Fabricacao(Mock<IRepositorio> repo)
		{
			var fabricacao = new FabricacaoBO { Id = 8, Data = Fakes.D(2024, 6, 1), IdProduto = 1, IdLocalDeArmazenagemDoProduto = 7, QuantidadeDeProduto = 100m, Repositorio = repo.Object };
			fabricacao.AdicionaMateriasPrimas(new[] { new FabricacaoBO.MateriaPrimaBO { IdItemDeEstoque = 10, IdLocalDeArmazenagem = 7, Quantidade = 60m },
				new FabricacaoBO.MateriaPrimaBO { IdItemDeEstoque = 11, IdLocalDeArmazenagem = 7, IdLote = 3, Quantidade = 50m } });
			return fabricacao;
		}

		[Fact]
		public void C5_49_Atualiza_recria_as_materias_primas()
		{
			var fabricacao = Fabricacao(Repo());

			fabricacao.Atualiza(new FabricacaoDTO { Data = Fakes.D(2024, 6, 2), NumeroProducao = "P-9", TimeStamp = new byte[] { 1 },
				Produto = new FabricacaoDTO.ProdutoDTO { ItemDeEstoque = new ItemDeEstoqueDTO { Id = 1 }, LocalDeArmazenagem = new LocalDeArmazenagemDTO { Id = 7 }, Lote = new LoteDeEstoqueDTO { Id = 4 }, Quantidade = 80m },
				MateriasPrimas = new List<FabricacaoDTO.MateriaPrima> { new FabricacaoDTO.MateriaPrima { ItemDeEstoque = new ItemDeEstoqueDTO { Id = 12 }, LocalDeArmazenagem = new LocalDeArmazenagemDTO { Id = 6 }, Quantidade = 80m } } });

			Assert.Equal(("P-9", 4, 80m, 1), (fabricacao.NumeroProducao, fabricacao.IdLoteDeProduto.Value, fabricacao.QuantidadeDeProduto, fabricacao.IdProduto));
			var materia = Assert.Single(fabricacao.MateriasPrimas);
			// The two earlier materials are replaced by the single DTO entry, which receives the
			// run's Id 8 and no lot.
			Assert.Equal((12, 6, (int?)null, 80m, 8), (materia.IdItemDeEstoque, materia.IdLocalDeArmazenagem, materia.IdLote, materia.Quantidade, materia.IdFabricacao));
		}

		[Fact]
		public void C5_50_CriaMovimentosDeEstoque_baixa_materias_primas_e_entra_o_produto_ao_custo_somado()
		{
			List<MovimentoDeEstoqueBO> movimentos = null;
			// The history text formats the quantity with the current culture, so pt-BR is forced
			// to get 100,00.
			Fakes.PtBr(() => movimentos = Fabricacao(Repo()).CriaMovimentosDeEstoque());

			Assert.Equal(new[] { "SAIDA", "SAIDA", "ENTRADA" }, movimentos.Select(m => m.Natureza));
			Assert.Equal(new[] { 10, 11, 1 }, movimentos.Select(m => m.IdItem));
			Assert.Equal(new int?[] { null, 3, null }, movimentos.Select(m => m.IdLote));
			// Values trace as 60 × 1.5 = 90 and 50 × 2.5 = 125. The product enters at their sum,
			// 215, so its average cost is 215 / 100 = 2.15.
			Assert.Equal(new[] { 90m, 125m, 215m }, movimentos.Select(m => m.Valor));
			Assert.Equal((100m, 2.15m, 5), (movimentos[2].Quantidade, movimentos[2].CustoMedio, movimentos[2].IdUsuario));
			Assert.Equal("FABRICAÇÃO DE 100,00 KG DE Farelo, DESTINO Armazém", movimentos[2].Historico);
		}

		[Fact]
		public void C5_51_Contabiliza_credita_materias_primas_e_debita_o_produto()
		{
			var repo = Repo();
			var fabricacao = Fabricacao(repo);

			var lancamento = fabricacao.Contabiliza(fabricacao.CriaMovimentosDeEstoque());

			// Company 2 comes from storage location 7, and year 24 comes from the year lookup by
			// the run's date.
			Assert.Equal((2, 24, 215m, "Fabricação 8"), (lancamento.IdEmpresa, lancamento.IdAnoAgricola, lancamento.Valor.Value, lancamento.NumeroDocumento));
			// Each material is credited to its group's account at its movement value, and the
			// product is debited at the total.
			Assert.Equal(new[] { (400, 90m), (401, 125m) }, lancamento.Creditos.Select(c => (c.IdContaContabil, c.ValorCredito.Value)));
			Assert.Equal((500, 215m), (lancamento.Debitos.Single().IdContaContabil, lancamento.Debitos.Single().ValorDebito.Value));
		}
	}
}
