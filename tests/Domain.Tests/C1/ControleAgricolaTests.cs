/*
 * Tests for the crop-control domain objects, above all the insumo application sheet, each arranged
 * on a Moq repository. Helpers register a session user, an active year 24 and two lavouras. They
 * also build stock sheets whose opening quantity and value set the average cost, and sheets
 * holding given applications. The sheet tests follow the stock flow: applications are written off
 * at average cost, the write-off is moved or removed, and Contabiliza turns valued applications
 * into one entry per company. Other tests cover field copying, lookups refreshed on an id change,
 * and the factories.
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
using MobileDataTransfer.Events;
using Moq;
using Xunit;
using Aplicacao = Domain.ControleAgricola.FichaDeAplicacaoDeInsumosBO.Aplicacao;

namespace Domain.Tests.C1
{
	public class ControleAgricolaTests
	{
		/// <summary>
		/// One-byte array passed as TimeStamp and compared back by content.
		/// </summary>
		static readonly byte[] Ts = { 5 };

		[Fact]
		public void C1_08_Atualiza_copia_a_variedade()
		{
			var bo = new VariedadeBO();
			var nomes = Fakes.Notificacoes(bo);
			bo.Atualiza(new VariedadeDTO { Ativo = true, Ciclo = 120, Cor = "Verde", IdCultura = 3, Nome = "TMG", TimeStamp = Ts });
			Assert.Equal(new object[] { true, 120, "Verde", 3, "TMG", Ts }, new object[] { bo.Ativo, bo.Ciclo, bo.Cor, bo.IdCultura, bo.Nome, bo.TimeStamp });
			Assert.Contains("Cor", nomes);
		}

		[Fact]
		public void C1_09_Atualiza_a_cultura_e_consulta_as_contas_pelo_id()
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.ContasContabeis.ConsultaConta(11)).Returns(new ContaContabilBO { Id = 11, Nome = "CMV" });
			var bo = new CulturaBO { Repositorio = repo.Object };
			var nomes = Fakes.Notificacoes(bo);
			bo.Atualiza(new CulturaDTO { Ativo = true, Cobertura = 1, Comercial = 2, FatorDeConversaoBushelSaca = 2.2046m, IdContaCmv = 11, IdContaCulturasEmFormacao = 12, IdContaDeReceita = 13, IdUnidadeDeMedida = 4, Nome = "SOJA", PesoEspecifico = 60 });
			Assert.Equal(new object[] { true, 1, 2, 2.2046m, 12, 13, 4, "SOJA", 60 }, new object[] { bo.Ativo, bo.Cobertura, bo.Comercial, bo.FatorDeConversaoBushelSaca, bo.IdContaCulturasEmFormacao, bo.IdContaDeReceita, bo.IdUnidadeDeMedida, bo.Nome, bo.PesoEspecifico });
			// ContaCmv is looked up through the repository mock by IdContaCmv. Account id 12 has
			// no setup, so ContaCulturasEmFormacao must throw, and a null IdContaCmv must give a
			// null ContaCmv.
			Assert.Equal("CMV", bo.ContaCmv.Nome);
			Assert.Contains("ContaCmv", nomes);
			Assert.Equal("Conta contábil 12 não encontrada!", Assert.Throws<Exception>(() => bo.ContaCulturasEmFormacao).Message);
			bo.IdContaCmv = null;
			Assert.Null(bo.ContaCmv);
		}

		[Fact]
		public void C1_10_CriaOrdem_em_aberto_para_hoje_com_listas_vazias()
		{
			var os = new OrdemDeServicoFactory().CriaOrdem();
			// The order starts "Em Aberto" with its emission and both execution dates set to
			// today, and every list is empty rather than null.
			Assert.Equal(new object[] { DateTime.Today, DateTime.Today, DateTime.Today, "Em Aberto" }, new object[] { os.DataDeEmissao, os.DataExecucaoInicial, os.DataExecucaoFinal, os.Situacao });
			Assert.Empty(os.Lavouras); Assert.Empty(os.Insumos); Assert.Empty(os.Maquinas); Assert.Empty(os.Operadores);
		}

		[Fact]
		public void C1_11_CriaFicha_a_partir_da_aplicacao_incluida_ou_alterada()
		{
			// The lavoura supplies the year and farm, the event supplies the date and storage
			// place, and the first argument becomes the author. Both event types must be accepted.
			var lavoura = new LavouraBO { IdAnoAgricola = 24, IdFazenda = 3 };
			var incluida = new FichaDeAplicacaoDeInsumosFactory().CriaFicha("ana", lavoura, new AplicacaoDeInsumoIncluida { Data = new DateTime(2024, 2, 1), IdLocalDeArmazenagem = 8 });
			var alterada = new FichaDeAplicacaoDeInsumosFactory().CriaFicha("bia", lavoura, new AplicacaoDeInsumoAlterada { Data = new DateTime(2024, 2, 9), IdLocalDeArmazenagem = 9 });
			Assert.Equal(new object[] { DateTime.Today, new DateTime(2024, 2, 1), 24, 3, 8, "ana" }, new object[] { incluida.DataAtualizacao, incluida.DataDaAplicacao, incluida.IdAnoAgricola, incluida.IdFazenda, incluida.IdLocalDeArmazenagem, incluida.NomeDoAutor });
			Assert.Equal(new object[] { new DateTime(2024, 2, 9), 9, "bia" }, new object[] { alterada.DataDaAplicacao, alterada.IdLocalDeArmazenagem, alterada.NomeDoAutor });
		}

		[Fact]
		public void C1_12_Atualiza_reaproveita_aplicacoes_pelo_id_e_descarta_as_ausentes()
		{
			var ficha = new FichaDeAplicacaoDeInsumosBO { Id = 5 };
			var mantida = new Aplicacao { Id = 1 };
			ficha.AdicionaAplicacoes(new[] { mantida, new Aplicacao { Id = 2 } });
			// The DTO keeps application 1, adds one with id 0 and leaves out application 2.
			ficha.Atualiza(new FichaDeAplicacaoDeInsumosDTO { DataDaAplicacao = new DateTime(2024, 1, 3), IdAnoAgricola = 24, IdFazenda = 2, IdLocalDeArmazenagem = 7, NomeDoAutor = "ana", TimeStamp = Ts,
				Aplicacoes = new List<FichaDeAplicacaoDeInsumosDTO.Aplicacao> {
					new FichaDeAplicacaoDeInsumosDTO.Aplicacao { Id = 1, IdFicha = 5, Area = 10m, Dose = 2m, IdItemDeEstoque = 30, IdLavoura = 40, QuantidadeTotal = 20m },
					new FichaDeAplicacaoDeInsumosDTO.Aplicacao { Id = 0, IdFicha = 5, Area = 1m, Dose = 3m, IdItemDeEstoque = 31, IdLavoura = 41, QuantidadeTotal = 3m } } });

			Assert.Equal(new object[] { new DateTime(2024, 1, 3), 24, 2, 7, "ana" }, new object[] { ficha.DataDaAplicacao, ficha.IdAnoAgricola, ficha.IdFazenda, ficha.IdLocalDeArmazenagem, ficha.NomeDoAutor });
			Assert.Equal(2, ficha.Aplicacoes.Count);
			// Applications are matched by id. Application 1 keeps its instance with updated
			// values, application 2 is dropped, and the id-0 entry becomes a new object with a
			// fresh Uid.
			Assert.Same(mantida, ficha.Aplicacoes[0]);
			Assert.Equal(new object[] { 10m, 2m, 30, 40, 20m }, new object[] { mantida.Area, mantida.Dose, mantida.IdItemDeEstoque, mantida.IdLavoura, mantida.QuantidadeTotal });
			Assert.NotEqual(Guid.Empty, ficha.Aplicacoes[1].Uid);

			// Changing the sheet id pushes the new IdFicha down to every application the sheet
			// holds.
			ficha.Id = 6;
			Assert.All(ficha.Aplicacoes, a => Assert.Equal(6, a.IdFicha));
			ficha.RemoveAplicacao(ficha.Aplicacoes[1].Uid);
			Assert.Same(mantida, Assert.Single(ficha.Aplicacoes));
			// A removed application no longer follows id changes, so it keeps IdFicha 6 after the
			// sheet becomes 7.
			ficha.RemoveAplicacao(mantida);
			ficha.Id = 7;
			Assert.Equal(6, mantida.IdFicha);
		}

		/// <summary>
		/// Registers session user 77, year 24 formatted "2023/2024", and lavouras 40 and 41. The 60
		/// and 61 passed here come back as debit cost centres in the Contabiliza test.
		/// </summary>
		static Mock<IRepositorio> RepoFicha()
		{
			var repo = Fakes.Contabil();
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 77 });
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(24)).Returns(new AnoAgricolaBO { Id = 24, AnoFormatado = "2023/2024", Ativo = true });
			Fakes.Lavoura(repo, 40, 1, 60);
			Fakes.Lavoura(repo, 41, 1, 61);
			return repo;
		}

		/// <summary>
		/// Registers the item with unit 4 and group 12. It returns a stock sheet at storage place 7
		/// whose opening quantity and value fix the average cost that write-offs use.
		/// </summary>
		static FichaDeEstoqueBO Estoque(Mock<IRepositorio> repo, int idItem, decimal qtd, decimal valor)
		{
			repo.Setup(r => r.ItensDeEstoque.Consulta(idItem)).Returns(new ItemDeEstoqueBO { Id = idItem, IdUnidade = 4, IdGrupo = 12, Nome = "HERBICIDA" });
			return new FichaDeEstoqueBO { IdItemDeEstoque = idItem, IdLocalDeArmazenagem = 7, QuantidadeInicial = qtd, ValorInicial = valor, Itens = new List<FichaDeEstoqueBO.Item>(), Repositorio = repo.Object };
		}

		/// <summary>
		/// Sheet 5 of year 24, dated 1 Feb 2024. The date appears in the shortage message, and the
		/// id in the document number "Ficha 5".
		/// </summary>
		static FichaDeAplicacaoDeInsumosBO Ficha(Mock<IRepositorio> repo, params Aplicacao[] aplicacoes)
		{
			var ficha = new FichaDeAplicacaoDeInsumosBO { Id = 5, IdAnoAgricola = 24, DataDaAplicacao = new DateTime(2024, 2, 1), Repositorio = repo.Object };
			ficha.AdicionaAplicacoes(aplicacoes);
			return ficha;
		}

		[Fact]
		public void C1_12_ouvinte_le_o_item_e_a_lavoura_novos()
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.ItensDeEstoque.Consulta(It.IsAny<int>())).Returns((int id) => new ItemDeEstoqueBO { Id = id });
			repo.Setup(r => r.Lavouras.Consulta(It.IsAny<int>())).Returns((int id) => new LavouraBO { Id = id });
			var aplicacao = new Aplicacao { Repositorio = repo.Object, IdItemDeEstoque = 1, IdLavoura = 1 };
			Assert.Equal((1, 1), (aplicacao.ItemDeEstoque.Id, aplicacao.Lavoura.Id));
			var lidos = new List<string>();
			// The handlers read the lookups during the notification, so each must already reflect
			// the new id.
			aplicacao.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == "ItemDeEstoque") lidos.Add("item " + aplicacao.ItemDeEstoque.Id);
				if (e.PropertyName == "Lavoura") lidos.Add("lavoura " + aplicacao.Lavoura.Id);
			};
			aplicacao.IdItemDeEstoque = 2;
			aplicacao.IdLavoura = 2;
			Assert.Equal(new[] { "item 2", "lavoura 2" }, lidos);
		}

		[Fact]
		public void C1_13_BaixaEstoques_lanca_saidas_ao_custo_medio_e_valoriza_as_aplicacoes()
		{
			var repo = RepoFicha();
			var estoque = Estoque(repo, 30, 100m, 250m);
			var a1 = new Aplicacao { Id = 1, IdItemDeEstoque = 30, IdLavoura = 40, QuantidadeTotal = 10m };
			var a2 = new Aplicacao { Id = 2, IdItemDeEstoque = 30, IdLavoura = 41, QuantidadeTotal = 90m };

			// The average cost is 250 / 100 = 2.5, so 10 units cost 25 and 90 units cost 225.
			// Because the stock covers both, no events are expected.
			var eventos = Ficha(repo, a1, a2).BaixaEstoques(new[] { estoque });

			Assert.Empty(eventos);
			Assert.Equal(new[] { 25m, 225m }, new[] { a1.ValorTotal, a2.ValorTotal });
			// Application 1's exit leaves a balance of 100 − 10 = 90 units worth 250 − 25 = 225.
			var item = estoque.RecuperaItem("AplicacaoDeInsumos", 1);
			Assert.Equal(new object[] { "SAIDA", 77, 4, "Ficha 5", 90m, 225m, "APLICAÇÃO NA LAVOURA  SAFRA 2023/2024" },
				new object[] { item.Natureza, item.IdUsuario, item.IdUnidadeDeMedida, item.NumeroDocumento, item.QuantidadeSaldo, item.ValorSaldo, item.Historico });

			// Item 99 has no stock sheet among those passed, so the write-off must fail and name
			// the product.
			var semFicha = new Aplicacao { Id = 3, IdItemDeEstoque = 99, IdLavoura = 40 };
			Assert.Equal("Ficha de estoque do produto 99 não encontrada!", Assert.Throws<Exception>(() => Ficha(repo, semFicha).BaixaEstoques(new[] { estoque })).Message);
		}

		[Fact]
		public void C1_13_BaixaEstoque_sem_saldo_falha_com_o_erro_do_recalculo()
		{
			var repo = RepoFicha();
			var aplicacao = new Aplicacao { Id = 1, IdItemDeEstoque = 30, IdLavoura = 40, QuantidadeTotal = 4m };
			var estoque = Estoque(repo, 30, 10m, 20m);
			// 10 units worth 20 average 2 each, so 4 units cost 8.
			Ficha(repo, aplicacao).BaixaEstoque(estoque, aplicacao);
			Assert.Equal(8m, aplicacao.ValorTotal);

			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(7)).Returns(new LocalDeArmazenagemBO { Nome = "SEDE" });
			// Only 1 unit is in stock against 4 needed. The message names the item, the storage
			// place from ConsultaLocal(7) and the sheet date, and it is trimmed before comparing.
			var ex = Assert.Throws<Exception>(() => Ficha(repo, aplicacao).BaixaEstoque(Estoque(repo, 30, 1m, 2m), aplicacao));
			Assert.Equal("Quantidade insuficiente de HERBICIDA em SEDE no dia 01/02/2024!", ex.Message.Trim());
		}

		[Fact]
		public void C1_14_AlteraBaixaDeEstoque_move_o_item_para_a_nova_ficha_e_ExcluiBaixa_o_retira()
		{
			var repo = RepoFicha();
			var aplicacao = new Aplicacao { Id = 1, IdItemDeEstoque = 30, IdLavoura = 40, QuantidadeTotal = 4m };
			var ficha = Ficha(repo, aplicacao);
			var original = Estoque(repo, 30, 10m, 20m);
			var nova = Estoque(repo, 30, 10m, 50m);
			ficha.BaixaEstoque(original, aplicacao);

			// The quantity drops to 2 and the exit moves to a sheet averaging 50 / 10 = 5, giving
			// a value of 10. The original sheet must lose its item.
			aplicacao.QuantidadeTotal = 2m;
			ficha.AlteraBaixaDeEstoque(original, nova, aplicacao);
			Assert.Empty(original.Itens);
			Assert.Equal(10m, aplicacao.ValorTotal);
			Assert.Equal(2m, Assert.Single(nova.Itens).QuantidadeMovimento);

			ficha.ExcluiBaixaDeEstoque(nova, aplicacao);
			Assert.Empty(nova.Itens);
			// Once the item is removed, neither a second delete nor an alteration from that sheet
			// finds it, even with no target sheet.
			Assert.Equal("Item não encontrado na ficha de estoque.", Assert.Throws<Exception>(() => ficha.ExcluiBaixaDeEstoque(nova, aplicacao)).Message);
			Assert.Equal("Item não encontrado na ficha de estoque.", Assert.Throws<Exception>(() => ficha.AlteraBaixaDeEstoque(nova, null, aplicacao)).Message);
		}

		[Fact]
		public void C1_14_AlteraBaixaDeEstoque_para_outro_item_usa_a_unidade_dele()
		{
			var repo = RepoFicha();
			var aplicacao = new Aplicacao { Id = 1, IdItemDeEstoque = 30, IdLavoura = 40, QuantidadeTotal = 4m };
			var ficha = Ficha(repo, aplicacao);
			var original = Estoque(repo, 30, 10m, 20m);
			ficha.BaixaEstoque(original, aplicacao);
			var nova = Estoque(repo, 31, 10m, 50m);
			// This setup overrides the unit 4 that Estoque registered for item 31. Unit 5 on the
			// moved item therefore shows the unit comes from the newly consulted item.
			repo.Setup(r => r.ItensDeEstoque.Consulta(31)).Returns(new ItemDeEstoqueBO { Id = 31, IdUnidade = 5, IdGrupo = 12, Nome = "FUNGICIDA" });
			aplicacao.IdItemDeEstoque = 31;
			ficha.AlteraBaixaDeEstoque(original, nova, aplicacao);
			Assert.Equal(5, Assert.Single(nova.Itens).IdUnidadeDeMedida);
		}

		[Fact]
		public void C1_15_Contabiliza_um_lancamento_por_empresa_e_exclui_os_obsoletos()
		{
			var repo = RepoFicha();
			// The item is registered again without a unit. The group maps stock account 400 for
			// the credit and cost account 500 for the debits.
			repo.Setup(r => r.ItensDeEstoque.Consulta(30)).Returns(new ItemDeEstoqueBO { Id = 30, IdGrupo = 12, Nome = "HERBICIDA" });
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(12)).Returns(new GrupoDeEstoqueBO { Id = 12, IdContaContabil = 400, IdCustoDespesa = 500 });
			repo.Setup(r => r.ContasContabeis.ConsultaConta(500)).Returns(new ContaContabilBO { Id = 500, GrupoDeOrcamentoAgricola = "CUSTOS VARIAVEIS" });
			repo.Setup(r => r.CentrosDeCustos.Consulta(It.IsAny<int>())).Returns((int id) => new CentroDeCustoBO { Id = id, IdUnidade = 3 });
			var existente = new LancamentoContabilBO { Id = 90, IdEmpresa = 1 };
			var obsoleto = new LancamentoContabilBO { Id = 91, IdEmpresa = 2 };
			// Entries 90 and 91 already exist for this sheet, for companies 1 and 2.
			repo.Setup(r => r.LancamentosContabeis.Lista("FichaDeAplicacaoDeInsumos", 5)).Returns(new List<LancamentoContabilBO> { existente, obsoleto });
			// Values 10 and 15 add up to 25. The third application is worth 0 and must produce no
			// debit.
			var ficha = Ficha(repo,
				new Aplicacao { Id = 1, IdItemDeEstoque = 30, IdLavoura = 40, QuantidadeTotal = 4m, ValorTotal = 10m },
				new Aplicacao { Id = 2, IdItemDeEstoque = 30, IdLavoura = 41, QuantidadeTotal = 6m, ValorTotal = 15m },
				new Aplicacao { Id = 3, IdItemDeEstoque = 30, IdLavoura = 41, ValorTotal = 0m });

			var lancamento = Assert.Single(ficha.Contabiliza());

			// Company 1 reuses the existing entry 90, while company 2's entry must be passed to
			// Exclui.
			Assert.Equal(new object[] { 90, 1, 25m, "Ficha 5", 24 }, new object[] { lancamento.Id, lancamento.IdEmpresa, lancamento.Valor, lancamento.NumeroDocumento, lancamento.IdAnoAgricola });
			var credito = Assert.Single(lancamento.Creditos);
			Assert.Equal(new object[] { 400, 25m }, new object[] { credito.IdContaContabil, credito.ValorCredito });
			Assert.Equal(new[] { (60, 10m), (61, 15m) }, lancamento.Debitos.Select(d => (d.IdCentroDeCustos.Value, d.ValorDebito.Value)));
			repo.Verify(r => r.LancamentosContabeis.Exclui(It.Is<IEnumerable<LancamentoContabilBO>>(l => l.Single() == obsoleto)));

			// Without IdCustoDespesa the group has no cost account, so Contabiliza must fail and
			// name the item.
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(12)).Returns(new GrupoDeEstoqueBO { Id = 12, IdContaContabil = 400 });
			repo.Setup(r => r.ItensDeEstoque.Consulta(30)).Returns(new ItemDeEstoqueBO { Id = 30, IdGrupo = 12, Nome = "HERBICIDA" });
			ficha = Ficha(repo, new Aplicacao { Id = 1, IdItemDeEstoque = 30, IdLavoura = 40, ValorTotal = 10m });
			Assert.Equal("Conta de custos de HERBICIDA não parametrizada!", Assert.Throws<Exception>(() => ficha.Contabiliza()).Message);
		}
	}
}
