/*
 * Tests OrdemDeCarregamentoDeRacaoBO, which moves feed from the factory storage location to a farm
 * and books it: item refresh from a DTO, shipment and delivery registration with their undo rules,
 * stock movement pairs, the transfer and revenue entries, and redoing accounting from stored
 * movements. Repo stubs the parameters (factory location 7, company 2, unit 3), session user 5,
 * farm 4 at location 9, the agricultural year, three parametrized accounts and the stock balances
 * at location 7. Ordem holds item 1 twice (600 + 400) and item 2 once (500).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Racoes;
using Moq;
using Xunit;

namespace Domain.Tests.C5
{
	public class OrdemDeCarregamentoDeRacaoBOTests
	{
		/// <summary>
		/// The balance and agricultural year stubs are keyed on this date, so orders must use it to
		/// hit them.
		/// </summary>
		static readonly DateTime Entrega = Fakes.D(2024, 3, 8);

		static Mock<IRepositorio> Repo()
		{
			// Group ids 500 and 501 reappear as the credited accounts of the transfer entry.
			var repo = Fakes.Repo().ComContabilidade().ComItens(new ItemDeEstoqueBO { Id = 1, Nome = "Ração A", IdGrupo = 500, IdUnidade = 3 },
				new ItemDeEstoqueBO { Id = 2, Nome = "Ração B", IdGrupo = 501, IdUnidade = 3 });
			var parametros = repo.Sub(r => r.ParametrosDeSistema);
			parametros.Setup(p => p.ValorDeParametroAsInt("RACOES_ID_LOCAL_DE_ARMAZENAGEM")).Returns(7);
			parametros.Setup(p => p.ValorDeParametroAsInt("RACOES_ID_EMPRESA")).Returns(2);
			parametros.Setup(p => p.ValorDeParametroAsInt("RACOES_ID_UNIDADE_DE_NEGOCIO_FABRICA")).Returns(3);
			repo.Sub(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 5 });
			repo.Sub(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(7)).Returns(new LocalDeArmazenagemBO { Id = 7 });
			// Farm 4 stores at location 9, the ENTRADA side of each transfer pair.
			repo.Sub(r => r.Granjas).Setup(g => g.ConsultaGranja(4)).Returns(new GranjaBO { Nome = "Granja Sul", IdLocalDeArmazenagem = 9 });
			repo.Sub(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(Entrega)).Returns(new AnoAgricolaBO { Id = 24 });
			var contas = repo.Sub(r => r.ContasContabeis);
			contas.Setup(c => c.ConsultaContaParametrizada("RACOES_CONTA_ESTOQUE_GRANJA")).Returns(new ContaContabilBO { Id = 900 });
			contas.Setup(c => c.ConsultaContaParametrizada("RACOES_CONTA_CMV_FABRICA")).Returns(new ContaContabilBO { Id = 800 });
			contas.Setup(c => c.ConsultaContaParametrizada("RACOES_CONTA_RECEITA_FABRICA")).Returns(new ContaContabilBO { Id = 801 });
			repo.Sub(r => r.UnidadesDeNegocio).Setup(u => u.ConsultaUnidade(3)).Returns(new UnidadeDeNegocioBO { Id = 3 });
			var saldos = repo.Sub(r => r.SaldosDeEstoque);
			// At the delivery date item 1 holds 1000 units worth 1490 (1.49 each) while its
			// current average cost is 1.5; item 2's current average cost is 2.123.
			saldos.Setup(s => s.ConsultaSaldoAtual(7, 1, null)).Returns(new SaldoDeEstoqueBO { CustoMedio = 1.5m });
			saldos.Setup(s => s.ConsultaSaldo(7, 1, null, Entrega)).Returns(new SaldoDeEstoqueBO { Quantidade = 1000m, Valor = 1490m });
			saldos.Setup(s => s.ConsultaSaldoAtual(7, 2, null)).Returns(new SaldoDeEstoqueBO { CustoMedio = 2.123m });
			saldos.Setup(s => s.ConsultaSaldo(7, 2, null, Entrega)).Returns(new SaldoDeEstoqueBO { Quantidade = 800m, Valor = 1700m });
			return repo;
		}

		static OrdemDeCarregamentoDeRacaoBO Ordem(Mock<IRepositorio> repo)
		{
			var ordem = new OrdemDeCarregamentoDeRacaoBO { Id = 31, IdGranja = 4, DataDeEmbarque = Entrega, DataDeEntrega = Entrega, Repositorio = repo.Object };
			// Item 1 is split over two lines so the transfer has to merge them into one 1000 pair.
			ordem.AdicionaItens(new[] { new OrdemDeCarregamentoDeRacaoBO.Item { IdItemDeEstoque = 1, Quantidade = 600m },
				new OrdemDeCarregamentoDeRacaoBO.Item { IdItemDeEstoque = 2, Quantidade = 500m }, new OrdemDeCarregamentoDeRacaoBO.Item { IdItemDeEstoque = 1, Quantidade = 400m } });
			return ordem;
		}

		[Fact]
		public void C5_32_Atualiza_recria_itens_reaproveitando_pelo_Id()
		{
			var ordem = new OrdemDeCarregamentoDeRacaoBO { Id = 31 };
			var existente = new OrdemDeCarregamentoDeRacaoBO.Item { Id = 1, Quantidade = 300m };
			ordem.AdicionaItem(existente);

			// Item Id 1 is reused and keeps its 300 although the DTO sends 999, while its box and
			// seal fields are updated; Id 0 creates a new item with every DTO field.
			ordem.Atualiza(new OrdemDeCarregamentoDeRacaoDTO { IdGranja = 4, NomeDoMotorista = "Ivo", PlacaDoVeiculo = "XYZ9A99", Itens = new List<OrdemDeCarregamentoDeRacaoDTO.Item> {
				new OrdemDeCarregamentoDeRacaoDTO.Item { Id = 1, Quantidade = 999m, NumeroDaCaixa = 2, NumeroDoLacre = "L1" },
				new OrdemDeCarregamentoDeRacaoDTO.Item { Id = 0, IdBatelada = 8, IdItemDePedido = 9, Quantidade = 200m, NumeroDaCaixa = 3 } } });

			Assert.Equal(4, ordem.IdGranja);
			Assert.Equal("Ivo", ordem.NomeDoMotorista);
			Assert.Same(existente, ordem.Itens[0]);
			Assert.Equal(300m, existente.Quantidade);
			Assert.Equal("L1", existente.NumeroDoLacre);
			Assert.Equal(8, ordem.Itens[1].IdBatelada);
			Assert.Equal(200m, ordem.Itens[1].Quantidade);
			// Reused and new items both take the order's Id 31.
			Assert.All(ordem.Itens, i => Assert.Equal(31, i.IdOrdem));
		}

		[Fact]
		public void C5_33_registra_e_desfaz_o_embarque()
		{
			var ordem = new OrdemDeCarregamentoDeRacaoBO { Repositorio = Repo().Object };
			// Undoing a shipment that was never registered fails.
			Assert.Equal("Embarque ainda não registrado!", Assert.Throws<Exception>(() => ordem.DesfazEmbarque()).Message);

			ordem.RegistraEmbarque(new EmbarqueDeRacaoDTO { DataDeEmbarque = Entrega, IdPesagem = 12, NomeDoMotorista = "Ivo", PlacaDoVeiculo = "XYZ9A99" });

			Assert.Equal(Entrega, ordem.DataDeEmbarque);
			Assert.Equal(12, ordem.IdPesagem);
			// The shipment user is session user 5 from the Usuarios stub.
			Assert.Equal(5, ordem.IdUsuarioDeEmbarque);
			Assert.Equal("Embarque já registrado!", Assert.Throws<Exception>(() => ordem.RegistraEmbarque(new EmbarqueDeRacaoDTO())).Message);
			ordem.DataDeEntrega = Entrega;
			// A delivery date blocks the undo; once cleared, the undo nulls the shipment date,
			// user and weighing.
			Assert.Equal("Para desfazer o embarque, é necessário primeiro desfazer a entrega!", Assert.Throws<Exception>(() => ordem.DesfazEmbarque()).Message);
			ordem.DataDeEntrega = null;
			ordem.DesfazEmbarque();
			Assert.Null(ordem.DataDeEmbarque);
			Assert.Null(ordem.IdUsuarioDeEmbarque);
			Assert.Null(ordem.IdPesagem);
		}

		[Fact]
		public void C5_34_registra_e_desfaz_a_entrega()
		{
			var ordem = new OrdemDeCarregamentoDeRacaoBO { Repositorio = Repo().Object };
			// Delivery needs a prior shipment and a date not earlier than it; the same day passes.
			Assert.Equal("Embarque ainda não registrado!", Assert.Throws<Exception>(() => ordem.RegistraEntrega(new EntregaDeRacaoDTO { DataDeEntrega = Entrega })).Message);
			ordem.DataDeEmbarque = Entrega;
			Assert.Equal("Data de entrega inferior à data de embarque!", Assert.Throws<Exception>(() => ordem.RegistraEntrega(new EntregaDeRacaoDTO { DataDeEntrega = Entrega.AddDays(-1) })).Message);

			ordem.RegistraEntrega(new EntregaDeRacaoDTO { DataDeEntrega = Entrega });

			Assert.Equal(Entrega, ordem.DataDeEntrega);
			Assert.Equal(5, ordem.IdUsuarioDeEntrega);
			// A second delivery fails, and after one undo a second undo fails too.
			Assert.Equal("A entrega já foi registrada!", Assert.Throws<Exception>(() => ordem.RegistraEntrega(new EntregaDeRacaoDTO { DataDeEntrega = Entrega })).Message);
			ordem.DesfazEntrega();
			Assert.Null(ordem.DataDeEntrega);
			Assert.Equal("Entrega ainda não registrada!", Assert.Throws<Exception>(() => ordem.DesfazEntrega()).Message);
		}

		[Fact]
		public void C5_35_TransfereEstoque_da_fabrica_para_a_granja()
		{
			var repo = Repo();
			var movimentos = Ordem(repo).TransfereEstoque();

			// Per distinct item a SAIDA at factory location 7 comes first and then an ENTRADA at
			// farm location 9, with item 1's lines summed to 1000.
			Assert.Equal(new[] { "SAIDA", "ENTRADA", "SAIDA", "ENTRADA" }, movimentos.Select(m => m.Natureza));
			Assert.Equal(new[] { 7, 9, 7, 9 }, movimentos.Select(m => m.IdLocal));
			Assert.Equal(new[] { 1, 1, 2, 2 }, movimentos.Select(m => m.IdItem));
			Assert.Equal(new[] { 1000m, 1000m, 500m, 500m }, movimentos.Select(m => m.Quantidade));
			// Item 1 takes exactly the 1000 units of its dated balance and is valued at that
			// balance's 1490, not 1000 × 1.5; item 2, 500 of 800, is valued 500 × 2.123 = 1061.50.
			Assert.Equal(new[] { 1490m, 1490m, 1061.50m, 1061.50m }, movimentos.Select(m => m.Valor));
			Assert.Equal(2.123m, movimentos[3].CustoMedio);
			Assert.Equal("Ordem 31", movimentos[0].NumeroDocumento);
			// Balance validation runs once per SAIDA, two times here.
			Mock.Get(repo.Object.SaldosDeEstoque).Verify(s => s.Valida(It.IsAny<MovimentoDeEstoqueBO>()), Times.Exactly(2));

			// A location parameter of 0 counts as not configured.
			repo.Sub(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsInt("RACOES_ID_LOCAL_DE_ARMAZENAGEM")).Returns(0);
			Assert.Equal("Local de armazenagem de rações e matérias primas não parametrizado!", Assert.Throws<Exception>(() => Ordem(repo).TransfereEstoque()).Message);
		}

		/// <summary>
		/// The item 1 ENTRADA holds 1000 at cost 1, unlike its SAIDA of 1490 at 1.49; C5_38 expects
		/// it rewritten to match.
		/// </summary>
		static List<MovimentoDeEstoqueBO> Movimentos(Mock<IRepositorio> repo) => new List<MovimentoDeEstoqueBO> {
			new MovimentoDeEstoqueBO { Id = 1, Natureza = "SAIDA", IdItem = 1, Quantidade = 1000m, Valor = 1490m, CustoMedio = 1.49m, Repositorio = repo.Object },
			new MovimentoDeEstoqueBO { Id = 2, Natureza = "ENTRADA", IdItem = 1, Quantidade = 1000m, Valor = 1000m, CustoMedio = 1m, Repositorio = repo.Object },
			new MovimentoDeEstoqueBO { Id = 3, Natureza = "SAIDA", IdItem = 2, Quantidade = 500m, Valor = 1061.50m, CustoMedio = 2.123m, Repositorio = repo.Object },
			new MovimentoDeEstoqueBO { Id = 4, Natureza = "ENTRADA", IdItem = 2, Quantidade = 500m, Valor = 1061.50m, CustoMedio = 2.123m, Repositorio = repo.Object } };

		[Fact]
		public void C5_36_ContabilizaTransferenciaDeEstoque_credita_os_grupos_e_debita_a_conta_das_granjas()
		{
			var repo = Repo();
			var movimentos = Movimentos(repo);
			// With the ENTRADA aligned, each side totals 1490 + 1061.50 = 2551.50.
			movimentos[1].Valor = 1490m;
			var lancamento = Ordem(repo).ContabilizaTransferenciaDeEstoque(movimentos);

			Assert.Equal(2551.50m, lancamento.Valor);
			Assert.Equal(24, lancamento.IdAnoAgricola);
			// Credits go per item group, while every debit goes to the farm stock account 900.
			Assert.Equal(new[] { 500, 501 }, lancamento.Creditos.Select(c => c.IdContaContabil));
			Assert.Equal(new[] { 900, 900 }, lancamento.Debitos.Select(d => d.IdContaContabil));
			Assert.Equal(2551.50m, lancamento.TotalDebitos);
			Assert.Contains("a Granja Sul cfme", lancamento.Historico);

			// A company parameter of 0 is rejected with its own message.
			repo.Sub(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsInt("RACOES_ID_EMPRESA")).Returns(0);
			Assert.Equal("Empresa responsável pela fábrica de rações não parametrizada!", Assert.Throws<Exception>(() => Ordem(repo).ContabilizaTransferenciaDeEstoque(Movimentos(repo))).Message);
		}

		[Fact]
		public void C5_37_ContabilizaReceita_debita_cmv_e_credita_receita_da_fabrica()
		{
			var repo = Repo();
			var lancamento = Ordem(repo).ContabilizaReceita(Movimentos(repo));

			var debito = Assert.Single(lancamento.Debitos);
			var credito = Assert.Single(lancamento.Creditos);
			// The debit goes to CMV 800 with the summed quantity 1000 + 500 = 1500 and the credit
			// to revenue 801, both for 2551.50 at factory unit 3.
			Assert.Equal((800, 2551.50m, 1500m, 3), (debito.IdContaContabil, debito.ValorDebito.Value, debito.Quantidade, debito.IdUnidadeDeNegocios.Value));
			Assert.Equal((801, 2551.50m, 3), (credito.IdContaContabil, credito.ValorCredito.Value, credito.IdUnidadeDeNegocios.Value));

			// A missing factory unit aborts the revenue entry.
			repo.Sub(r => r.UnidadesDeNegocio).Setup(u => u.ConsultaUnidade(3)).Returns((UnidadeDeNegocioBO)null);
			Assert.Equal("Unidade de negócios da fábrica de rações não encontrada!", Assert.Throws<Exception>(() => Ordem(repo).ContabilizaReceita(Movimentos(repo))).Message);
		}

		[Fact]
		public void C5_38_RefazLancamentoContabil_exclui_o_anterior_e_recalcula_as_entradas()
		{
			var repo = Repo();
			var contabeis = repo.Sub(r => r.LancamentosContabeis);
			// This stored entry for the order's origin and Id 31 is the one Exclui must remove.
			contabeis.Setup(l => l.Consulta("OrdemDeCarregamentoDeRacao", 31)).Returns(new LancamentoContabilBO { IdAnoAgricola = 24 });
			var movimentos = Movimentos(repo);
			repo.Sub(r => r.MovimentosDeEstoque).Setup(m => m.ListaMovimentos("OrdemDeCarregamentoDeRacao", 31)).Returns(movimentos);
			var lancamentos = new List<LancamentoContabilBO>();

			// RefazLancamentoContabil appends its new entries to the list passed in.
			Ordem(repo).RefazLancamentoContabil(lancamentos);

			contabeis.Verify(l => l.Exclui("OrdemDeCarregamentoDeRacao", 31));
			repo.Verify(r => r.SubmitChanges());
			// The item 1 ENTRADA is rewritten to its SAIDA's 1490 and 1.49 before both entries are
			// rebuilt, so each comes to 2551.50.
			Assert.Equal((1490m, 1.49m), (movimentos[1].Valor, movimentos[1].CustoMedio));
			Assert.Equal(2, lancamentos.Count);
			Assert.Equal(new[] { 2551.50m, 2551.50m }, lancamentos.Select(l => l.Valor.Value));

			// An empty movement list aborts with the order number in the message.
			repo.Sub(r => r.MovimentosDeEstoque).Setup(m => m.ListaMovimentos("OrdemDeCarregamentoDeRacao", 31)).Returns(new List<MovimentoDeEstoqueBO>());
			Assert.Equal("Os movimentos de estoque referentes à ordem de carregamento número 31 não foram encontrados para reprocessamento!",
				Assert.Throws<Exception>(() => Ordem(repo).RefazLancamentoContabil(lancamentos)).Message);
		}
	}
}
