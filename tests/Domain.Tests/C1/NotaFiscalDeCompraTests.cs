/*
 * Exercises the purchase-invoice business object (NotaFiscalDeCompraBO) against a mocked
 * IRepositorio: updating from its DTO, merging tax retentions, currency and unit conversions,
 * validation, stock movements, payables for withheld taxes, deliveries against purchase orders,
 * payable waivers, coupon coverage and change notifications. Repo answers the supplier, stock item
 * and unit lookups most tests share. NovaNota builds a nota whose Id 5, supplier 40, number 1234
 * and series 1 are the keys that the per-test setups and expected messages depend on. Each test
 * builds its own mock, so setups never carry over between tests. Most checks pair expected and
 * actual values in object arrays so one Assert.Equal covers several properties at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Compras;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;
using Dto = DataTransfer.DTO.NotaFiscalDeCompraDTO;
using Item = Domain.Compras.NotaFiscalDeCompraBO.Item;
using Nota = Domain.Compras.NotaFiscalDeCompraBO;

namespace Domain.Tests.C1
{
	public class NotaFiscalDeCompraTests
	{
		/// <summary>
		/// Builds the common nota; Id 5 matches every repository setup keyed by nota id, and
		/// ValorLiquido 1000 is the figure that SaldoAIntegrar, ValorReembolsavel and the transfer
		/// waiver start from.
		/// </summary>
		static Nota NovaNota(Mock<IRepositorio> repo, params Item[] itens)
		{
			var nota = new Nota { Id = 5, NumeroNotaFiscal = 1234, SerieNotaFiscal = "1", IdFornecedor = 40, IdEmpresa = 1, IdAnoAgricola = 24, IdTipoDeEntrada = TipoDeEntradaVO.Compra.Id,
				DataDeEmissao = new DateTime(2024, 3, 10), DataDeEntrada = new DateTime(2024, 3, 12), ValorLiquido = 1000m, Repositorio = repo.Object };
			nota.AdicionaItens(itens);
			return nota;
		}

		/// <summary>
		/// Unit lookups answer any id: unit 3 has multiple 50 and 50 kg, unit 4 has multiple 1000
		/// and factor 1, and every other unit has 1 and 1. Stock item 30 is kept in unit 2, so
		/// quantities given in unit 3 convert by 50 in the movement, delivery and weight tests.
		/// </summary>
		static Mock<IRepositorio> Repo()
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.ClientesFornecedores.Consulta(40)).Returns(new ClienteFornecedorBO { Id = 40, Nome = "Agro Insumos", Juridica = true, Cnpj = "12345678000199", FormaDeCobranca = "Boleto" });
			// The factory lambda returns a new ItemDeEstoqueBO on every lookup, so the NCM and
			// GTIN that Atualiza writes in C1_58 can be read back only if the nota item keeps the
			// instance it first loaded.
			repo.Setup(r => r.ItensDeEstoque.Consulta(30)).Returns(() => new ItemDeEstoqueBO { Id = 30, Nome = "ADUBO", IdUnidade = 2, CodigoNcm = "31000000" });
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(It.IsAny<int>())).Returns((int id) => new UnidadeDeMedidaBO { Id = id, Multiplo = id == 3 ? 50m : id == 4 ? 1000m : 1m, FatorDeConversaoParaKg = id == 3 ? 50m : 1m, Abreviatura = "U" + id });
			return repo;
		}

		[Fact]
		public void C1_58_Atualiza_itens_retencoes_referencias_e_dados_fiscais_do_produto()
		{
			var repo = Repo();
			var nota = NovaNota(repo);
			var existente = new Item { Id = 7 };
			nota.AdicionaItem(existente);
			// The DTO item carries Id 7, the same as the existing item, so Atualiza updates that
			// instance in place instead of adding a second line; the NCM and GTIN land on its
			// stock item, not on the nota item.
			nota.Atualiza(new Dto { Id = 5, NumeroNotaFiscal = 99, SerieNotaFiscal = "2", IdFornecedor = 41, ValorLiquido = 500m,
				Itens = new List<Dto.Item> { new Dto.Item { Id = 7, IdItem = 30, Quantidade = 10m, ValorLiquido = 500m, Destino = "Estoque", CodigoNcmDoProduto = "31051000", GTINDoProduto = "7891234567895", Cest = "" } },
				Retencoes = new Dto.RetencoesDeImpostos { ValorTotal = 15m, Itens = new List<Dto.Retencao> { new Dto.Retencao { NomeDoImposto = "IRPJ", Valor = 15m, Percentagem = 1.5m } } },
				NotasReferenciadas = new List<Dto.NotaReferenciada> { new Dto.NotaReferenciada { IdNotaDeSaidaReferenciada = 77 } } });

			Assert.Equal(new object[] { 99, "2", 41, 500m }, new object[] { nota.NumeroNotaFiscal, nota.SerieNotaFiscal, nota.IdFornecedor, nota.ValorLiquido });
			Assert.Same(existente, Assert.Single(nota.Itens));
			Assert.Equal(new object[] { 10m, 500m, "Estoque" }, new object[] { existente.Quantidade, existente.ValorLiquido, existente.Destino });
			Assert.Equal(new[] { "31051000", "7891234567895" }, new[] { existente.ItemDeEstoque.CodigoNcm, existente.ItemDeEstoque.GTIN });
			var retencao = Assert.Single(nota.Retencoes.Itens);
			Assert.Equal(new object[] { "IRPJ", 15m, 15m }, new object[] { retencao.NomeDoImposto, retencao.Valor, nota.Retencoes.ValorTotal });
			Assert.Equal(77, Assert.Single(nota.NotasReferenciadas).IdNotaDeSaidaReferenciada);
		}

		[Fact]
		public void C1_59_MergeRetencoes_mantem_as_existentes_e_cria_as_novas()
		{
			var nota = NovaNota(Repo());
			var ir = new Nota.Retencao { NomeDoImposto = "IRPJ", Valor = 15m };
			nota.AdicionaRetencoes(new[] { ir, new Nota.Retencao { NomeDoImposto = "ISS", Valor = 20m } });
			// The merge follows the given name list: IRPJ keeps its original object and value 15,
			// ISS is dropped because it is not listed, and PIS is created with value 0.
			nota.MergeRetencoes(new[] { "IRPJ", "PIS" });
			Assert.Equal(new[] { "IRPJ", "PIS" }, nota.Retencoes.Itens.Select(r => r.NomeDoImposto));
			Assert.Same(ir, nota.Retencoes.Itens[0]);
			Assert.Equal(0m, nota.Retencoes.Itens[1].Valor);
		}

		[Fact]
		public void C1_60_valor_em_moeda_estrangeira_pela_quantidade_na_unidade_da_ordem()
		{
			// Trace for emDolar: 2 in unit 4 (multiple 1000) is 2 × 1000 / 1 = 2000 in the order's
			// unit 2, and at the order's average unit price of 0.5 that gives 1000. emReal has
			// currency 1 and keeps its preset 7.
			var emDolar = new Item { IdUnidade = 4, Quantidade = 2m, IdUnidadeDeMedidaDaOrdemDeCompra = 2, IdMoedaDaOrdemDeCompra = 2, ValorUnitarioMedioDaOrdemDeCompra = 0.5m };
			var emReal = new Item { IdUnidade = 4, Quantidade = 2m, IdUnidadeDeMedidaDaOrdemDeCompra = 2, IdMoedaDaOrdemDeCompra = 1, ValorUnitarioMedioDaOrdemDeCompra = 0.5m, ValorLiquidoEmMoedaEstrangeira = 7m };
			NovaNota(Repo(), emDolar, emReal).CalculaValorEmMoedaEstrangeira();
			Assert.Equal(new decimal?[] { 1000m, 7m }, new[] { emDolar.ValorLiquidoEmMoedaEstrangeira, emReal.ValorLiquidoEmMoedaEstrangeira });
			// The equivalent quantity scales by the first unit's multiple over the second's: 2 × 1
			// / 50 = 0.04.
			Assert.Equal(0.04m, new Item { Quantidade = 2m }.CalculaQuantidadeEquivalente(new UnidadeDeMedidaBO { Multiplo = 1m }, new UnidadeDeMedidaBO { Multiplo = 50m }));
		}

		[Fact]
		public void C1_61_Valida_junta_os_erros_da_nota_e_dos_itens()
		{
			var repo = Repo();
			// Item 1 goes to stock with no stock item, unit or storage place, which gives the
			// three item errors. Item 2 goes to consumption with only a description and adds none,
			// but its IdOrdemDeCompra clashes with the Bonificação entry type set below.
			var nota = NovaNota(repo, new Item { Destino = "Estoque", Quantidade = 1m, ValorLiquido = 10m }, new Item { Destino = "Consumo", Especificacoes = "Diesel", ValorLiquido = 10m, IdOrdemDeCompra = 3 });
			nota.SerieNotaFiscal = " ";
			nota.DataDeEntrada = DateTime.Today.AddDays(1);
			nota.DataDeVencimento = new DateTime(2024, 3, 1);
			nota.IdTipoDeEntrada = TipoDeEntradaVO.Bonificacao.Id;
			// Valida gathers every problem into one exception with one error per line, which is
			// why the message is split on CR and LF before membership is checked.
			var mensagem = Assert.Throws<Exception>(() => nota.Valida()).Message;
			var linhas = mensagem.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var erro in new[] { "A data de entrada está no futuro!", "É necessário informar o número e série da nota fiscal!", "Item 1: Item de estoque não informado!",
				"Item 1: Unidade de medida não informada!", "Item 1: Local de armazenagem não informado!", "O tipo de entrada informado não é compatível com ordens de compras!" })
				Assert.Contains(erro, linhas);
			// Although the due date precedes emission here, no vencimento error is expected in
			// this pass; the second pass, with the header errors gone, does report it.
			Assert.DoesNotContain("Vencimento inferior", mensagem);
			Assert.DoesNotContain("Item 2", mensagem);

			// For the second pass, order 3 belongs to supplier 41 rather than the nota's 40, which
			// yields the supplier-mismatch error.
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { IdPerfil = 3 });
			repo.Setup(r => r.OrdensDeCompras.ListaOrdens(It.IsAny<IEnumerable<int>>())).Returns(new List<OrdemDeCompraBO> { new OrdemDeCompraBO { Id = 3, IdFornecedor = 41 } });
			nota = NovaNota(repo, new Item { Destino = "Consumo", Especificacoes = "Diesel", ValorLiquido = 10m, IdOrdemDeCompra = 3 });
			nota.DataDeVencimento = new DateTime(2024, 3, 1);
			mensagem = Assert.Throws<Exception>(() => nota.Valida()).Message;
			Assert.Contains("Vencimento inferior à data de emissão!", mensagem);
			Assert.Contains("A ordem de compra 3 não é do fornecedor emitente da nota fiscal!", mensagem);
		}

		[Fact]
		public void C1_62_GeraMovimentosDeEstoque_converte_a_unidade_e_desconta_impostos_recuperaveis()
		{
			var repo = Repo();
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR")).Returns(new ContaContabilBO { Id = 1 });
			// Only the first item has a storage place (7); the second, which has none, yields no
			// movement, hence Assert.Single.
			var nota = NovaNota(repo,
				new Item { IdItem = 30, IdUnidade = 3, IdLocalDeArmazenagem = 7, Quantidade = 10m, Valor = 1000m, ValorIcms = 120m, GeraCreditoIcms = true, ValorIpi = 50m, GeraCreditoIpi = true, ValorRateioFrete = 20m },
				new Item { IdItem = 30, IdUnidade = 2, Quantidade = 1m, Valor = 5m });

			var movimento = Assert.Single(nota.GeraMovimentosDeEstoque(77, true));

			// Trace: 10 volumes of unit 3 (multiple 50) become 500 in the stock item's unit 2. The
			// value 900 equals 1000 − 120 ICMS + 20 freight, and the average cost is 900 / 500 =
			// 1.8. The history is the supplier name in upper case, and the document reads
			// number/series.
			Assert.Equal(new object[] { "ENTRADA", 30, 7, 77, 500m, 10m, 50m, 900m, 1.8m, "NF 1234/1", "ADQUIRIDO DE AGRO INSUMOS", 2, 3 },
				new object[] { movimento.Natureza, movimento.IdItem, movimento.IdLocal, movimento.IdUsuario, movimento.Quantidade, movimento.NumeroDeVolumes, movimento.Multiplo, movimento.Valor, movimento.CustoMedio,
					movimento.NumeroDocumento, movimento.Historico, movimento.IdUnidadeDeMedida, movimento.IdUnidadeDeVolume });
			// With the second argument false, the value drops by exactly the 20 freight share, to
			// 880.
			Assert.Equal(880m, nota.GeraMovimentosDeEstoque(77, false)[0].Valor);
		}

		[Fact]
		public void C1_63_contas_a_pagar_dos_impostos_retidos_criadas_atualizadas_ou_excluidas()
		{
			var repo = Repo();
			// One parameter object serves IR, PIS and COFINS, so all three retentions are payable
			// to supplier 99 on day 20 of the month.
			var parametro = new ParametrosDasRetencoesDeImpostosDTO.Parametro { IdConta = 8, DiaDeVencimento = 20, IdFornecedor = 99 };
			repo.Setup(r => r.ParametrosDeSistema.ConsultaParametrosDasRetencoesDeImpostos()).Returns(new ParametrosDasRetencoesDeImpostosDTO { ParametroIR = parametro, ParametroPIS = parametro, ParametroCOFINS = parametro });
			// The agricultural-year lookup is keyed by the nota's emission date, which is where
			// the new payable's year 24 comes from.
			repo.Setup(r => r.AnosAgricolas.ConsultaOuCriaAno(new DateTime(2024, 3, 10))).Returns(new AnoAgricolaBO { Id = 24 });
			// These are the existing payables found by origin for nota 5: PIS with no value and
			// COFINS with value 1.
			var pis = new entity.ContaAPagar { Origem = "Retenção PIS" };
			var cofins = new entity.ContaAPagar { Origem = "Retenção COFINS", Valor = 1m };
			repo.Setup(r => r.ContasAPagar.ListaContasAPagarPorOrigem(It.IsAny<List<string>>(), 5)).Returns(new List<entity.ContaAPagar> { pis, cofins });
			entity.ContaAPagar nova = null;
			// Captures the payable passed to SalvaNovaContaAPagar; only IRPJ lacks an existing
			// payable, so it is the single one saved.
			repo.Setup(r => r.ContasAPagar.SalvaNovaContaAPagar(It.IsAny<entity.ContaAPagar>(), false)).Callback((entity.ContaAPagar c, bool s) => nova = c);
			var nota = NovaNota(repo);
			nota.DataDeVencimento = new DateTime(2024, 3, 15);
			nota.AdicionaRetencoes(new[] { new Nota.Retencao { NomeDoImposto = "IRPJ", Valor = 15m }, new Nota.Retencao { NomeDoImposto = "PIS", Valor = 0m }, new Nota.Retencao { NomeDoImposto = "COFINS", Valor = 30m } });

			// Each retention's payable is created, updated or deleted. IRPJ 15 has none and is
			// created under origin Retenção IR, PIS 0 deletes its payable, and COFINS 30
			// overwrites the old value 1.
			nota.AtualizaContasAPagarDeImpostosRetidos();

			// The payment form comes from the nota's supplier record, and the observation shows
			// that supplier's CNPJ with the usual punctuation.
			Assert.Equal(new object[] { "Retenção IR", new DateTime(2024, 4, 19), 99, 24, 15m, "Boleto", "IRPJ RETIDO NA FONTE Agro Insumos - CNPJ 12.345.678/0001-99" },
				new object[] { nova.Origem, nova.DataVencimento, nova.IdFornecedor, nova.IdAnoAgricola, nova.Valor, nova.FormaDeCobranca, nova.Observacoes });
			repo.Verify(r => r.ContasAPagar.ExcluiContaAPagar(pis, false));
			Assert.Equal(30m, cofins.Valor);

			// A paid PIS payable cannot be removed: with PIS still at 0 and ValorPago 1, the
			// update throws instead of deleting.
			pis.ValorPago = 1m;
			nota.Retencoes.Itens[2].Valor = 0m;
			repo.Setup(r => r.ContasAPagar.ListaContasAPagarPorOrigem(It.IsAny<List<string>>(), 5)).Returns(new List<entity.ContaAPagar> { pis });
			Assert.Equal("Conta a pagar ref. Retenção PIS já está paga!", Assert.Throws<Exception>(() => nota.AtualizaContasAPagarDeImpostosRetidos()).Message);
		}

		[Fact]
		public void C1_64_GeraEntregas_na_unidade_da_ordem_de_compra()
		{
			// Item 11 links to order item 70; item 12 has no order item and produces no delivery.
			var nota = NovaNota(Repo(),
				new Item { Id = 11, IdUnidade = 3, Quantidade = 10m, IdItemDeOrdemDeCompra = 70, IdUnidadeDeMedidaDaOrdemDeCompra = 2, ValorFinalLiquido = 1000m, MesDeReferencia = new Nota.MesDeReferenciaBO { Mes = 3, Ano = 2024 } },
				new Item { Id = 12, IdUnidade = 3, Quantidade = 1m });
			var entrega = Assert.Single(nota.GeraEntregas());
			// Trace: 10 in unit 3 (multiple 50) is 500 in the order's unit 2, the unit price is
			// 1000 / 500 = 2, and the reference month becomes the first day of month 3.
			Assert.Equal(new object[] { 11, 70, 500m, 2m, new DateTime(2024, 3, 1), OrigemDeEntregaDeCompraVO.ItemDeNotaFiscalDeEntrada.Codigo },
				new object[] { entrega.IdOrigem, entrega.IdItemDeOrdemDeCompra, entrega.Quantidade, entrega.PrecoUnitario, entrega.MesDeReferencia, entrega.Origem });
			// Advance-billing entries generate no deliveries at all.
			nota.IdTipoDeEntrada = TipoDeEntradaVO.FaturamentoAntecipado.Id;
			Assert.Empty(nota.GeraEntregas());
		}

		[Fact]
		public void C1_65_confere_quantidades_e_previsao_mensal_das_ordens()
		{
			var repo = Repo();
			var ordem = new OrdemDeCompraBO { Id = 3, TipoDeOrdem = "Compra" };
			// The lambda reads the variable ordem each time it is called, so reassigning ordem
			// below changes what this setup returns without a new Setup.
			repo.Setup(r => r.OrdensDeCompras.ListaOrdensRelacionadasANotaFiscalDeCompra(5)).Returns(() => new List<OrdemDeCompraBO> { ordem });
			// Delivered 2 against 1 ordered triggers the over-quantity error.
			repo.Setup(r => r.EntregasDeCompras.ListaTotaisEntreguesPorItemDeOrdem(It.IsAny<IEnumerable<int>>())).Returns(new List<TotalEntreguePorItemDeOrdemDeCompraDTO> { new TotalEntreguePorItemDeOrdemDeCompraDTO { QuantidadePedida = 1m, QuantidadeEntregue = 2m } });
			var item = new Item { IdItemDeOrdemDeCompra = 70, ValorFinalLiquido = 1060m, MesDeReferencia = new Nota.MesDeReferenciaBO { Mes = 3, Ano = 2024 } };
			var nota = NovaNota(repo, item);
			Assert.Equal("Quantidade(s) acima da ordem de compra!", Assert.Throws<Exception>(() => nota.VerificaQuantidadesDaOrdemDeCompra()).Message);
			// A plain Compra order fails the recurring-service check.
			Assert.Equal("Tipo de ordem incompatível com o tipo de entrada da nota!", Assert.Throws<Exception>(() => nota.VerificaOrdensDeComprasDeServicosRecorrentes()).Message);

			// A recurring-service order allows 5% over the month's forecast: 1000 × 1.05 = 1050,
			// so 1060 fails and 1050 passes.
			ordem = new OrdemDeCompraBO { Id = 3, TipoDeOrdem = "Serviços recorrentes", VariacaoPercentualPermitida = 5m };
			ordem.AdicionaItem(new OrdemDeCompraBO.ItemBO { Id = 70 });
			ordem.AdicionaParcela(new OrdemDeCompraBO.Parcela { MesDeReferencia = new DateTime(2024, 3, 1), Valor = 1000m });
			var entregas = new List<EntregaDeCompraBO> { new EntregaDeCompraBO { IdItemDeOrdemDeCompra = 70, MesDeReferencia = new DateTime(2024, 3, 1) } };
			repo.Setup(r => r.EntregasDeCompras.ListaEntregasDeItensDeOrdensDeCompras(It.IsAny<IEnumerable<int>>())).Returns(entregas);
			// With a recurring-service order, the quantity check now reports the type mismatch
			// instead.
			Assert.Equal("Tipo de ordem incompatível com o tipo de entrada da nota!", Assert.Throws<Exception>(() => nota.VerificaQuantidadesDaOrdemDeCompra()).Message);
			Assert.Equal("Valor superior à previsão financeira do mês!", Assert.Throws<Exception>(() => nota.VerificaOrdensDeComprasDeServicosRecorrentes()).Message);
			item.ValorFinalLiquido = 1050m;
			nota.VerificaOrdensDeComprasDeServicosRecorrentes();
			item.MesDeReferencia = new Nota.MesDeReferenciaBO { Mes = 4, Ano = 2024 };
			entregas[0].MesDeReferencia = new DateTime(2024, 4, 1);
			// Moving both the item and its delivery to month 4, which has no installment, gives
			// the missing-forecast error.
			Assert.Equal("A ordem de compra não possui previsão financeira para 04/2024!", Assert.Throws<Exception>(() => nota.VerificaOrdensDeComprasDeServicosRecorrentes()).Message);
			entregas.Add(new EntregaDeCompraBO { IdItemDeOrdemDeCompra = 70, MesDeReferencia = new DateTime(2024, 4, 1) });
			// With two month-4 deliveries for item 70, the duplicate error is expected even though
			// month 4 still lacks a forecast, so that check runs first.
			Assert.Equal("Serviço já lançado para o mês 4/2024!", Assert.Throws<Exception>(() => nota.VerificaOrdensDeComprasDeServicosRecorrentes()).Message);
		}

		[Fact]
		public void C1_65_ouvinte_le_o_item_da_ordem_novo()
		{
			var repo = Repos.Novo();
			// Each order lookup builds an order whose only item has the requested id, so the
			// loaded item's Id shows which id was used.
			repo.Setup(r => r.OrdensDeCompras.ConsultaOrdemPeloIdDoItem(It.IsAny<int>())).Returns((int id) => { var ordem = new OrdemDeCompraBO(); ordem.AdicionaItem(new OrdemDeCompraBO.ItemBO { Id = id }); return ordem; });
			var entrega = new EntregaDeCompraBO { Repositorio = repo.Object, IdItemDeOrdemDeCompra = 1 };
			Assert.Equal(1, entrega.ItemDeOrdemDeCompra.Id);
			var lidos = new List<int>();
			// The handler reads ItemDeOrdemDeCompra during the notification; a result of exactly
			// [2] means one notification per change, with the relation already reloaded when it
			// fires.
			entrega.PropertyChanged += (s, e) => { if (e.PropertyName == "ItemDeOrdemDeCompra") lidos.Add(entrega.ItemDeOrdemDeCompra.Id); };
			entrega.IdItemDeOrdemDeCompra = 2;
			Assert.Equal(new[] { 2 }, lidos);
		}

		[Fact]
		public void C1_66_dispensa_de_contas_a_pagar_por_lancamento_contabil_ou_transferencia()
		{
			var repo = Repo();
			var nota = NovaNota(repo);
			// With no accounting entry for the nota, the waiver is refused.
			Assert.Equal("Nota 1234 não contabilizada!", Assert.Throws<Exception>(() => nota.DispensaLancamentoEmContasAPagar()).Message);
			repo.Setup(r => r.LancamentosContabeis.Consulta("NotaFiscalDeFornecedor", 5)).Returns(new LancamentoContabilBO { Id = 90, Valor = 950m });
			nota = NovaNota(repo);
			var dispensa = nota.DispensaLancamentoEmContasAPagar();
			// The waiver takes the entry's id 90 and value 950, not the nota's 1000.
			Assert.Equal(new object[] { "LANCAMENTO CONTABIL", 90, 950m, 5 }, new object[] { dispensa.TipoDeIntegracao, dispensa.IdObjeto, dispensa.Valor, dispensa.IdNotaFiscal });
			nota.IdTipoDeEntrada = TipoDeEntradaVO.RemessaOuTransferencia.Id;
			dispensa = nota.DispensaLancamentoEmContasAPagar();
			// A remessa or transferência needs no entry: IdObjeto is 0 and the value is the nota's
			// 1000.
			Assert.Equal(new object[] { "REMESSA OU TRANSFERÊNCIA", 0, 1000m }, new object[] { dispensa.TipoDeIntegracao, dispensa.IdObjeto, dispensa.Valor });
			nota.Integracoes.Add(dispensa);
			// Once a waiver is among the integrations, a second one is refused; an existing
			// payable integration is refused with its own message below.
			Assert.Equal("Nota 1234 já dispensada!", Assert.Throws<Exception>(() => nota.DispensaLancamentoEmContasAPagar()).Message);
			nota = NovaNota(repo);
			nota.Integracoes.Add(new IntegracaoDeNotaFiscalDeFornecedorBO { TipoDeIntegracao = "CONTA A PAGAR" });
			Assert.Equal("Nota 1234 já lançada em contas a pagar!", Assert.Throws<Exception>(() => nota.DispensaLancamentoEmContasAPagar()).Message);
		}

		[Fact]
		public void C1_67_AcobertaCuponsFiscais_vincula_os_novos_e_solta_os_retirados()
		{
			var repo = Repo();
			var mantido = new Nota { Id = 21, IdNotaMae = 5 };
			var novo = new Nota { Id = 22 };
			var retirado = new Nota { Id = 23, IdNotaMae = 5 };
			repo.Setup(r => r.NotasFiscaisDeCompra.ListaNotas(It.IsAny<IEnumerable<int>>())).Returns(new List<Nota> { mantido, novo });
			// The currently covered list holds a separate instance for coupon 21, so the two lists
			// must be matched by Id.
			repo.Setup(r => r.NotasFiscaisDeCompra.ListaCuponsFiscaisAcobertados(5)).Returns(new List<Nota> { new Nota { Id = 21, IdNotaMae = 5 }, retirado });

			var alterados = NovaNota(repo).AcobertaCuponsFiscais(new Dto { Id = 5, CuponsFiscaisAcobertados = new List<Dto.CupomFiscal> { new Dto.CupomFiscal { Id = 21 }, new Dto.CupomFiscal { Id = 22 } } });

			// Only changed coupons come back: 22, newly covered, and 23, no longer requested.
			// Coupon 21 is in both lists and is left out.
			Assert.Equal(new[] { novo, retirado }, alterados);
			Assert.Equal(new int?[] { 5, null, 5 }, new[] { novo.IdNotaMae, retirado.IdNotaMae, mantido.IdNotaMae });
			// A DTO with Id 0 and no coupon list changes nothing.
			Assert.Empty(NovaNota(repo).AcobertaCuponsFiscais(new Dto { Id = 0 }));
		}

		[Fact]
		public void C1_68_conta_sped_do_item_pelo_debito_vinculado()
		{
			var repo = Fakes.Contabil(Repo());
			var lancamento = new LancamentoContabilBO { Repositorio = repo.Object };
			// Partidas are tied to nota items through IdVinculo: item 11 debits account 300 and
			// item 12 debits 301.
			lancamento.AdicionaPartida(new LancamentoContabilBO.Partida { IdContaContabil = 300, IdVinculo = 11, ValorDebito = 1m });
			lancamento.AdicionaPartida(new LancamentoContabilBO.Partida { IdContaContabil = 301, IdVinculo = 12, ValorDebito = 1m });
			repo.Setup(r => r.LancamentosContabeis.Consulta("NotaFiscalDeFornecedor", 5)).Returns(lancamento);
			var nota = NovaNota(repo);
			// The SPED account is the one debited by the partida linked to the given item id; an
			// id with no partida gives null.
			Assert.Equal(301, nota.ContaContabilSped(12).Id);
			Assert.Null(nota.ContaContabilSped(13));
		}

		[Theory]
		[InlineData("IRPJ", 210)]
		[InlineData("INSS", 215)]
		[InlineData("ISS", 0)]
		[InlineData("OUTRO", 0)]
		public void C1_69_credito_do_imposto_retido_pela_conta_parametrizada(string imposto, int codigo)
		{
			// Each parameter's account id is its reduced code plus 1, so the expected
			// IdContaContabil is codigo + 1. NomeDoTributo equals the tax name, so the historico
			// check cannot tell which of the two names is used.
			Func<int, ParametrosDasRetencoesDeImpostosDTO.Parametro> p = c => new ParametrosDasRetencoesDeImpostosDTO.Parametro { CodigoReduzidoDaConta = c, IdConta = c + 1, IdFornecedor = 99, NomeDoTributo = imposto };
			// IRPJ maps to the IR parameter and INSS to INSS. ISS has reduced code 0 and OUTRO has
			// no parameter, and both yield no partida.
			var parametros = new ParametrosDasRetencoesDeImpostosDTO { ParametroIR = p(210), ParametroINSS = p(215), ParametroISS = p(0) };
			var partida = new Nota.Retencao { NomeDoImposto = imposto, Valor = 15m }.GeraCreditoDeImpostoRetidoARecolher(parametros);
			if (codigo == 0) { Assert.Null(partida); return; }
			Assert.Equal(new object[] { codigo + 1, 99, 15m, "Retenção " + imposto }, new object[] { partida.IdContaContabil, partida.IdClienteFornecedor, partida.ValorCredito, partida.Historico });
		}

		[Fact]
		public void C1_70_indicadores_e_valores_derivados_da_nota()
		{
			var repo = Repo();
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametro("VERTICAL")).Returns("Agrícola");
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsBool("SPED_FISCAL_ICMS_IPI_ATIVADO")).Returns(true);
			// Weights: 10 in unit 3 at 50 kg gives 500, plus 7.5 in unit 2 at 1 kg; the 507.5 sum
			// is asserted as 507. Only the first item claims IPI credit, and only the second is
			// corrective maintenance of a fixed asset.
			var nota = NovaNota(repo,
				new Item { IdUnidade = 3, Quantidade = 10m, ValorIpi = 5m, GeraCreditoIpi = true, ValorNaoReembolsavel = 100m, ValorDesconto = 10m },
				new Item { IdUnidade = 2, Quantidade = 7.5m, ValorIpi = 5m, Destino = "Manutenção corretiva de ativo fixo", IdItemDeImobilizado = 9 });
			Assert.True(nota.IsCompra && nota.IsVerticalAgricola && nota.IsSpedAtivado);
			Assert.False(nota.IsFaturamentoAntecipado || nota.IsDevolucaoDeVenda);
			Assert.Equal(507, nota.PesoLiquido);
			Assert.Single(nota.ItensComIPIARecuperar);
			Assert.Single(nota.ManutencoesDeAtivoFixo);
			// With no integrations, the balance to integrate is the full 1000.
			Assert.Equal(1000m, nota.SaldoAIntegrar);
			Assert.Equal(0m, nota.ValorReembolsavel);
			nota.IdTipoDeEntrada = TipoDeEntradaVO.DespesasReembolsaveis.Id;
			// For reimbursable expenses the value is 1000 minus the 100 non-reimbursable part. The
			// fleet-management variant gives 910, which matches 900 plus the 10 discount.
			Assert.Equal(900m, nota.ValorReembolsavel);
			nota.IdTipoDeEntrada = TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas.Id;
			Assert.Equal(910m, nota.ValorReembolsavel);
			nota.IdTipoDeEntrada = TipoDeEntradaVO.DevolucaoDeVenda.Id;
			Assert.True(nota.IsDevolucaoDeVenda && nota.IsDeveGerarDispensaAutomaticaDeContasAPagar);
		}

		[Fact]
		public void C1_70_ouvinte_le_os_relacionados_novos()
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.ClientesFornecedores.Consulta(It.IsAny<int>())).Returns((int id) => new ClienteFornecedorBO { Id = id });
			repo.Setup(r => r.Empresas.ConsultaEmpresa(It.IsAny<int>())).Returns((int id) => new EmpresaBO { Id = id });
			repo.Setup(r => r.InscricoesEstaduais.Consulta(It.IsAny<int>())).Returns((int id) => new Domain.Vendas.InscricaoEstadualBO { Id = id });
			repo.Setup(r => r.NotasDeDebito.ConsultaNota(It.IsAny<int>())).Returns((int id) => new Domain.Servicos.NotaDeDebitoBO { Id = id });
			repo.Setup(r => r.UnidadesDeNegocio.ConsultaUnidade(It.IsAny<int>())).Returns((int id) => new UnidadeDeNegocioBO { Id = id });
			repo.Setup(r => r.Pesagens.ConsultaPesagem(It.IsAny<int>())).Returns((int id) => new PesagemBO { Id = id });
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.IsAny<int>())).Returns((int id) => new AnoAgricolaBO { Id = id });
			var nota = new Nota { Repositorio = repo.Object, IdFornecedor = 1, IdEmpresa = 1, IdInscricaoEstadual = 1, IdNotaDeDebito = 1, IdUnidadeDeNegocio = 1, IdPesagem = 1, IdAnoAgricola = 1, IdRemetente = 1 };
			// Keys are the property names each setter raises. Most are relation names, but the
			// debit-note and business-unit setters notify under their Id property names.
			var le = new Dictionary<string, Func<int>> {
				["Fornecedor"] = () => nota.Fornecedor.Id, ["Empresa"] = () => nota.Empresa.Id, ["InscricaoEstadual"] = () => nota.InscricaoEstadual.Id, ["IdNotaDeDebito"] = () => nota.NotaDeDebito.Id,
				["IdUnidadeDeNegocio"] = () => nota.UnidadeDeNegocio.Id, ["Pesagem"] = () => nota.Pesagem.Id, ["AnoAgricola"] = () => nota.AnoAgricola.Id, ["Remetente"] = () => nota.Remetente.Id };
			Assert.All(le.Values, id => Assert.Equal(1, id()));
			var lidos = new List<string>();
			// The expected list requires one matching notification per setter, in setter order,
			// with the related object already reloaded to id 2 when the handler reads it.
			nota.PropertyChanged += (s, e) => { if (le.ContainsKey(e.PropertyName)) lidos.Add(e.PropertyName + " " + le[e.PropertyName]()); };
			nota.IdFornecedor = 2; nota.IdEmpresa = 2; nota.IdInscricaoEstadual = 2; nota.IdNotaDeDebito = 2;
			nota.IdUnidadeDeNegocio = 2; nota.IdPesagem = 2; nota.IdAnoAgricola = 2; nota.IdRemetente = 2;
			Assert.Equal(le.Keys.Select(k => k + " 2"), lidos);
		}
	}
}
