/*
 * Tests the storage-cost BO for one fortnight of one item at one storage place. It turns the
 * technical loss into a stock exit and moves the reception retention from one place to another as
 * an exit and an entry. It also posts that transfer. Custo makes the session user 7 and gives item
 * 20 unit 3 and group 2, values the produced movements and entries must carry.
 */
using System;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Estoques;
using Domain.Graos;
using Moq;
using Xunit;

namespace Domain.Tests.C0
{
	public class CustoDeArmazenagemBOTests
	{
		/// <summary>
		/// Builds cost 15 for the second fortnight of March 2024 at place 1, with a technical loss
		/// of 100 and a reception retention of 40, attached to the given repository.
		/// </summary>
		static CustoDeArmazenagemBO Custo(Mock<Domain.interfaces.IRepositorio> repo)
		{
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 7 });
			repo.Setup(r => r.ItensDeEstoque.Consulta(20)).Returns(new ItemDeEstoqueBO { Id = 20, IdUnidade = 3, IdGrupo = 2 });
			return new CustoDeArmazenagemBO { Id = 15, IdLocalDeArmazenagem = 1, IdItemDeEstoque = 20, Ano = 2024, Mes = 3, NumeroDaQuinzena = 2, QuebraTecnica = 100, RetencaoRecepcao = 40 }.Com(repo);
		}

		[Fact]
		public void C0_18_gera_saida_de_quebra_tecnica_da_quinzena()
		{
			var bo = Custo(Fakes.Repo());
			var m = bo.GeraQuebraTecnica(new SaldoDeEstoqueDTO { Quantidade = 1000m, Valor = 1234m, CustoMedio = 1.2345m });
			// The exit is dated on the last day of that fortnight, and its value is the 100 lost
			// at the average cost: 100 × 1.2345 = 123.45.
			Assert.Equal(new object[] { "SAIDA", "QUEBRA TÉCNICA 2ª QUINZENA DE MARÇO/2024", new DateTime(2024, 3, 31), 100m, 123.45m, 1, 20, 15, 7, 3, "Custo quebra técnica" },
				new object[] { m.Natureza, m.Historico, m.DataReferencia, m.Quantidade, m.Valor, m.IdLocal, m.IdItem, m.IdOrigem, m.IdUsuario, m.IdUnidadeDeMedida, m.Origem });
			// When the loss takes all 100 in stock, the value is the whole 1234 balance rather
			// than 100 × 1.
			Assert.Equal(1234m, bo.GeraQuebraTecnica(new SaldoDeEstoqueDTO { Quantidade = 100m, Valor = 1234m, CustoMedio = 1m }).Valor);
		}

		[Fact]
		public void C0_18_zera_quebra_tecnica_so_se_nao_lancada()
		{
			var bo = new CustoDeArmazenagemBO { QuebraTecnica = 100 };
			bo.ZeraQuebraTecnica();
			Assert.Equal(0, bo.QuebraTecnica);
			// Once the loss has a stock movement, zeroing it is refused.
			bo.IdMovimentoQuebraTecnica = 3;
			Assert.Equal("Operação não permitida para quinzenas com quebra técnica já lançada na ficha de estoque!", Assert.Throws<Exception>(() => bo.ZeraQuebraTecnica()).Message);
		}

		/// <summary>
		/// Transfer in year 4 from place 1 to place 2, crediting account 500 for business unit 6.
		/// </summary>
		static TransferenciaDeRetencaoDTO Transferencia() => new TransferenciaDeRetencaoDTO { IdAnoAgricola = 4, LocalDeOrigem = new LocalDeArmazenagemDTO { Id = 1 }, LocalDeDestino = new LocalDeArmazenagemDTO { Id = 2 },
			ContaCredito = new ContaContabilDTO { Id = 500 }, UnidadeDeNegocio = new UnidadeDeNegocioDTO { Id = 6 } };

		[Fact]
		public void C0_19_retencao_gera_saida_na_origem_e_entrada_no_destino()
		{
			var movimentos = Custo(Fakes.Repo()).GeraTransferenciaDeRetencao(new SaldoDeEstoqueBO { Quantidade = 1000m, Valor = 1500m, CustoMedio = 1.5m }, Transferencia());
			// Both legs carry the 40 retained, valued at 40 × 1.5 = 60, exit at origin 1 and entry
			// at destination 2.
			Assert.Equal(new[] { "SAIDA:1:40:60:Retenção recepção saída", "ENTRADA:2:40:60:Retenção recepção entrada" },
				movimentos.ConvertAll(m => $"{m.Natureza}:{m.IdLocal}:{m.Quantidade:0}:{m.Valor:0}:{m.Origem}"));
			Assert.Equal("RETENÇÃO P/PGTO DE CUSTOS DE RECEPÇÃO 2ª QUINZENA DE MARÇO/2024", movimentos[1].Historico);
		}

		[Fact]
		public void C0_20_contabiliza_retencao_debitando_o_grupo_de_estoque()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(2)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 130 });
			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(2)).Returns(new LocalDeArmazenagemBO { IdEmpresa = 9 });
			var bo = Custo(repo);
			var movimento = new MovimentoDeEstoqueBO { IdLocal = 2, Valor = 60m, Historico = "H", DataReferencia = new DateTime(2024, 3, 31) }.Com(repo);

			var l = bo.ContabilizaTransferenciaDeRetencao(movimento, Transferencia());

			Assert.Equal(new object[] { 9, 4, 15, (decimal?)60m, "H" }, new object[] { l.IdEmpresa, l.IdAnoAgricola, l.IdOrigem, l.Valor, l.Historico });
			// The debit goes to account 130 of the item's stock group 2, and the company 9 comes
			// from destination place 2; the credit uses the transfer's account 500 and unit 6, and
			// the value, history and origin 15 come from the movement and the cost.
			Assert.Equal(new object[] { 130, (decimal?)60m, 500, (decimal?)60m, (int?)6 }, new object[] { l.Debitos[0].IdContaContabil, l.Debitos[0].ValorDebito, l.Creditos[0].IdContaContabil, l.Creditos[0].ValorCredito, l.Creditos[0].IdUnidadeDeNegocios });
		}
	}
}
