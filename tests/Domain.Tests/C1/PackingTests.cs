/*
 * Tests the packing BOs. Atualiza copies DTO fields and raises PropertyChanged. A raw-material
 * entry builds its stock movement and the accounting entry for that movement. Entrada wires a
 * repository in which production order 6 leads to product 30, packing house 2, storage location
 * 15, lavoura 40 and session user 77.
 */
using System;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Packing;
using Domain.PlanejamentoAgricola;
using DataTransfer.DTO;
using Moq;
using Xunit;

namespace Domain.Tests.C1
{
	public class PackingTests
	{
		/// <summary>
		/// The same timestamp bytes are copied into each BO under test.
		/// </summary>
		static readonly byte[] Ts = { 1, 2 };

		[Fact]
		public void C1_01_Atualiza_copia_os_descartes_e_notifica()
		{
			var bo = new DescarteDeMateriaPrimaPackingBO();
			// The listener is attached before Atualiza, so notifications raised while copying are
			// recorded.
			var nomes = Fakes.Notificacoes(bo);
			bo.Atualiza(new DescarteDeMateriaPrimaPackingDTO { Id = 4, IdOrdemDeProducao = 7, DescartePreLimpeza = 1.5m, DescarteDeColheita = 2m, DescarteDeEmbalamento = 3m, TimeStamp = Ts });
			Assert.Equal(new object[] { 4, 7, 1.5m, 2m, 3m, Ts }, new object[] { bo.Id, bo.IdOrdemDeProducao, bo.DescartePreLimpeza, bo.DescarteDeColheita, bo.DescarteDeEmbalamento, bo.TimeStamp });
			Assert.Contains("DescarteDeEmbalamento", nomes);
		}

		[Fact]
		public void C1_02_Atualiza_copia_a_embaladeira()
		{
			var bo = new EmbaladeiraBO();
			var nomes = Fakes.Notificacoes(bo);
			bo.Atualiza(new EmbaladeiraDTO { IsAtivo = true, IdPackingHouse = 3, IdFuncionario = 8, Nome = "E1", TimeStamp = Ts });
			Assert.Equal(new object[] { true, 3, 8, "E1", Ts }, new object[] { bo.IsAtivo, bo.IdPackingHouse, bo.IdFuncionario, bo.Nome, bo.TimeStamp });
			Assert.Contains("Nome", nomes);
		}

		[Fact]
		public void C1_03_Atualiza_copia_o_packing_house()
		{
			var bo = new PackingHouseBO();
			var nomes = Fakes.Notificacoes(bo);
			bo.Atualiza(new PackingHouseDTO { Nome = "PH", IdEmpresa = 2, IdUnidadeDeNegocio = 5, Ativa = true, InscricaoEstadual = "123", IdInscricaoEstadual = 9, IdLocalDeArmazenagem = 11, Sigla = "P1", TimeStamp = Ts });
			Assert.Equal(new object[] { "PH", 2, 5, true, "123", 9, 11, "P1", Ts },
				new object[] { bo.Nome, bo.IdEmpresa, bo.IdUnidadeDeNegocio, bo.Ativa, bo.InscricaoEstadual, bo.IdInscricaoEstadual, bo.IdLocalDeArmazenagem, bo.Sigla, bo.TimeStamp });
			Assert.Contains("Sigla", nomes);
		}

		[Fact]
		public void C1_04_Atualiza_copia_a_expedicao()
		{
			var bo = new ExpedicaoPackingBO();
			var nomes = Fakes.Notificacoes(bo);
			bo.Atualiza(new ExpedicaoPackingDTO { Id = 1, IdOrdemDeProducao = 2, DataDeEmissao = new DateTime(2024, 3, 1), IdPackingHouseDeOrigem = 3, IdArmazemDeDestino = 4, IdMotorista = 5, PlacaDoVeiculo = "ABC1D23", TimeStamp = Ts });
			Assert.Equal(new object[] { 1, 2, new DateTime(2024, 3, 1), 3, 4, 5, "ABC1D23", Ts },
				new object[] { bo.Id, bo.IdOrdemDeProducao, bo.DataDeEmissao, bo.IdPackingHouseDeOrigem, bo.IdArmazemDeDestino, bo.IdMotorista, bo.PlacaDoVeiculo, bo.TimeStamp });
			Assert.Contains("PlacaDoVeiculo", nomes);
		}

		[Fact]
		public void C1_05_Atualiza_copia_a_entrada_de_materia_prima()
		{
			var bo = new EntradaDeMateriaPrimaPackingBO();
			var nomes = Fakes.Notificacoes(bo);
			bo.Atualiza(new EntradaDeMateriaPrimaPackingDTO { IdOrdemDeProducao = 6, NumeroDeContentores = 10, PesoMedioPorContentor = 25.5m, PesoLiquidoTotal = 255, DataDeLancamento = new DateTime(2024, 4, 2), TimeStamp = Ts });
			Assert.Equal(new object[] { 6, 10, 25.5m, 255, new DateTime(2024, 4, 2), Ts },
				new object[] { bo.IdOrdemDeProducao, bo.NumeroDeContentores, bo.PesoMedioPorContentor, bo.PesoLiquidoTotal, bo.DataDeLancamento, bo.TimeStamp });
			Assert.Contains("DataDeLancamento", nomes);
		}

		static EntradaDeMateriaPrimaPackingBO Entrada(Mock<IRepositorio> repo, decimal custo, int? idLavoura)
		{
			// A null IdLavouraDeOrigem removes the lavoura segment from the movement history text.
			repo.Setup(r => r.OrdemDeProducaoPacking.ConsultaOrdem(6)).Returns(new OrdemDeProducaoPackingBO { Id = 6, IdProduto = 30, IdPackingHouse = 2, IdLavouraDeOrigem = idLavoura });
			repo.Setup(r => r.ItensDeEstoque.Consulta(30)).Returns(new ItemDeEstoqueBO { Id = 30, Nome = "MANGA", CustoUnitarioEstimado = custo, IdUnidade = 4, IdGrupo = 12 });
			repo.Setup(r => r.PackingHouse.ConsultaPackingHouse(2)).Returns(new PackingHouseBO { Id = 2, IdLocalDeArmazenagem = 15 });
			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(15)).Returns(new LocalDeArmazenagemBO { Id = 15, Nome = "CAMARA 1" });
			Fakes.Lavoura(repo, 40);
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 77 });
			// The entry time of 15:00 is dropped: the movement's DataReferencia is expected as the
			// date alone.
			var bo = new EntradaDeMateriaPrimaPackingBO { Id = 9, IdOrdemDeProducao = 6, PesoLiquidoTotal = 1500, DataDeLancamento = new DateTime(2024, 4, 2, 15, 0, 0) };
			bo.Repositorio = repo.Object;
			return bo;
		}

		[Fact]
		public void C1_06_GeraMovimentoDeEstoque_entrada_pelo_peso_liquido_ao_custo_estimado()
		{
			// The pt-BR culture makes 1500 format as "1.500" in Historico; disposing restores the
			// previous culture.
			using (Fakes.PtBr())
			{
				var mov = Entrada(Repos.Novo(), 1.2345m, 40).GeraMovimentoDeEstoque();
				// Valor = 1500 × 1.2345 = 1851.75, and CustoMedio is the item's estimated unit
				// cost.
				Assert.Equal(new object[] { "ENTRADA", 30, 15, 77, 1500m, 1851.75m, 1.2345m, "Ordem de Produção 6", new DateTime(2024, 4, 2), 9 },
					new object[] { mov.Natureza, mov.IdItem, mov.IdLocal, mov.IdUsuario, mov.Quantidade, mov.Valor, mov.CustoMedio, mov.NumeroDocumento, mov.DataReferencia, mov.IdOrigem });
				Assert.Equal("RECEPÇÃO DE 1.500 Kg DE MANGA DE  EM CAMARA 1", mov.Historico);
				// Without a lavoura of origin, the history goes straight from the item name to the
				// storage location.
				Assert.Equal("RECEPÇÃO DE 1.500 Kg DE MANGA EM CAMARA 1", Entrada(Repos.Novo(), 1m, null).GeraMovimentoDeEstoque().Historico);
			}
		}

		[Fact]
		public void C1_06_sem_custo_estimado_nao_gera_movimento()
		{
			// An estimated cost of zero makes GeraMovimentoDeEstoque throw instead of returning a
			// movement.
			var ex = Assert.Throws<Exception>(() => Entrada(Repos.Novo(), 0m, 40).GeraMovimentoDeEstoque());
			Assert.Equal("Valor unitário para o item de estoque não pode ser 0!", ex.Message);
		}

		[Fact]
		public void C1_07_Contabiliza_credita_culturas_em_formacao_e_debita_o_grupo_de_estoque()
		{
			var repo = Fakes.Contabil();
			// Culture 50, set on the lavoura by Fakes.Lavoura, supplies credit account 300; stock
			// group 12 supplies debit account 400.
			repo.Setup(r => r.Culturas.Consulta(50)).Returns(new CulturaBO { Id = 50, IdContaCulturasEmFormacao = 300 });
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(12)).Returns(new GrupoDeEstoqueBO { Id = 12, IdContaContabil = 400 });
			// Any date gives ano agrícola 24. The more specific setup for 2025-04-02 added later
			// takes precedence, so moving DataDeLancamento changes the year to 25.
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.IsAny<DateTime>())).Returns(new AnoAgricolaBO { Id = 24, Ativo = true });
			var bo = Entrada(repo, 2m, 40);
			var mov = new MovimentoDeEstoqueBO { Valor = 3000m, Historico = "H", NumeroDocumento = "Ordem de Produção 6" };

			var lanc = bo.ContabilizaEntradaEmEstoque(mov);

			Assert.Equal(new object[] { 24, 1, 9, 3000m, "Entrada de matéria prima packing", new DateTime(2024, 4, 2) }, new object[] { lanc.IdAnoAgricola, lanc.IdEmpresa, lanc.IdOrigem, lanc.Valor, lanc.Origem, lanc.DataReferencia });
			Assert.Equal(300, Assert.Single(lanc.Creditos).IdContaContabil);
			Assert.Equal(400, Assert.Single(lanc.Debitos).IdContaContabil);
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(new DateTime(2025, 4, 2))).Returns(new AnoAgricolaBO { Id = 25, Ativo = true });
			bo.DataDeLancamento = new DateTime(2025, 4, 2);
			Assert.Equal(25, bo.ContabilizaEntradaEmEstoque(mov).IdAnoAgricola);

			// Once the culture has no IdContaCulturasEmFormacao, the accounting entry throws.
			repo.Setup(r => r.Culturas.Consulta(50)).Returns(new CulturaBO { Id = 50 });
			Assert.Equal("Conta contábil de culturas em formação não parametrizada!", Assert.Throws<Exception>(() => Entrada(repo, 2m, 40).ContabilizaEntradaEmEstoque(mov)).Message);
		}
	}
}
