/*
 * Tests NotaFiscalDeSaidaBO, the outgoing invoice. It covers the accounting entries the invoice
 * builds for sales, direct shipments and purchase returns, how items are validated against a grain
 * sale contract, how source fields share an item, and instalment validation. Each test builds a
 * fresh repository mock and an invoice from items. Entries are then flattened into account, debit,
 * credit and business unit tuples, so the postings can be compared as whole arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.PlanejamentoAgricola;
using Domain.Vendas;
using Moq;
using Xunit;
using Item = Domain.Vendas.NotaFiscalDeSaidaBO.Item;
using Lavoura = Domain.Vendas.NotaFiscalDeSaidaBO.LavouraDeOrigem;

namespace Domain.Tests.C6
{
	public class NotaFiscalDeSaidaBOTests
	{
		/// <summary>
		/// The posting rules given are attached to nature of operation 5. This lets the
		/// purchase-return tests supply debit accounts through the nature of operation.
		/// </summary>
		static Mock<IRepositorio> Repo(params NaturezaDeOperacaoBO.RegraDeContabilizacaoBO[] regras)
		{
			var repo = Fakes.Repo(new UsuarioBO { Id = 6, IdPerfil = 2 }).Contabil();
			var natureza = new NaturezaDeOperacaoBO { Descricao = "VENDA", IsContabilizavel = true };
			natureza.RegrasDeContabilizacao.AddRange(regras);
			repo.Setup(r => r.NaturezasDeOperacoes.Consulta(5)).Returns(natureza);
			repo.Setup(r => r.ClientesFornecedores.Consulta(9)).Returns(new ClienteFornecedorBO { Nome = "Cooperativa", IdContaCliente = 150 });
			repo.Setup(r => r.ItensDeEstoque.Consulta(50)).Returns(new ItemDeEstoqueBO { Id = 50, Nome = "Soja", IdGrupo = 8 });
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(8)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 100 });
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CMV")).Returns(new ContaContabilBO { Id = 600 });
			repo.Setup(r => r.Culturas.Consulta(3)).Returns(new CulturaBO { Id = 3, IdContaCulturasEmFormacao = 500 });
			repo.Setup(r => r.Fazendas.ConsultaFazenda(2)).Returns(new FazendaBO { IdUnidadeDeNegocio = 7 });
			foreach (var id in new[] { 61, 62 })
				repo.Setup(r => r.Lavouras.Consulta(id)).Returns(new LavouraBO { Id = id, IdCultura = 3, IdFazenda = 2 });
			return repo;
		}

		static NotaFiscalDeSaidaBO Nota(Mock<IRepositorio> repo, params Item[] itens)
		{
			// The net value is the sum of the item values, so the invoice total always matches its
			// items.
			var nota = new NotaFiscalDeSaidaBO { Id = 33, NumeroNotaFiscal = "1234", SerieNotaFiscal = "1", DataDeSaida = new DateTime(2024, 5, 20, 10, 0, 0), IdAnoAgricola = 24, IdEmpresa = 1,
				IdCliente = 9, IdNaturezaDeOperacao = 5, TipoDeNotaFiscal = 1, ValorLiquido = itens.Sum(i => i.ValorLiquido) }.Com(repo);
			nota.AdicionaItens(itens);
			return nota;
		}

		/// <summary>
		/// Every sale item credits account 400 under business unit 7, unless the caller replaces
		/// its coding afterwards.
		/// </summary>
		static Item Venda(decimal valor, string cst = null, decimal icms = 0, decimal icmsSt = 0)
			=> new Item { ValorLiquido = valor, CstIcms = cst, ValorIcms = icms, ValorIcmsSt = icmsSt, CodificacaoDoCredito = new CodificacaoContabilBO { IdContaContabil = 400, IdUnidadeDeNegocio = 7 } };

		static (int, decimal?, decimal?, int?)[] Partidas(LancamentoContabilBO l) => l.Partidas.Select(p => (p.IdContaContabil, p.ValorDebito, p.ValorCredito, p.IdUnidadeDeNegocios)).ToArray();

		[Fact]
		public void C6_02_ContabilizaVenda_debita_cliente_credita_receita_e_debita_retencoes()
		{
			Fakes.EmPtBr(() =>
			{
				// The second item has CST 10 and 50 of ICMS ST, which brings the entry total to
				// 1000 + 500 + 50 = 1550.
				var nota = Nota(Repo(), Venda(1000m), Venda(500m, "10", icmsSt: 50m));
				nota.AdicionaRetencao(new NotaFiscalDeSaidaBO.RetencaoBO { NomeDaRetencao = "Funrural", IdContaDebito = 160, Valor = 30m });
				nota.ValorTotalDasRetencoes = 30m;

				var lancamento = nota.ContabilizaVenda();

				Assert.Equal(("NF 1.234/1 - VENDA A Cooperativa", 1550m, new DateTime(2024, 5, 20)), (lancamento.Historico, lancamento.Valor.Value, lancamento.DataReferencia.Value));
				// Client account 150 is debited 1550 minus the 30 retention, giving 1520. Revenue
				// account 400 is credited the full 1550 under unit 7. Retention account 160 takes
				// the 30 as a debit, which keeps the entry balanced.
				Assert.Equal(new[] { (150, (decimal?)1520m, (decimal?)null, (int?)null), (400, null, 1550m, 7), (160, 30m, null, 7) }, Partidas(lancamento));
				Assert.Equal("RETENÇÃO FUNRURAL", lancamento.Partidas[2].Historico);
			});
		}

		[Fact]
		public void C6_02_ContabilizaVenda_com_impostos_debita_despesa_e_credita_provisao_de_cada_imposto()
		{
			var repo = Repo();
			// With tax posting switched on, each tax found on an item adds a pair of lines between
			// the tax's debit and credit accounts.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsBool("CONTABILIZAR_IMPOSTOS_NF_SAIDA")).Returns(true);
			repo.Setup(r => r.Impostos.ListaImpostos(1)).Returns(new List<ImpostoBO> { new ImpostoBO { Nome = "ICMS", IdContaContabilDebito = 170, IdContaContabilCredito = 180 } });

			var lancamento = Nota(repo, Venda(1000m, "10", icms: 120m, icmsSt: 50m)).ContabilizaVenda();

			// Trace: 1000 + 50 ST = 1050 for the client and revenue lines. ICMS 120 and then ST 50
			// each post a debit to 170 under unit 7 and a credit to 180 with no unit.
			Assert.Equal(new[] { (150, (decimal?)1050m, (decimal?)null, (int?)null), (400, null, 1050m, 7), (170, 120m, null, 7), (180, null, 120m, null), (170, 50m, null, 7), (180, null, 50m, null) }, Partidas(lancamento));
			repo.Setup(r => r.Impostos.ListaImpostos(1)).Returns(new List<ImpostoBO>());
			// When the company's tax list has no ICMS, the posting stops with this message instead
			// of skipping the tax.
			Assert.Equal("Imposto ICMS não encontrado!", Assert.Throws<Exception>(() => Nota(repo, Venda(1000m, icms: 120m)).ContabilizaVenda()).Message);
		}

		static Item ComLavouras(Mock<IRepositorio> repo)
		{
			// This item carries 1000 of value split between fields 61 and 62 by quantity (600 and
			// 400). In the base mock both fields belong to culture 3.
			var item = new Item { IdItem = 50, ValorLiquido = 1000m };
			item.Repositorio = repo.Object;
			item.AdicionaLavourasDeOrigem(new[] { new Lavoura { IdLavoura = 61, Quantidade = 600m }, new Lavoura { IdLavoura = 62, Quantidade = 400m } });
			return item;
		}

		[Fact]
		public void C6_03_embarque_direto_debita_cmv_pela_metade_e_credita_culturas_em_formacao_e_o_inverso_na_devolucao()
		{
			var repo = Repo();
			var nota = Nota(repo, ComLavouras(repo), Venda(300m));

			// The shipment entry totals 500, which is half of the 1000 item with source fields.
			// The plain 300 sale item adds nothing to it.
			var embarque = nota.ContabilizaEmbarqueDireto();
			var devolucao = nota.ContabilizaDevolucaoDeEmbarqueDireto();

			Assert.Equal(("Embarque Direto NF Saída", 500m), (embarque.Origem, embarque.Valor.Value));
			Assert.Equal(new[] { (600, (decimal?)500m, (decimal?)null, (int?)7), (500, null, 500m, null) }, Partidas(embarque));
			// The return is the same pair reversed: culture-in-formation account 500 is debited,
			// and cost account 600 is credited under unit 7.
			Assert.Equal(new[] { (500, (decimal?)500m, (decimal?)null, (int?)null), (600, null, 500m, 7) }, Partidas(devolucao));
		}

		[Fact]
		public void C6_03_embarque_direto_credita_cada_cultura_pela_sua_parte_da_metade()
		{
			var repo = Repo();
			// Field 62 is moved to culture 4, which has its own account, so the credit side of the
			// shipment splits between two accounts.
			repo.Setup(r => r.Culturas.Consulta(3)).Returns(new CulturaBO { Id = 3, IdContaCulturasEmFormacao = 1301 });
			repo.Setup(r => r.Culturas.Consulta(4)).Returns(new CulturaBO { Id = 4, IdContaCulturasEmFormacao = 1302 });
			repo.Setup(r => r.Lavouras.Consulta(62)).Returns(new LavouraBO { Id = 62, IdCultura = 4, IdFazenda = 2 });
			var item = ComLavouras(repo);
			item.ValorLiquido = 10000m;
			var nota = Nota(repo, item);

			// Half of 10000 is 5000. Field 61 holds 600 of the 1000 units, so account 1301 gets
			// 3000 and account 1302 gets 2000. The return entry reverses both.
			Assert.Equal(new[] { (600, (decimal?)5000m, (decimal?)null, (int?)7), (1301, null, 3000m, null), (1302, null, 2000m, null) }, Partidas(nota.ContabilizaEmbarqueDireto()));
			Assert.Equal(new[] { (1301, (decimal?)3000m, (decimal?)null, (int?)null), (1302, 2000m, null, null), (600, null, 5000m, 7) }, Partidas(nota.ContabilizaDevolucaoDeEmbarqueDireto()));
		}

		[Fact]
		public void C6_04_devolucao_de_compra_debita_pela_regra_da_natureza_e_credita_conta_do_item_ou_do_grupo()
		{
			// The first rule has no stock group and gives the debit account for the operation
			// value. The second is keyed to group 8 and gives the debit for stock movements.
			var repo = Repo(new NaturezaDeOperacaoBO.RegraDeContabilizacaoBO { IdContaDebitoDoValorDaOperacao = 150 }, new NaturezaDeOperacaoBO.RegraDeContabilizacaoBO { IdGrupoDeEstoque = 8, IdContaDebitoMovEstoque = 151 });
			var nota = Nota(repo, new Item { ValorLiquido = 300m, CodificacaoDoCredito = new CodificacaoContabilBO { IdContaContabil = 410 } }, new Item { IdItem = 50, IdLocalDeArmazenagem = 20, ValorLiquido = 700m });

			var lancamento = nota.ContabilizaDevolucaoDeCompra();

			Assert.Equal(1000m, lancamento.Valor);
			// The item without a stock id is debited to 150 and credited to its own coding 410.
			// Item 50, held in a storage location, is debited to 151 through its group rule and
			// credited to group 8's account 100.
			Assert.Equal(new[] { (150, (decimal?)300m, (decimal?)null), (151, 700m, null), (410, null, 300m), (100, null, 700m) }, lancamento.Partidas.Select(p => (p.IdContaContabil, p.ValorDebito, p.ValorCredito)));
			Assert.All(lancamento.Debitos, d => Assert.Equal(9, d.IdClienteFornecedor));

			// For the CST 10 item, the 50 of ST is added, so 550 is both debited and credited.
			var comSt = Nota(repo, Venda(500m, "10", icmsSt: 50m)).ContabilizaDevolucaoDeCompra();
			Assert.Equal(new[] { (150, (decimal?)550m, (decimal?)null), (400, null, 550m) }, comSt.Partidas.Select(p => (p.IdContaContabil, p.ValorDebito, p.ValorCredito)));
		}

		[Fact]
		public void C6_04_devolucao_de_compra_sem_regra_usa_conta_parametrizada_patrimonial()
		{
			var repo = Repo();
			Item Item() => new Item { ValorLiquido = 300m, Especificacoes = "Adubo", CodificacaoDoCredito = new CodificacaoContabilBO { IdContaContabil = 410 } };
			// Without a rule or a parameterised account the posting fails first. Next, an account
			// that has a DRE group is refused. Only the plain account 155 is accepted as the
			// debit.
			Assert.Equal("Conta contábil para débito da devolução não encontrada!", Assert.Throws<Exception>(() => Nota(repo, Item()).ContabilizaDevolucaoDeCompra()).Message);
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DEBITO_DEVOLUCOES_DE_COMPRAS")).Returns(new ContaContabilBO { Id = 155, Classificacao = "3.1", Nome = "Despesas", GrupoDoDRE = "DESPESAS" });
			Assert.Equal("A conta 3.1 - Despesas não pode ser utilizada para débito das devoluções de compras porque pertence ao plano de resultados!", Assert.Throws<Exception>(() => Nota(repo, Item()).ContabilizaDevolucaoDeCompra()).Message);
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DEBITO_DEVOLUCOES_DE_COMPRAS")).Returns(new ContaContabilBO { Id = 155 });
			Assert.Equal(155, Nota(repo, Item()).ContabilizaDevolucaoDeCompra().Debitos.Single().IdContaContabil);
			var semConta = Item();
			// A zero credit account id is reported, and the message names the item by its
			// Especificacoes.
			semConta.CodificacaoDoCredito.IdContaContabil = 0;
			Assert.Equal("Conta de crédito Adubo não informada!", Assert.Throws<Exception>(() => Nota(repo, semConta).ContabilizaDevolucaoDeCompra()).Message);
		}

		/// <summary>
		/// volumeNegociado sets the contract total. Two confirmed loads are mocked: 6000 on this
		/// invoice (33) and 30000 on invoice 20.
		/// </summary>
		static Mock<IRepositorio> RepoComContrato(int volumeNegociado, bool obrigatorio = true)
		{
			var repo = Repo();
			// The flag is set on the object that the mock returns for nature 5, so later lookups
			// of Consulta(5) see the change.
			repo.Object.NaturezasDeOperacoes.Consulta(5).IsContratoDeVendaObrigatorio = obrigatorio;
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(3)).Returns(new UnidadeDeMedidaBO { Abreviatura = "SC", FatorDeConversaoParaKg = 60m });
			repo.Setup(r => r.ContratosDeVendaDeGraos.Consulta(70)).Returns(new ContratoDeVendaDeGraosBO { Id = 70, Tipo = Constants.Constants.TipoDeContratoDeVendaDeGraos.PrecoFixo, PrecoDeVenda = 90m, Criterio = "DESTINO", VolumeNegociado = volumeNegociado });
			repo.Setup(r => r.ContratosDeVendaDeGraos.ListaCargasConfirmadas(70)).Returns(new List<ContratoDeVendaDeGraosBO.CargaConfirmada> {
				new ContratoDeVendaDeGraosBO.CargaConfirmada { TipoDeDocumento = "NF Saída", IdDocumento = 33, Quantidade = 6000m }, new ContratoDeVendaDeGraosBO.CargaConfirmada { TipoDeDocumento = "NF Saída", IdDocumento = 20, Quantidade = 30000m } });
			return repo;
		}

		/// <summary>
		/// 100 units of SC, each converting to 60 kg, linked to contract 70 whose price is 90.
		/// </summary>
		static Item Graos(decimal valorUnitario) => new Item { IdItem = 50, Especificacoes = "SOJA", IdUnidadeDeMedida = 3, Quantidade = 100m, ValorUnitario = valorUnitario, IdContratoDeVendaDeGraos = 70,
			CodificacaoDoCredito = new CodificacaoContabilBO { IdContaContabil = 400, IdUnidadeDeNegocio = 7 } };

		[Fact]
		public void C6_05_Valida_lista_os_erros_do_item()
		{
			var repo = RepoComContrato(36000);
			var vazio = new Item();
			var nota = Nota(repo, vazio);
			var n = Environment.NewLine;
			// An empty item collects every error, each followed by a newline, into one exception
			// rather than stopping at the first error.
			Assert.Equal("Item de estoque inválido!" + n + "Especificação inválida!" + n + "Unidade de medida inválida!" + n + "Conta de crédito não informada!" + n + "Contrato de venda não informado!" + n,
				Assert.Throws<Exception>(() => vazio.Valida("Agrícola", nota)).Message);

			var graos = Graos(90m);
			Nota(repo, graos);
			// A grain item at the contract price passes with a volume of 36000. Invoice 20's 30000
			// plus this item's 100 × 60 = 6000 just fits, which shows the invoice's own confirmed
			// load is not counted twice.
			graos.Valida("Agrícola", graos.Nota);
			var semCentro = Graos(90m);
			// Account 401 belongs to a DRE group, so the item now also needs a cost centre.
			semCentro.CodificacaoDoCredito.IdContaContabil = 401;
			repo.Setup(r => r.ContasContabeis.ConsultaConta(401)).Returns(new ContaContabilBO { Id = 401, GrupoDoDRE = "DESPESAS" });
			Nota(repo, semCentro);
			Assert.Equal("Centro de custo não informado!" + n, Assert.Throws<Exception>(() => semCentro.Valida("Agrícola", semCentro.Nota)).Message);
		}

		[Theory]
		[InlineData(95, 36000, 880, "O preço unitário informado difere do preço que consta no contrato!")]
		[InlineData(90, 35999, 988, "Quantidade superior ao saldo a entregar do contrato!")]
		public void C6_05_Valida_confere_preco_e_saldo_do_contrato_salvo_permissao(int valorUnitario, int volumeNegociado, int permissao, string erro)
		{
			var repo = RepoComContrato(volumeNegociado);
			var item = Graos(valorUnitario);
			Nota(repo, item);
			Assert.Equal(erro + Environment.NewLine, Assert.Throws<Exception>(() => item.Valida("Agrícola", item.Nota)).Message);
			// Granting the permission given in each row suppresses that row's error, and the same
			// call then passes.
			repo.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(2, permissao)).Returns(new PermissaoPorFuncionalidadeBO());
			item.Valida("Agrícola", item.Nota);
		}

		[Fact]
		public void C6_06_lavouras_de_origem_repartem_100_por_cento_pela_quantidade()
		{
			var item = new Item { Id = 8 };
			var lavouras = new[] { new Lavoura { Quantidade = 1m }, new Lavoura { Quantidade = 1m }, new Lavoura { Quantidade = 1m } };
			item.AdicionaLavourasDeOrigem(lavouras);
			// Three equal quantities give 33.33 each, and the last one absorbs the rounding so the
			// shares sum to 100.
			Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, item.LavourasDeOrigem.Select(l => l.Percentagem));
			Assert.All(lavouras, l => Assert.Equal(8, l.IdItemDeNota));
			item.RemoveLavouraDeOrigem(lavouras[0]);
			// Removing one field re-divides the remaining shares as 50 each.
			Assert.Equal(new[] { 50m, 50m }, item.LavourasDeOrigem.Select(l => l.Percentagem));
			item.Id = 9;
			// IdItemDeNota follows the item's Id after the Id changes.
			Assert.Equal(9, lavouras[2].IdItemDeNota);
			item.RemoveLavourasDeOrigem(item.LavourasDeOrigem.ToList());
			Assert.Empty(item.LavourasDeOrigem);
		}

		[Fact]
		public void C6_07_duplicata_exige_vencimento_valido_e_valor_positivo()
		{
			var n = Environment.NewLine;
			// An unset due date and a zero principal are reported together in one message.
			Assert.Equal("Vencimento incorreto!" + n + "Valor incorreto!" + n, Assert.Throws<Exception>(() => new NotaFiscalDeSaidaBO.Duplicata().Valida()).Message);
			Assert.Equal("Valor incorreto!" + n, Assert.Throws<Exception>(() => new NotaFiscalDeSaidaBO.Duplicata { DataVencimento = new DateTime(2024, 6, 1) }.Valida()).Message);
			new NotaFiscalDeSaidaBO.Duplicata { DataVencimento = new DateTime(2024, 6, 1), ValorPrincipal = 10m }.Valida();
		}
	}
}
