/*
 * Tests OrdemDeServicoBO, the field service order. It covers building the order from a DTO and its
 * cancel, close and reopen lifecycle. It checks the balance of planned against net withdrawn
 * inputs and stock withdrawals and returns at average cost. It also checks the accounting entries
 * for inputs, internal services and fuel used by a work record. The order built by Ordem has
 * number 90, input 50 and fields 61 and 62 with areas 30 and 70. That area ratio drives the 30/70
 * splits seen in the posting tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Compras;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.Estoques;
using Domain.Imobilizado;
using Domain.interfaces;
using Domain.PlanejamentoAgricola;
using Moq;
using MobileDataTransfer.Events;
using Xunit;
using Os = Domain.ControleAgricola.OrdemDeServicoBO;
using Mov = DataTransfer.DTO.MovimentacaoDeInsumosDTO;

namespace Domain.Tests.C6
{
	public class OrdemDeServicoBOTests
	{
		static readonly DateTime Emissao = new DateTime(2024, 3, 1);

		static Mock<IRepositorio> Repo()
		{
			// Items 50 and 55 sit in groups 8 and 9, whose stock and cost accounts appear in the
			// postings below.
			var repo = Fakes.Repo(new UsuarioBO { Id = 6 }).Contabil(400, 410, 450, 460);
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(2)).Returns(new UnidadeDeMedidaBO { Abreviatura = "L" });
			// Returns is given a factory here, so each lookup creates a new item object.
			repo.Setup(r => r.ItensDeEstoque.Consulta(50)).Returns(() => new ItemDeEstoqueBO { Id = 50, Nome = "Glifosato", IdUnidade = 2, IdGrupo = 8 });
			repo.Setup(r => r.ItensDeEstoque.Consulta(55)).Returns(() => new ItemDeEstoqueBO { Id = 55, Nome = "Diesel", IdUnidade = 2, IdGrupo = 9 });
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(8)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 100, IdCustoDespesa = 400 });
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(9)).Returns(new GrupoDeEstoqueBO { Nome = "Combustíveis", IdContaContabil = 110, IdCustoDespesa = 410 });
			// Each field gets its own plot and cost centre (61→T1/71, 62→T2/72), and both centres
			// belong to unit 7.
			foreach (var (id, talhao, centro) in new[] { (61, 1, 71), (62, 2, 72) })
			{
				repo.Setup(r => r.Lavouras.Consulta(id)).Returns(new LavouraBO { Id = id, IdTalhao = talhao, IdCentroDeCusto = centro, IdEmpresa = 1 });
				repo.Setup(r => r.Talhoes.ConsultaTalhao(talhao)).Returns(new TalhaoBO { Codigo = "T" + talhao, Nome = "Talhão " + talhao });
				repo.Setup(r => r.CentrosDeCustos.Consulta(centro)).Returns(new CentroDeCustoBO { Id = centro, IdUnidade = 7 });
			}
			repo.Setup(r => r.Operadores.ConsultaOperador(80)).Returns(new OperadorBO { Nome = "João" });
			repo.Setup(r => r.Culturas.Consulta(3)).Returns(new CulturaBO { Id = 3, Nome = "Soja" });
			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(20)).Returns(new LocalDeArmazenagemBO { Id = 20, IdEmpresa = 1 });
			return repo;
		}

		/// <summary>
		/// Each id passed becomes an input whose Id and stock item id are both that id, with a
		/// planned quantity of 100.
		/// </summary>
		static OrdemDeServicoDTO Dto(params int[] itens) => new OrdemDeServicoDTO
		{
			Id = 90, Numero = "90", DataDeEmissao = Emissao, IdAnoAgricola = 24, IdCultura = 3, IdOperacaoAgricola = 4, IdFazenda = 2, Safra = "24/25", Situacao = "Em Aberto", IdOrdemDeCompra = 15,
			Lavouras = new List<OrdemDeServicoDTO.Lavoura> { new OrdemDeServicoDTO.Lavoura { Id = 1, IdLavoura = 61, Area = 30m }, new OrdemDeServicoDTO.Lavoura { Id = 2, IdLavoura = 62, Area = 70m } },
			Insumos = itens.Select(i => new OrdemDeServicoDTO.Insumo { Id = i, IdItemDeEstoque = i, Dose = 2m, QuantidadeTotal = 100m }).ToList(),
			Maquinas = new List<OrdemDeServicoDTO.Maquina> { new OrdemDeServicoDTO.Maquina { Id = 3, IdItemDeImobilizado = 70 } },
			Operadores = new List<OrdemDeServicoDTO.Operador> { new OrdemDeServicoDTO.Operador { Id = 4, IdOperador = 80 } },
		};

		static Os Ordem(Mock<IRepositorio> repo)
		{
			var os = new Os().Com(repo);
			os.Atualiza(Dto(50), 6);
			return os;
		}

		[Fact]
		public void C6_37_Atualiza_monta_a_OS_e_identifica_insumos_excluidos()
		{
			var os = Ordem(Fakes.Repo());
			var lavoura = os.Lavouras[0];
			// Calling Atualiza again with an extra input keeps the existing field object and adds
			// item 51.
			os.Atualiza(Dto(50, 51), 6);

			// Total area is 30 + 70. The new field picks up the order's Id 90.
			Assert.Equal(new object[] { 100m, 6, "24/25", Emissao, 90 }, new object[] { os.AreaTotal, os.IdUsuario, os.Safra, os.DataDeEmissao, os.Lavouras[1].IdOrdemDeServico });
			Assert.Same(lavoura, os.Lavouras[0]);
			Assert.Equal(new[] { 50, 51 }, os.IdsItensDeEstoque);
			Assert.Equal((70, 80), (os.Maquinas.Single().IdItemDeImobilizado, os.Operadores.Single().IdOperador));
			// Against a DTO that holds only input 50, input 51 is reported as excluded.
			Assert.Equal(new[] { 51 }, os.IdentificaInsumosExcluidos(Dto(50)).Select(i => i.IdItemDeEstoque));

			os.AdicionaApontamentos(new[] { new Os.ApontamentoBO { Id = 5 }, new Os.ApontamentoBO { Id = 6 } });
			os.ExcluiApontamentos(new[] { 5 });
			Assert.Equal(6, os.Apontamentos.Single().Id);
			// Deleting a record that is already gone raises an error.
			Assert.Equal("Apontamento(s) não econtrado(s)!", Assert.Throws<Exception>(() => os.ExcluiApontamentos(new[] { 5 })).Message);
		}

		[Fact]
		public void C6_38_cancela_desfaz_encerra_e_reabre()
		{
			var os = Ordem(Repo());
			var n = Environment.NewLine;
			// A missing date and a missing motive are reported together.
			Assert.Equal("Data não informada!" + n + "Motivo não informado!" + n, Assert.Throws<Exception>(() => os.Cancela(new CancelamentoDeOrdemDeServicoDTO())).Message);
			Assert.Equal("Data de cancelamento inferior à data de emissão da OS!" + n, Assert.Throws<Exception>(() => os.Cancela(new CancelamentoDeOrdemDeServicoDTO { Data = Emissao.AddDays(-1), Motivo = "x" })).Message);
			Assert.Equal("Data de cancelamento está no futuro!" + n, Assert.Throws<Exception>(() => os.Cancela(new CancelamentoDeOrdemDeServicoDTO { Data = DateTime.Today.AddDays(1), Motivo = "x" })).Message);
			// A withdrawal blocks cancellation until the same quantity has been returned.
			os.Insumos[0].QuantidadeRetirada = 10m;
			Assert.Equal("A OS possui retiradas!", Assert.Throws<Exception>(() => os.Cancela(new CancelamentoDeOrdemDeServicoDTO { Data = Emissao, Motivo = "Chuva" })).Message);
			os.Insumos[0].QuantidadeDevolvida = 10m;

			os.Cancela(new CancelamentoDeOrdemDeServicoDTO { Data = Emissao, Motivo = "Chuva" });
			Assert.Equal(("Cancelada", Emissao, "Chuva"), (os.Situacao, os.DataCancelamento.Value, os.MotivoCancelamento));
			Assert.Equal("A ordem já está cancelada!", Assert.Throws<Exception>(() => os.Cancela(new CancelamentoDeOrdemDeServicoDTO { Data = Emissao, Motivo = "x" })).Message);
			Assert.Equal("Operação não permitida para ordem cancelada!", Assert.Throws<Exception>(() => os.Encerra(new EncerramentoDeOrdemDeServicoDTO())).Message);
			// Undoing the cancellation restores Em Aberto and clears the date and motive.
			os.DesfazCancelamento(null);
			Assert.Equal(("Em Aberto", (DateTime?)null, (string)null), (os.Situacao, os.DataCancelamento, os.MotivoCancelamento));
			Assert.Equal("Ordem não cancelada!", Assert.Throws<Exception>(() => os.DesfazCancelamento(null)).Message);

			// Closing needs at least one record with an end date and with non-zero hours. Each
			// missing piece is checked in turn below.
			Assert.Equal("A ordem não possui apontamento(s)!", Assert.Throws<Exception>(() => os.Encerra(new EncerramentoDeOrdemDeServicoDTO())).Message);
			var apontamento = new Os.ApontamentoBO { HorasTrabalhadas = 0m };
			os.AdicionaApontamento(apontamento);
			Assert.Equal("A ordem não possui apontamento com informação da data de término!", Assert.Throws<Exception>(() => os.Encerra(new EncerramentoDeOrdemDeServicoDTO())).Message);
			apontamento.DataEHoraTermino = Emissao;
			Assert.Equal("A ordem não possui apontamento com informação de horas trabalhadas!", Assert.Throws<Exception>(() => os.Encerra(new EncerramentoDeOrdemDeServicoDTO())).Message);
			apontamento.HorasTrabalhadas = 8m;
			Assert.Equal("Operação não permitida para ordem em aberto!", Assert.Throws<Exception>(() => os.Reabre()).Message);

			// Closing copies the measured quantity, unit price and total onto the order.
			os.Encerra(new EncerramentoDeOrdemDeServicoDTO { Medicao = new MedicaoDeServicoDTO { QuantidadeMedida = 100m, PrecoUnitario = 50m, ValorTotal = 5000m } });
			Assert.Equal(("Encerrada", 100m, 50m, 5000m), (os.Situacao, os.Medicao.Value, os.PrecoUnitario.Value, os.ValorTotal.Value));
			Assert.Equal("A ordem já está encerrada!", Assert.Throws<Exception>(() => os.Encerra(new EncerramentoDeOrdemDeServicoDTO())).Message);
			Assert.Equal("Operação não permitida para ordem encerrada!", Assert.Throws<Exception>(() => os.Cancela(new CancelamentoDeOrdemDeServicoDTO { Data = Emissao, Motivo = "x" })).Message);
			os.IdAutorizacaoDePagamento = 3;
			// An authorised payment blocks reopening, and clearing it lets the order reopen.
			Assert.Equal("Ordem com pagamento já autorizado!", Assert.Throws<Exception>(() => os.Reabre()).Message);
			os.IdAutorizacaoDePagamento = null;
			os.Reabre();
			Assert.Equal("Em Aberto", os.Situacao);
		}

		[Fact]
		public void C6_39_Balanco_confronta_previsto_com_retirado_liquido()
		{
			var repo = Repo();
			var movimentos = new List<BalancoDeOrdemDeServicoDTO.Movimento> { new BalancoDeOrdemDeServicoDTO.Movimento() };
			repo.Setup(r => r.MovimentosDeEstoque.ListaMovimentosDeOrdemDeServico(90)).Returns(movimentos);
			var os = Ordem(repo);
			var insumo = os.Insumos[0];
			// Net withdrawal is 40 − 5 = 35 units and 400 − 50 = 350 in value, the figures the
			// balance line reports.
			insumo.QuantidadeRetirada = 40m;
			insumo.QuantidadeDevolvida = 5m;
			insumo.ValorRetirado = 400m;
			insumo.ValorDevolvido = 50m;

			var balanco = os.Balanco;

			// Plot names are joined by a comma with no space.
			Assert.Equal((90, 100m, "Talhão 1,Talhão 2", "João"), (balanco.IdOrdemDeServico, balanco.AreaTotal, balanco.NomesDoTalhoes, balanco.NomesDosOperadores));
			var item = balanco.Itens.Single();
			Assert.Equal(("L", "Glifosato", 100m, 35m, 350m), (item.AbreviaturaDaUnidadeDeMedida, item.NomeDoItemDeEstoque, item.Quantidade, item.QuantidadeRetirada, item.ValorTotal));
			Assert.Same(movimentos, balanco.Movimentos);
		}

		static Mov Movimentacao(decimal quantidade, int dia = 5) => new Mov { Data = new DateTime(2024, 3, dia), Itens = new List<Mov.ItemDTO> { new Mov.ItemDTO { IdItem = 50, IdLocal = 20, Quantidade = quantidade, NomeDoItem = "Glifosato", AbreviaturaDaUnidade = "L" } } };

		[Fact]
		public void C6_40_BaixaEstoques_sai_ao_custo_medio_dentro_do_saldo_mais_tolerancia()
		{
			var repo = Repo();
			// A 10 percent tolerance lets the planned 100 be withdrawn up to 110.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsDecimal("PERCENTAGEM_TOLERANCIA_RETIRADAS_ESTOQUE")).Returns(10m);
			// The stock balance is 200 units worth 2000, an average cost of 10.
			var saldo = new SaldoDeEstoqueBO { IdLocal = 20, IdItem = 50, Quantidade = 200m, Valor = 2000m, CustoMedio = 10m };
			repo.Setup(r => r.SaldosDeEstoque.ListaSaldosDosLocaisEItens(It.IsAny<IEnumerable<int>>(), It.IsAny<IEnumerable<int>>(), DateTime.Today)).Returns(new List<SaldoDeEstoqueBO> { saldo });
			repo.Setup(r => r.SaldosDeEstoque.ConsultaSaldoAtual(20, 50, null)).Returns(saldo);
			var os = Ordem(repo);

			var movimento = os.BaixaEstoques(Movimentacao(60m)).Single();
			// 60 units at average cost 10 give 600. The history names the item, the culture and
			// the plot codes.
			Assert.Equal(new object[] { "SAIDA", 60m, 600m, 10m, 6, 90, "OS 90", "Ordem de serviço", "APLICAÇÃO DE GLIFOSATO EM Soja TALHÃO T1,T2" },
				new object[] { movimento.Natureza, movimento.Quantidade, movimento.Valor, movimento.CustoMedio, movimento.IdUsuario, movimento.IdOrigem, movimento.NumeroDocumento, movimento.Origem, movimento.Historico });
			var unico = os.BaixaEstoque(new RetiradaDeInsumoIncluida { DataReferencia = new DateTime(2024, 3, 5), IdItemDeEstoque = 50, IdLocalDeArmazenagem = 20, Quantidade = 30m });
			Assert.Equal((30m, 300m, 20), (unico.Quantidade, unico.Valor, unico.IdLocal));
			// 110 fits within the tolerance and leaves at 110 × 10 = 1100.
			Assert.Equal(1100m, os.BaixaEstoques(Movimentacao(110m)).Single().Valor);
			saldo.Quantidade = 110m;
			// When the stock holds exactly 110, taking all of it moves the whole 2000 value, not
			// 1100.
			Assert.Equal(2000m, os.BaixaEstoques(Movimentacao(110m)).Single().Valor);
			// 110.01 exceeds the 100 planned plus 10 percent.
			Assert.Equal("A quantidade de Glifosato está acima do saldo da ordem!", Assert.Throws<Exception>(() => os.BaixaEstoques(Movimentacao(110.01m))).Message);
			Assert.Equal("Data da retirada inferior à data de emissão da ordem de serviço!", Assert.Throws<Exception>(() => os.BaixaEstoques(new Mov { Data = Emissao.AddDays(-1) })).Message);
			var outro = Movimentacao(1m);
			outro.Itens[0].IdItem = 51;
			Assert.Equal("O insumo 51 não consta na ordem de serviço!", Assert.Throws<Exception>(() => os.BaixaEstoques(outro)).Message);

			// The single-withdrawal overload enforces the same limit but uses its own message.
			Assert.Equal("A quantidade retirada está acima do saldo da ordem!", Assert.Throws<Exception>(() => os.BaixaEstoque(new RetiradaDeInsumoIncluida { DataReferencia = Emissao, IdItemDeEstoque = 50, IdLocalDeArmazenagem = 20, Quantidade = 120m })).Message);
			// With 75 planned and 70 already withdrawn, 75 × 1.1 − 70 = 12.5 remain, so 12 is
			// allowed by both overloads.
			os.Insumos[0].QuantidadeTotal = 75m;
			os.Insumos[0].QuantidadeRetirada = 70m;
			Assert.Equal(12m, os.BaixaEstoques(Movimentacao(12m)).Single().Quantidade);
			Assert.Equal(12m, os.BaixaEstoque(new RetiradaDeInsumoIncluida { DataReferencia = Emissao, IdItemDeEstoque = 50, IdLocalDeArmazenagem = 20, Quantidade = 12m }).Quantidade);
		}

		static MovimentoDeEstoqueBO Movimento(string natureza, decimal quantidade, decimal valor, int id = 0)
			=> new MovimentoDeEstoqueBO { Id = id, IdItem = 50, IdLocal = 20, Natureza = natureza, Quantidade = quantidade, Valor = valor, DataReferencia = new DateTime(2024, 3, 5) };

		[Fact]
		public void C6_41_DevolveEstoques_entra_ao_custo_medio_liquido_retirado_pela_OS()
		{
			var repo = Repo();
			// The order's movements net out to 60 − 10 + 10 = 60 units and 600 − 100 + 130 = 630
			// in value, an average of 10.5.
			var movimentos = new List<MovimentoDeEstoqueBO> { Movimento("SAIDA", 60m, 600m), Movimento("ENTRADA", 10m, 100m), Movimento("SAIDA", 10m, 130m) };
			repo.Setup(r => r.MovimentosDeEstoque.ListaMovimentos("Ordem de serviço", 90)).Returns(movimentos);
			var os = Ordem(repo);

			// Returning 20 units at 10.5 gives 210.
			var entrada = os.DevolveEstoques(Movimentacao(20m, 6)).Single();

			Assert.Equal(new object[] { "ENTRADA", 20m, 210m, 10.5m, "DEVOLUÇÃO DE GLIFOSATO CFME ORDEM DE SERVIÇO 90" }, new object[] { entrada.Natureza, entrada.Quantidade, entrada.Valor, entrada.CustoMedio, entrada.Historico });
			// The loaded movements are passed to Associa.
			repo.Verify(r => r.Associa<MovimentoDeEstoqueBO>(movimentos));
			var unica = os.DevolveEstoque(new DevolucaoDeInsumoIncluida { DataReferencia = new DateTime(2024, 3, 6), IdItemDeEstoque = 50, IdLocalDeArmazenagem = 20, Quantidade = 2m });
			// 2 units at 10.5 give 21.
			Assert.Equal((21m, 20), (unica.Valor, unica.IdLocal));
			// 61 exceeds the net 60 withdrawn.
			Assert.Equal("Devolução do material Glifosato excede a quantidade retirada!", Assert.Throws<Exception>(() => os.DevolveEstoques(Movimentacao(61m, 6))).Message);
			Assert.Equal("Devolução do material excede a quantidade retirada!", Assert.Throws<Exception>(() => os.DevolveEstoque(new DevolucaoDeInsumoIncluida { DataReferencia = new DateTime(2024, 3, 6), IdItemDeEstoque = 50, IdLocalDeArmazenagem = 20, Quantidade = 61m })).Message);
			// An extra entry of 60 leaves nothing withdrawn on net, so even 1 unit is refused.
			movimentos.Add(Movimento("ENTRADA", 60m, 630m));
			Assert.Equal("Devolução do material Glifosato excede a quantidade retirada!", Assert.Throws<Exception>(() => os.DevolveEstoques(Movimentacao(1m, 6))).Message);
		}

		/// <summary>
		/// These tuples add the cost centre, so the field lines can be told apart.
		/// </summary>
		static (int, int?, int?, decimal?, decimal?)[] Partidas(LancamentoContabilBO l) => l.Partidas.Select(p => (p.IdContaContabil, p.IdCentroDeCustos, p.IdUnidadeDeNegocios, p.ValorDebito, p.ValorCredito)).ToArray();

		[Fact]
		public void C6_42_retiradas_debitam_custo_de_cada_lavoura_pela_area_e_creditam_estoque()
		{
			Fakes.EmPtBr(() =>
			{
				var os = Ordem(Repo());
				var movimento = Movimento("SAIDA", 60m, 600.05m, 300);
				movimento.Repositorio = os.Repositorio;

				var lancamento = os.ContabilizaRetiradasDeEstoque(Movimentacao(60m), new[] { movimento }).Single();

				Assert.Equal(("APLICAÇÃO DE 60 L DE Glifosato EM Soja TALHÃO T1,T2", 300, "OS 90", 1), (lancamento.Historico, lancamento.IdOrigem, lancamento.NumeroDocumento, lancamento.IdEmpresa));
				// 600.05 split 30/70: 180.015 rounds to 180.02, and the second field takes the
				// remainder 600.05 − 180.02 = 420.03 so that debits equal the credit.
				Assert.Equal(new[] { (400, (int?)71, (int?)7, (decimal?)180.02m, (decimal?)null), (400, 72, 7, 420.03m, null), (100, null, null, null, 600.05m) }, Partidas(lancamento));
				// Quantities split the same way: 60 × 0.3 = 18 and 42.
				Assert.Equal(new[] { 18m, 42m }, lancamento.Debitos.Select(d => d.Quantidade));
				Assert.Equal(Partidas(lancamento), Partidas(os.ContabilizaRetiradaDeEstoque(movimento)));
				// IdOrigem follows the movement's Id even after the entry is built.
				movimento.Id = 301;
				Assert.Equal(301, lancamento.IdOrigem);
				// Without a matching stock movement the posting fails.
				Assert.Equal("Baixa de estoque de Glifosato não encontrada!", Assert.Throws<Exception>(() => os.ContabilizaRetiradasDeEstoque(Movimentacao(60m), new MovimentoDeEstoqueBO[0])).Message);
			});
		}

		[Fact]
		public void C6_43_devolucoes_creditam_custo_das_lavouras_e_debitam_estoque()
		{
			Fakes.EmPtBr(() =>
			{
				var os = Ordem(Repo());
				var movimento = Movimento("ENTRADA", 20m, 210m, 302);
				movimento.Repositorio = os.Repositorio;

				var lancamento = os.ContabilizaDevolucaoDeEstoque(Movimentacao(20m, 6), new[] { movimento }).Single();

				Assert.Equal("DEVOLUÇÃO DE 20 L DE Glifosato CFME ORDEM DE SERVIÇO 90", lancamento.Historico);
				// 210 split 30/70 gives credits of 63 and 147 to the field costs, and stock
				// account 100 is debited 210.
				Assert.Equal(new[] { (400, (int?)71, (int?)7, (decimal?)null, (decimal?)63m), (400, 72, 7, null, 147m), (100, null, null, 210m, null) }, Partidas(lancamento));
				Assert.Equal(Partidas(lancamento), Partidas(os.ContabilizaDevolucaoDeEstoque(movimento)));
				var doLote = Movimento("ENTRADA", 5m, 50m, 303);
				doLote.IdLote = 3;
				doLote.Repositorio = os.Repositorio;
				var devolucao = Movimentacao(20m, 6);
				// The second line refers to lot 3. Each line is matched to its own movement,
				// giving entries of 210 and 50.
				devolucao.Itens.Add(new Mov.ItemDTO { IdItem = 50, IdLocal = 20, Quantidade = 5m, Lote = new LoteDeEstoqueDTO { Id = 3 }, NomeDoItem = "Glifosato", AbreviaturaDaUnidade = "L" });
				Assert.Equal(new decimal?[] { 210m, 50m }, os.ContabilizaDevolucaoDeEstoque(devolucao, new[] { movimento, doLote }).Select(l => l.Valor));
			});
		}

		[Fact]
		public void C6_44_servico_interno_debita_lavouras_e_credita_centro_parametrizado()
		{
			var repo = Repo();
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_DEBITO_SERVICOS_INTERNOS")).Returns(new ContaContabilBO { Id = 450, GrupoDoDRE = "DESPESAS" });
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CREDITO_SERVICOS_INTERNOS")).Returns(new ContaContabilBO { Id = 460, GrupoDoDRE = "DESPESAS" });
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("CENTRO_DE_CUSTOS_CREDITO_SERVICOS_INTERNOS")).Returns(80);
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("UNIDADE_DE_NEGOCIO_CREDITO_SERVICOS_INTERNOS")).Returns(9);
			repo.Setup(r => r.CentrosDeCustos.Consulta(80)).Returns(new CentroDeCustoBO { Id = 80, IdUnidade = 9 });
			repo.Setup(r => r.UnidadesDeNegocio.ConsultaUnidade(9)).Returns(new UnidadeDeNegocioBO { Id = 9 });
			var compra = new OrdemDeCompraBO { Id = 15 };
			compra.Itens.Add(new OrdemDeCompraBO.ItemBO { Id = 151, IdOperacaoAgricola = 4, IdCultura = 3 });
			repo.Setup(r => r.OrdensDeCompras.Consulta(15)).Returns(compra);
			repo.Setup(r => r.MedicoesDeServicos.ListaMedicoesDeOrdemDeCompra(15)).Returns(new List<MedicaoDeServicoBO> {
				new MedicaoDeServicoBO { Id = 1, IdItemDeOrdemDeCompra = 151, Aprovacao = 2, QuantidadeMedida = 100m, ValorTotal = 5000m }.Com(repo), new MedicaoDeServicoBO { Id = 2, IdItemDeOrdemDeCompra = 151, Aprovacao = 1, QuantidadeMedida = 100m, ValorTotal = 9m }.Com(repo) });
			repo.Setup(r => r.TransacoesRealizadas.ListaTransacoes(It.IsAny<string>(), It.IsAny<int>())).Returns(new List<TransacaoRealizadaBO> { new TransacaoRealizadaBO { Transacao = "INCLUSÃO", DataEHora = new DateTime(2024, 3, 9) } });
			repo.Setup(r => r.OperacoesAgricolas.Consulta(4)).Returns(new OperacaoAgricolaBO { Nome = "PULVERIZAÇÃO" });
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(24)).Returns(new AnoAgricolaBO { Id = 24, Ativo = true, AnoFormatado = "2023/2024" });
			var os = Ordem(repo);
			// The record's end date, 10 March, becomes the entry date.
			os.AdicionaApontamento(new Os.ApontamentoBO { Id = 5, DataEHoraTermino = new DateTime(2024, 3, 10, 18, 0, 0), AreaRealizada = 100m });

			var lancamento = os.ContabilizaPrestacaoDeServicosInterna();

			Assert.Equal(("SERVIÇOS DE PULVERIZAÇÃO - Soja SAFRA 2023/2024 24/25", new DateTime(2024, 3, 10), 5000m, 1), (lancamento.Historico, lancamento.DataReferencia.Value, lancamento.Valor.Value, lancamento.IdEmpresa));
			// 5000 split 30/70 gives 1500 and 3500 in debits. Account 460 is credited 5000 under
			// cost centre 80 and unit 9, both taken from the parameters.
			Assert.Equal(new[] { (450, (int?)71, (int?)7, (decimal?)1500m, (decimal?)null), (450, 72, 7, 3500m, null), (460, 80, 9, null, 5000m) }, Partidas(lancamento));
			repo.Setup(r => r.Lavouras.Consulta(63)).Returns(new LavouraBO { Id = 63, IdCentroDeCusto = 73, IdEmpresa = 1 });
			repo.Setup(r => r.CentrosDeCustos.Consulta(73)).Returns(new CentroDeCustoBO { Id = 73, IdUnidade = 7 });
			var tresLavouras = Dto(50);
			// Three fields of 50 each: 10000 / 3 = 3333.33, with the last getting 3333.34 so the
			// debits sum to 10000. The trailing null is the credit line.
			tresLavouras.Lavouras = new[] { 61, 62, 63 }.Select(l => new OrdemDeServicoDTO.Lavoura { Id = l - 60, IdLavoura = l, Area = 50m }).ToList();
			os.Atualiza(tresLavouras, 6);
			// The next posting uses 10000, so it reads this change to the purchase order's first
			// measurement.
			compra.Medicoes[0].ValorTotal = 10000m;
			Assert.Equal(new decimal?[] { 3333.33m, 3333.33m, 3333.34m, null }, os.ContabilizaPrestacaoDeServicosInterna().Partidas.Select(p => p.ValorDebito));
			// Moving the purchase item to culture 8 breaks the operation-and-culture match.
			compra.Itens[0].IdCultura = 8;
			Assert.Equal("A ordem de compra não contém a operação PULVERIZAÇÃO para a cultura de Soja!", Assert.Throws<Exception>(() => os.ContabilizaPrestacaoDeServicosInterna()).Message);
			// A zero cost centre parameter counts as not informed.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("CENTRO_DE_CUSTOS_CREDITO_SERVICOS_INTERNOS")).Returns(0);
			Assert.Equal("Centro de custos para crédito do serviço prestado não informado!", Assert.Throws<Exception>(() => os.ContabilizaPrestacaoDeServicosInterna()).Message);
		}

		static Os.ApontamentoBO Apontamento(Mock<IRepositorio> repo)
		{
			var apontamento = new Os.ApontamentoBO { Id = 500 }.Com(repo);
			apontamento.Atualiza(new ApontamentoDeOrdemDeServicoDTO { IdOrdemDeServico = 90, IdMaquina = 70, IdCombustivel = 55, QuantidadeDeCombustivel = 100m, HorimetroFinal = 900m,
				DataEHoraInicio = new DateTime(2024, 3, 5, 8, 0, 0), DataEHoraTermino = new DateTime(2024, 3, 5, 17, 0, 0), HorasTrabalhadas = 9m, AreaRealizada = 40m });
			return apontamento;
		}

		[Fact]
		public void C6_45_apontamento_exige_leitura_de_horimetro_coerente_quando_abastece()
		{
			var repo = Repo();
			var apontamento = Apontamento(repo);
			Assert.Equal((90, 70, 55, 100m, 9m), (apontamento.IdOrdemDeServico, apontamento.IdMaquina.Value, apontamento.IdCombustivel.Value, apontamento.QuantidadeDeCombustivel.Value, apontamento.HorasTrabalhadas.Value));
			// With the horimeter parameter unset, validation passes.
			apontamento.Valida();

			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_ABASTECIMENTOS")).Returns(true);
			// The latest reading of 950 is above the record's final 900, so the reading is
			// inconsistent.
			repo.Setup(r => r.HistoricosDeHorimetrosOdometros.ConsultaHistorico(70)).Returns(new HistoricoDeHorimetroOdometroBO { Item = new HistoricoDeHorimetroOdometroBO.ItemDeImobilizado { CodigoDeFrota = "F-01", Descricao = "Trator" },
				Leituras = new List<HistoricoDeHorimetroOdometroBO.Leitura> { new HistoricoDeHorimetroOdometroBO.Leitura { DataDeReferencia = new DateTime(2024, 3, 1), Valor = 950m } } });
			var n = Environment.NewLine;
			Assert.Equal("Leitura de horímetro/odômetro de F-01 - Trator inconsistente!" + n, Assert.Throws<Exception>(() => apontamento.Valida()).Message);
			// Updated from the other DTO, the record has no final reading while it still refuels,
			// so the reading is reported missing.
			apontamento.Atualiza(new ApontamentoDeOrdemDeServicoAtualizado { IdOrdem = 90, IdMaquina = 70, QuantidadeDeCombustivel = 100m });
			Assert.Equal("Leitura do horímetro/odômetro não informada!" + n, Assert.Throws<Exception>(() => apontamento.Valida()).Message);
		}

		[Fact]
		public void C6_46_consumo_de_combustivel_sai_da_ficha_ao_custo_medio()
		{
			var repo = Repo();
			repo.Setup(r => r.ItensDoImobilizado.Consulta(70)).Returns(new ItemDeImobilizadoBO { Descricao = "Trator" });
			var apontamento = Apontamento(repo);
			// The ledger starts with 1000 units worth 5000, an average of 5.
			var ficha = new FichaDeEstoqueBO { IdItemDeEstoque = 55, IdLocalDeArmazenagem = 20, QuantidadeInicial = 1000m, ValorInicial = 5000m, Itens = new List<FichaDeEstoqueBO.Item>() }.Com(repo);

			// With 100 litres the test expects no movement; after the change to 120 it expects
			// one.
			Assert.Empty(apontamento.BaixaEstoqueDeCombustivel(ficha));
			apontamento.QuantidadeDeCombustivel = 120m;
			apontamento.BaixaEstoqueDeCombustivel(ficha);

			var saida = Assert.Single(ficha.Itens);
			// 120 units at the average of 5 give 600.
			Assert.Equal(new object[] { "SAIDA", 120m, 600m, new DateTime(2024, 3, 5), "ABASTECIMENTO DE Trator CFME OS 90", 6, "OS 90" },
				new object[] { saida.Natureza, saida.QuantidadeMovimento, saida.ValorMovimento, saida.DataReferencia, saida.Historico, saida.IdUsuario, saida.NumeroDocumento });
		}

		[Fact]
		public void C6_47_consumo_de_combustivel_credita_estoque_e_debita_custo_das_lavouras()
		{
			var repo = Repo();
			repo.Setup(r => r.ItensDoImobilizado.Consulta(70)).Returns(new ItemDeImobilizadoBO { Descricao = "Trator" });
			// The order is rebuilt through Ordem on every lookup.
			repo.Setup(r => r.OrdensDeServicos.ConsultaOrdem(90)).Returns(() => Ordem(repo));
			// An existing entry 777 is found for this record, and the result keeps that Id.
			repo.Setup(r => r.LancamentosContabeis.Consulta("Apontamento de OS", 500)).Returns(new LancamentoContabilBO { Id = 777 });

			var lancamento = Apontamento(repo).ContabilizaConsumoDeCombustivel(500.01m);

			Assert.Equal((777, 500, 24, 1, "ABASTECIMENTO DE Trator CFME OS 90"), (lancamento.Id, lancamento.IdOrigem, lancamento.IdAnoAgricola, lancamento.IdEmpresa, lancamento.Historico));
			// Fuel group account 110 is credited 500.01. The debits split 30/70: 150.003 rounds to
			// 150, and the last field takes the remainder 350.01.
			Assert.Equal(new[] { (110, (int?)null, (int?)null, (decimal?)null, (decimal?)500.01m), (410, 71, 7, 150m, null), (410, 72, 7, 350.01m, null) }, Partidas(lancamento));
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(9)).Returns(new GrupoDeEstoqueBO { Nome = "Combustíveis" });
			// When group 9 has no cost account, the posting fails and names the group.
			Assert.Equal("Conta de custos do grupo de estoque Combustíveis não parametrizada!", Assert.Throws<Exception>(() => Apontamento(repo).ContabilizaConsumoDeCombustivel(1m)).Message);
		}
	}
}
