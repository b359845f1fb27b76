/*
 * Tests QuebraTecnicaBO in three steps. Atualiza copies a LancamentoDeQuebrasTecnicasDTO.Item,
 * plus a date and an item id, onto the entity. BaixaEstoque builds an outgoing
 * MovimentoDeEstoqueBO valued from the stock balance. Contabiliza turns a movement into a
 * lancamento. The shared Repo mock supplies the session user, the item, the storage location and
 * the balance that the later steps read.
 */
using System;
using Domain.Administracao;
using Domain.Estoques;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class QuebraTecnicaBOTests
	{
		static Mock<IRepositorio> Repo()
		{
			var repo = new Mock<IRepositorio>();
			repo.Com(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 77 });
			repo.Com(r => r.ItensDeEstoque).Setup(i => i.Consulta(8)).Returns(new ItemDeEstoqueBO { Id = 8, Nome = "SOJA", IdUnidade = 6, IdGrupo = 3 });
			repo.Com(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(2)).Returns(new LocalDeArmazenagemBO { Nome = "SILO", IdEmpresa = 1 });
			// The balance is 1000 units worth 1234.56 for item 8 at location 2, with a null lote,
			// on the quebra date. It is returned only for these exact arguments.
			repo.Com(r => r.SaldosDeEstoque).Setup(s => s.ConsultaSaldo(2, 8, null, D(2024, 5, 15))).Returns(new SaldoDeEstoqueBO { Quantidade = 1000m, Valor = 1234.56m, CustoMedio = 1.2345m });
			return repo;
		}

		/// <summary>
		/// Every quebra has Id 5, location 2, 0.3 percent, the date 2024-05-15 and item 8. Only the
		/// quantity varies.
		/// </summary>
		static QuebraTecnicaBO Quebra(Mock<IRepositorio> repo, decimal quantidade)
		{
			var quebra = new QuebraTecnicaBO { Repositorio = repo.Object, Id = 5 };
			quebra.Atualiza(new DataTransfer.DTO.LancamentoDeQuebrasTecnicasDTO.Item { IdLocalDeArmazenagem = 2, PercentagemQuebra = 0.3m, QuantidadeQuebra = quantidade }, D(2024, 5, 15), 8);
			return quebra;
		}

		[Fact]
		public void C3_36_registra_quebra_tecnica()
		{
			var quebra = Quebra(new Mock<IRepositorio>(), 3m);
			Assert.Equal(D(2024, 5, 15), quebra.Data);
			Assert.Equal(8, quebra.IdItemDeEstoque);
			Assert.Equal(2, quebra.IdLocalDeArmazenagem);
			Assert.Null(quebra.IdLote);
			Assert.Equal(0.3m, quebra.Percentagem);
			Assert.Equal(3m, quebra.Quantidade);
		}

		/// <summary>
		/// 100 units are valued at the average cost: 100 × 1.2345 = 123.45. Taking all 1000 uses
		/// the balance's Valor of 1234.56 rather than 1000 × 1.2345 = 1234.5, so the balance is
		/// zeroed exactly.
		/// </summary>
		[Theory]
		[InlineData(100, 123.45)]
		[InlineData(1000, 1234.56)]
		public void C3_37_baixa_ao_custo_medio_ou_zera_o_saldo(int quantidade, double valor)
		{
			var movimento = Quebra(Repo(), quantidade).BaixaEstoque();

			Assert.Equal("QUEBRA TÉCNICA DE SOJA, SILO", movimento.Historico);
			Assert.Equal("SAIDA", movimento.Natureza);
			Assert.Equal("Quebra técnica", movimento.Origem);
			Assert.Equal(5, movimento.IdOrigem);
			Assert.Equal(77, movimento.IdUsuario);
			Assert.Equal(6, movimento.IdUnidadeDeMedida);
			Assert.Equal(quantidade, movimento.Quantidade);
			Assert.Equal((decimal)valor, movimento.Valor);
		}

		[Fact]
		public void C3_37_estoque_insuficiente()
		{
			// 1001 exceeds the balance of 1000, so BaixaEstoque throws a message naming the
			// storage location.
			Assert.Equal("Estoque insuficiente em SILO!", Assert.Throws<Exception>(() => Quebra(Repo(), 1001m).BaixaEstoque()).Message);
		}

		[Fact]
		public void C3_38_contabiliza_quebra_tecnica()
		{
			var repo = Repo().Contabil();
			repo.Com(r => r.ContasContabeis).Setup(c => c.ConsultaConta(520)).Returns(new Domain.ContabilidadeGerencial.ContaContabilBO { Id = 520, GrupoDoDRE = "DESPESAS" });
			// Group 3 is the item's IdGrupo, and its IdContaContabil of 130 becomes the single
			// credit.
			repo.Com(r => r.GruposDeEstoque).Setup(g => g.ConsultaGrupo(3)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 130 });
			var quebra = Quebra(repo, 100m);
			var movimento = new Domain.Estoques.MovimentoDeEstoqueBO { Historico = "QUEBRA", Valor = 123.45m };

			// The arguments 520, 11 and 4 reappear as the debit's account, cost centre and
			// business unit. IdEmpresa 1 comes from the storage location, and the history and
			// value are taken from the movement.
			var lancamento = quebra.Contabiliza(2, 520, 11, 4, movimento);

			Assert.Equal("QUEBRA", lancamento.Historico);
			Assert.Equal(1, lancamento.IdEmpresa);
			Assert.Equal(123.45m, lancamento.Valor);
			var debito = Assert.Single(lancamento.Debitos);
			Assert.Equal((520, 11, 4), (debito.IdContaContabil, debito.IdCentroDeCustos.Value, debito.IdUnidadeDeNegocios.Value));
			Assert.Equal(130, Assert.Single(lancamento.Creditos).IdContaContabil);
		}
	}
}
