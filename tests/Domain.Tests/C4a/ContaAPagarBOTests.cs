/*
 * Tests ContaAPagarBO, the payable account, across several areas: loading from an entity or a
 * payroll tax, settlement and cancellation arithmetic on Valor, and due-date rules. It also covers
 * the balance due, interest-provision entries, foreign-currency documents, exchange-variation
 * entries and consolidation. The Conta helper gives a fixed payable (id 3, supplier 9, issued
 * 2024-03-01, due 2024-05-10, 1000). Repo stubs the supplier name, the provision lines of payable
 * 3, and the two parameterised variation accounts that the accounting tests depend on. The traced
 * amounts fit Valor = principal + fine + other additions + interest paid + provisioned interest +
 * exchange variation − discounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C4a
{
	public class ContaAPagarBOTests
	{
		/// <summary>
		/// Without an argument the payable has no repository. Valor equals the principal, so later
		/// sums start with no additions.
		/// </summary>
		static ContaAPagarBO Conta(Mock<IRepositorio> repo = null) => new ContaAPagarBO { Id = 3, Repositorio = repo?.Object, IdFornecedor = 9, IdEmpresa = 1, IdAnoAgricola = 2, NumeroDocumento = "NF 77",
			DataEmissao = new DateTime(2024, 3, 1), DataVencimento = new DateTime(2024, 5, 10), DataFluxoDeCaixa = new DateTime(2024, 5, 10), ValorPrincipal = 1000, Valor = 1000, Tipo = "Titulo" };

		/// <summary>
		/// The variation accounts are looked up by parameter name: 70 for expenses to realise and
		/// 71 for revenues to realise. C4_33 and C4_34 expect 70 when the variation raises the debt
		/// and 71 when it lowers it.
		/// </summary>
		static Mock<IRepositorio> Repo(params ProvisaoContabilDeContaAPagarDTO[] provisoes)
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.ClientesFornecedores.Consulta(9)).Returns(new ClienteFornecedorBO { Id = 9, Nome = "ACME" });
			repo.Setup(r => r.ContasAPagar.ListaProvisoesContabeis(3)).Returns(provisoes.ToList());
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL")).Returns(Fakes.Conta(70));
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL")).Returns(Fakes.Conta(71));
			return repo;
		}

		/// <summary>
		/// The cost centre is account + 100, so provisions on 40, 41 and 42 expect credits on
		/// centres 140, 141 and 142. Every provision points at entry 88, which C4_34 loads as the
		/// original entry.
		/// </summary>
		static ProvisaoContabilDeContaAPagarDTO Provisao(int conta, decimal valor) => new ProvisaoContabilDeContaAPagarDTO { IdContaContabil = conta, Valor = valor, IdLancamento = 88, IdCentroDeCusto = conta + 100 };

		[Fact]
		public void C4_26_carrega_da_entidade()
		{
			var conta = new ContaAPagarBO();
			conta.Atualiza(new Domain.entity.ContaAPagar { CodigoDeBarras = "123", DataVencimento = new DateTime(2024, 5, 10), IdFornecedor = 9, IdMoeda = 2, NumeroParcela = "1/2", Tipo = "Titulo",
				Valor = 1080, ValorPrincipal = 1000, ValorDaMulta = 20, ValorDosJurosPagos = 70, ValorDosDescontos = 10, IdContratoDeFinanciamento = 4 });

			// Comparing object arrays shows every field in a single failure. The decimals need the
			// m suffix, or the boxed ints would not equal the boxed decimals.
			Assert.Equal(new object[] { "123", new DateTime(2024, 5, 10), 9, 2, "1/2", "Titulo", 1080m, 1000m, 20m, 70m, 10m, 4 },
				new object[] { conta.CodigoDeBarras, conta.DataVencimento, conta.IdFornecedor, conta.IdMoeda, conta.NumeroParcela, conta.Tipo, conta.Valor, conta.ValorPrincipal, conta.ValorDaMulta, conta.ValorDosJurosPagos, conta.ValorDosDescontos, conta.IdContratoDeFinanciamento });
		}

		[Fact]
		public void C4_27_cria_do_tributo_sobre_folha()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("ID_FORNECEDOR_TRIBUTO_SOBRE_FOLHA")).Returns(15);
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(new DateTime(2024, 4, 5))).Returns(new AnoAgricolaBO { Id = 2 });
			var tributo = new TributoSobreFolhaBO { Id = 31, Repositorio = repo.Object, IdEmpresa = 1, AnoDeCompetencia = 2024, MesDeCompetencia = 3,
				DataDeLancamento = new DateTime(2024, 4, 5), DataDeVencimento = new DateTime(2024, 4, 20), Valor = 2500 };
			var conta = new ContaAPagarBO { Repositorio = repo.Object, ValorDaMulta = 10 };

			// The fine of 10 already on the payable is kept, so Valor is 2500 + 10 = 2510. The
			// note uses competence 03/2024, the year is looked up by the posting date 2024-04-05,
			// and the supplier comes from parameter value 15.
			conta.Atualiza(tributo);

			Assert.Equal("TRIBUTOS S/FOLHA DE PGTO REF. 03/2024", conta.Observacoes);
			Assert.Equal(new object[] { 5, 15, 2, 1, 31, "Tributo Sobre Folha", "Titulo", "Boleto", 1 },
				new object[] { conta.CodigoDoTipoDeDocumento, conta.IdFornecedor, conta.IdAnoAgricola, conta.IdEmpresa, conta.IdOrigem, conta.Origem, conta.Tipo, conta.FormaDeCobranca, conta.IdMoeda });
			Assert.Equal(new DateTime(2024, 4, 20), conta.DataVencimento);
			Assert.Equal(new DateTime(2024, 4, 20), conta.DataFluxoDeCaixa);
			Assert.Equal(2500m, conta.ValorPrincipal);
			Assert.Equal(2510m, conta.Valor);
		}

		[Fact]
		public void C4_28_baixa_por_compensacao_recalcula_o_valor()
		{
			var conta = Conta();
			conta.ValorDosJurosProvisionados = 50;
			// Valor is 1000 + 20 + 5 − 30 + 15 + 12 = 1022. The 50 provisioned is written off by
			// ValorBaixaProvisaoJuros 50, leaving 0.
			conta.Atualiza(new CompensacaoDeContasAPagarDTO.Baixa { ValorDaMulta = 20, ValorDeOutrosAcrescimos = 5, ValorDosDescontos = 30, ValorDosJuros = 15, ValorBaixaProvisaoJuros = 50, ValorDaVariacaoCambial = 12 });

			Assert.Equal(new[] { 20m, 5m, 30m, 15m, 0m, 12m }, new[] { conta.ValorDaMulta, conta.ValorDeOutrosAcrescimos, conta.ValorDosDescontos, conta.ValorDosJurosPagos, conta.ValorDosJurosProvisionados, conta.ValorDaVariacaoCambial });
			Assert.Equal(1022m, conta.Valor);
		}

		[Fact]
		public void C4_28_cancela_pagamento_parcial_ou_total()
		{
			var conta = Conta();
			conta.Atualiza(new CompensacaoDeContasAPagarDTO.Baixa { ValorDaMulta = 20, ValorDosDescontos = 30, ValorDosJuros = 15, ValorBaixaProvisaoJuros = 0 });
			// A partial cancel subtracts the payment's fine, discounts and interest (20−20, 30−10,
			// 15−5) and adds back the provision write-off of 8. Valor becomes 1000 + 0 − 20 + 10 +
			// 8 = 998.
			conta.CancelaPagamento(new PagamentoDeTituloBO { ValorPrincipal = 400, ValorDaMulta = 20, ValorDosDescontos = 10, ValorDosJuros = 5, ValorBaixaProvisaoJuros = 8 });
			Assert.Equal(new[] { 0m, 20m, 10m, 8m }, new[] { conta.ValorDaMulta, conta.ValorDosDescontos, conta.ValorDosJurosPagos, conta.ValorDosJurosProvisionados });
			Assert.Equal(998m, conta.Valor);

			// A payment equal to the whole principal zeroes fine, discounts and interest paid,
			// even though this payment carries none of them. The provision still grows by 2 to 10,
			// so Valor is 1010.
			conta.CancelaPagamento(new PagamentoDeTituloBO { ValorPrincipal = 1000, ValorBaixaProvisaoJuros = 2 });
			Assert.Equal(new[] { 0m, 0m, 0m, 10m }, new[] { conta.ValorDaMulta, conta.ValorDosDescontos, conta.ValorDosJurosPagos, conta.ValorDosJurosProvisionados });
			Assert.Equal(1010m, conta.Valor);

			// The same rule from a clean payable: only the 300 provision comes back, giving 10300.
			var paga = new ContaAPagarBO { ValorPrincipal = 10000, Valor = 10000 };
			paga.CancelaPagamento(new PagamentoDeTituloBO { ValorPrincipal = 10000, ValorBaixaProvisaoJuros = 300 });
			Assert.Equal((300m, 10300m), (paga.ValorDosJurosProvisionados, paga.Valor));
		}

		[Fact]
		public void C4_29_altera_vencimento_fluxo_de_caixa_e_codigo_de_barras()
		{
			var conta = Conta();
			// The due date and cash-flow date were equal, so the cash-flow date follows the new
			// due date. A due date before the 2024-03-01 issue is rejected.
			conta.AlteraDataDeVencimento(new DateTime(2024, 6, 1));
			Assert.Equal(new DateTime(2024, 6, 1), conta.DataFluxoDeCaixa);
			Assert.Equal("Vencimento inferior à data de emissão!", Assert.Throws<Exception>(() => conta.AlteraDataDeVencimento(new DateTime(2024, 2, 1))).Message);

			conta.AlteraDataDoFluxoDeCaixa(new DateTime(2024, 6, 20));
			// With cash flow on 06-20, moving the due date from 06-01 to 06-10 leaves cash flow
			// alone. Moving it to 07-01 carries cash flow forward to 07-01. This overload also
			// checks the stated original due date.
			conta.AlteraDataDeVencimento(new AlteracaoDeVencimentoDTO { DataVencimentOriginal = new DateTime(2024, 6, 1), DataVencimentoProposta = new DateTime(2024, 6, 10) });
			Assert.Equal(new DateTime(2024, 6, 10), conta.DataVencimento);
			Assert.Equal(new DateTime(2024, 6, 20), conta.DataFluxoDeCaixa);
			conta.AlteraDataDeVencimento(new AlteracaoDeVencimentoDTO { DataVencimentOriginal = new DateTime(2024, 6, 10), DataVencimentoProposta = new DateTime(2024, 7, 1) });
			Assert.Equal(new DateTime(2024, 7, 1), conta.DataFluxoDeCaixa);
			// The due date is now 07-01, so a stated original of 06-10 fails.
			Assert.Equal("A data de vencimento original não confere!", Assert.Throws<Exception>(() => conta.AlteraDataDeVencimento(new AlteracaoDeVencimentoDTO { DataVencimentOriginal = new DateTime(2024, 6, 10) })).Message);
			Assert.Equal("Data do fluxo de caixa inferior à data de emissão!", Assert.Throws<Exception>(() => conta.AlteraDataDoFluxoDeCaixa(new DateTime(2024, 1, 1))).Message);

			// Storing a barcode turns "Depósito" into "Boleto", but "Boleto instr. cart." is kept
			// as it is.
			conta.FormaDeCobranca = "Depósito";
			conta.AtualizaCodigoDeBarras("2379");
			Assert.Equal("Boleto", conta.FormaDeCobranca);
			conta.FormaDeCobranca = "Boleto instr. cart.";
			conta.AtualizaCodigoDeBarras("2380");
			Assert.Equal(new[] { "Boleto instr. cart.", "2380" }, new[] { conta.FormaDeCobranca, conta.CodigoDeBarras });
		}

		[Fact]
		public void C4_30_saldo_a_pagar_desconta_pagamentos()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.PagamentosDeTitulos.ListaPagamentosDoTitulo(3)).Returns(new List<PagamentoDeTituloBO> { new PagamentoDeTituloBO { ValorPago = 300 }, new PagamentoDeTituloBO { ValorPago = 250.5m } });

			// The balance is 1000 − 300 − 250.5 = 449.5, from the ValorPago of the payments the
			// repository lists. That list must also go through Associa.
			Assert.Equal(449.5m, Conta(repo).SaldoAPagar);
			repo.Verify(r => r.Associa(It.IsAny<IEnumerable<PagamentoDeTituloBO>>()));
		}

		[Fact]
		public void C4_31_ajusta_provisao_e_contabiliza_juros_substituindo_as_partidas()
		{
			var repo = Repo(Provisao(40, 300), Provisao(41, 300), Provisao(42, 300));
			var existente = new LancamentoContabilBO { Id = 5 };
			existente.Debite(1, 50);
			existente.Credite(2, 50);
			repo.Setup(r => r.LancamentosContabeis.Consulta("ProvisaoDeJuros", 3)).Returns(existente);
			var conta = Conta(repo);

			// Raises Valor to 1100. A further −101 would leave the provision at −1, so it is
			// refused.
			conta.AjustaProvisaoDeJuros(100);
			Assert.Equal("Provisão de juros negativa!", Assert.Throws<Exception>(() => conta.AjustaProvisaoDeJuros(-101)).Message);
			Assert.Equal(1100m, conta.Valor);

			// The history prints the due date, so this runs under pt-BR to get 10/05/2024.
			Fakes.EmPtBr(() =>
			{
				// The argument is the debit account, 60. The stored entry for ProvisaoDeJuros/3 is
				// reused and its old lines replaced. The 100 provision is credited to supplier 9,
				// split over the three equal provisions as 33.33, 33.33 and the rounding rest
				// 33.34.
				var l = conta.ContabilizaProvisaoDeJuros(60);
				Assert.Same(existente, l);
				Assert.Equal("PROVISÃO DE JUROS A PAGAR A ACME VENCIMENTO 10/05/2024", l.Historico);
				Assert.Equal(new object[] { "ProvisaoDeJuros", 3, 100m, new DateTime(2024, 3, 1) }, new object[] { l.Origem, l.IdOrigem, l.Valor, l.DataReferencia });
				Assert.Equal(60, l.Debitos.Single().IdContaContabil);
				Assert.Equal(new decimal?[] { 33.33m, 33.33m, 33.34m }, l.Creditos.Select(c => c.ValorCredito));
				Assert.Equal(new int?[] { 140, 141, 142 }, l.Creditos.Select(c => c.IdCentroDeCustos));
				Assert.All(l.Creditos, c => Assert.Equal(9, c.IdClienteFornecedor));
			});
		}

		[Fact]
		public void C4_31_contabiliza_juros_pela_classificacao_reaproveitando_debitos()
		{
			var repo = Repo(Provisao(40, 500));
			var existente = new LancamentoContabilBO();
			var debitoAntigo = existente.Debite(1, 50);
			existente.Credite(2, 50);
			repo.Setup(r => r.LancamentosContabeis.Consulta("ProvisaoDeJuros", 3)).Returns(existente);
			var conta = Conta(repo);
			conta.AjustaProvisaoDeJuros(100);

			// The debits split 100 by item weight over ValorTotal 3: 100×1/3 = 33.33 and 100×2/3 =
			// 66.67. The existing entry's first debit object is kept, moved to account 61 and
			// given rural property 7. One credit of 100 remains because there is a single
			// provision.
			var l = conta.ContabilizaProvisaoDeJuros(new ClassificacaoContabilDTO { ValorTotal = 3, Itens = new List<ClassificacaoContabilDTO.Item>
				{ new ClassificacaoContabilDTO.Item { IdContaContabil = 61, Valor = 1, IdImovelRural = 7 }, new ClassificacaoContabilDTO.Item { IdContaContabil = 62, Valor = 2, IdUnidadeDeNegocio = 4 } } });

			Assert.Equal(3, l.Partidas.Count);
			Assert.Same(debitoAntigo, l.Debitos[0]);
			Assert.Equal(new[] { 61, 62 }, l.Debitos.Select(d => d.IdContaContabil));
			Assert.Equal(new decimal?[] { 33.33m, 66.67m }, l.Debitos.Select(d => d.ValorDebito));
			Assert.Equal(7, debitoAntigo.IdImovelRural);
			Assert.Equal(100m, l.Creditos.Single().ValorCredito);
		}

		[Fact]
		public void C4_32_cria_e_atualiza_documento_em_moeda_estrangeira()
		{
			var conta = Conta();
			// The foreign amounts are 200 principal and 10 interest, so the total is 210. The
			// principal is 200×5 = 1000 at the initial rate and 200×5.25 = 1050 at the final rate.
			// The variation is 210×0.25 = 52.5, of which interest is 10×0.25 = 2.5.
			conta.CriaDocumentoEmMoedaEstrangeira(new DocumentoEmMoedaEstrangeiraDTO { IdMoeda = 2, TaxaDeCambioInicial = 5, TaxaDeCambioFinal = 5.25m, SituacaoDoCambio = new DocumentoEmMoedaEstrangeiraDTO.SituacaoDoCambioDTO { Id = 1 } }, 200, 10);
			var doc = conta.DocumentoEmMoedaEstrangeira;
			Assert.Equal(new[] { 210m, 1000m, 1050m, 52.5m, 2.5m }, new[] { doc.ValorTotal, doc.ValorPrincipalAoCambioInicial, doc.ValorPrincipalAoCambioFinal, doc.ValorDaVariacaoCambialTotal, doc.ValorDaVariacaoCambialDosJuros });
			// The document's IdDocumento follows the payable's Id after creation.
			conta.Id = 8;
			Assert.Equal(8, doc.IdDocumento);

			var repo = Fakes.Repo();
			// With no stored document, one is created: currency 2, situation 1, and final rate and
			// date from the latest quote (5.5 on 2024-03-04). The initial date is the issue date,
			// and the principal variation is 100×(5.5−5) = 50 at initial rate 5.
			repo.Setup(r => r.DocumentosEmMoedaEstrangeira.Consulta("Conta a Pagar", 3)).Returns((DocumentoEmMoedaEstrangeiraBO)null);
			repo.Setup(r => r.Moedas.ConsultaMoeda(2)).Returns(new MoedaBO { Id = 2 });
			repo.Setup(r => r.ValoresDeMoedas.ConsultaUltimoValor(2)).Returns(new ValorDeMoedaBO { Data = new DateTime(2024, 3, 4), ValorVenda = 5.5m });
			var nova = Conta(repo);
			nova.IdMoeda = 2;
			nova.ValorPrincipal = 100;
			nova.AtualizaDocumentoEmMoedaEstrangeira(5);
			var criado = nova.DocumentoEmMoedaEstrangeira;
			Assert.Equal(new object[] { "Conta a Pagar", 3, 2, 1, new DateTime(2024, 3, 4), 5.5m, new DateTime(2024, 3, 1), 50m },
				new object[] { criado.TipoDeDocumento, criado.IdDocumento, criado.IdMoeda, criado.IdSituacaoDoCambio, criado.DataDoCambioFinal, criado.TaxaDeCambioFinal, criado.DataDoCambioInicial, criado.ValorDaVariacaoCambialDoPrincipal });

			// Once the situation is 2, calling again with 6 keeps the initial rate at 5.
			criado.IdSituacaoDoCambio = 2;
			nova.AtualizaDocumentoEmMoedaEstrangeira(6);
			Assert.Equal(5m, criado.TaxaDeCambioInicial);
		}

		[Theory]
		[InlineData(150, 70, 100, null)]
		[InlineData(-50, 71, null, 100)]
		public void C4_33_variacao_cambial_a_realizar(decimal variacaoTotal, int contaVc, int? debitoVc, int? creditoVc)
		{
			// The provisions are 300 on account 40 and 1000 on account 45. The entry is expected
			// on 45, with supplier 9. One payment has already realised 50 of the variation.
			var repo = Repo(Provisao(40, 300), Provisao(45, 1000));
			repo.Setup(r => r.PagamentosDeTitulos.ListaPagamentosDoTitulo(3)).Returns(new List<PagamentoDeTituloBO> { new PagamentoDeTituloBO { ValorDaVariacaoCambial = 50 } });
			var conta = Conta(repo);
			conta.ValorDaVariacaoCambial = variacaoTotal;

			// For 150, 150 − 50 = 100 remains, so the entry debits 70 and credits the supplier.
			// For −50, −50 − 50 = −100 is posted as 100 the other way, debiting the supplier and
			// crediting 71.
			var l = conta.ContabilizaVariacaoCambialARealizar();

			Assert.Equal(100m, l.Valor);
			Assert.Equal("VARIAÇÃO CAMBIAL A REALIZAR REF.CONTA A PAGAR A ACME NF 77", l.Historico);
			Assert.Equal(new object[] { contaVc, (decimal?)debitoVc, (decimal?)creditoVc }, new object[] { l.Partidas[0].IdContaContabil, l.Partidas[0].ValorDebito, l.Partidas[0].ValorCredito });
			Assert.Equal(new object[] { 45, 9, (decimal?)creditoVc, (decimal?)debitoVc }, new object[] { l.Partidas[1].IdContaContabil, l.Partidas[1].IdClienteFornecedor, l.Partidas[1].ValorDebito, l.Partidas[1].ValorCredito });

			// A total equal to the variation already paid leaves nothing to realise, so no entry
			// is made.
			conta.ValorDaVariacaoCambial = 50;
			Assert.Null(conta.ContabilizaVariacaoCambialARealizar());
		}

		/// <summary>
		/// The stored document has principal 1000, interest 50 and initial rate 5. The flag decides
		/// whether the interest variation enters the entry.
		/// </summary>
		static Mock<IRepositorio> RepoDeReavaliacao(bool comJuros)
		{
			var repo = Repo(Provisao(45, 1000));
			repo.Setup(r => r.DocumentosEmMoedaEstrangeira.Consulta("Conta a Pagar", 3)).Returns(new DocumentoEmMoedaEstrangeiraBO { ValorPrincipal = 1000, ValorDosJuros = 50, TaxaDeCambioInicial = 5 });
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsBool("CONTABILIZAR_PROVISOES_DE_JUROS_A_PAGAR")).Returns(comJuros);
			return repo;
		}

		[Fact]
		public void C4_34_reavalia_e_cria_lancamento_de_variacao_contra_o_fornecedor_original()
		{
			var repo = RepoDeReavaliacao(false);
			var original = new LancamentoContabilBO { DataReferencia = DateTime.Today.AddDays(-30) };
			original.Debite(80, 5000);
			original.Credite(45, 5000).IdClienteFornecedor = 9;
			repo.Setup(r => r.LancamentosContabeis.Consulta(88)).Returns(original);
			var conta = Conta(repo);
			conta.IdMoeda = 2;
			conta.ValorPrincipal = 5000;

			// At rate 5.2 against 5, the principal gives 1000×0.2 = 200 and the interest 50×0.2 =
			// 10, a total of 210, so Valor is 5000 + 210 = 5210. With the flag off the entry
			// carries only the 200: it debits 70 and credits account 45 with supplier 9, both
			// taken from original entry 88.
			var l = conta.AtualizaVariacaoCambialARealizar(DateTime.Today, 5.2m, null);

			Assert.Equal(new[] { 200m, 10m, 210m, 5210m }, new[] { conta.ValorDaVariacaoCambialDoPrincipalARealizar, conta.ValorDaVariacaoCambialDosJurosARealizar, conta.ValorDaVariacaoCambial, conta.Valor });
			Assert.Equal(200m, l.Valor);
			Assert.Equal(new object[] { 70, 200m, 45, 9, 200m }, new object[] { l.Debitos.Single().IdContaContabil, l.Debitos.Single().ValorDebito, l.Creditos.Single().IdContaContabil, l.Creditos.Single().IdClienteFornecedor, l.Creditos.Single().ValorCredito });

			conta.ValorDaVariacaoCambialPaga = -300; // variação total negativa, a realizar positiva
			l = conta.AtualizaVariacaoCambialARealizar(DateTime.Today, 5.2m, null);
			Assert.Equal(new object[] { 70, 200m, 45, 200m }, new object[] { l.Debitos.Single().IdContaContabil, l.Debitos.Single().ValorDebito, l.Creditos.Single().IdContaContabil, l.Creditos.Single().ValorCredito });
		}

		[Fact]
		public void C4_34_atualiza_lancamento_de_variacao_existente_ou_nada_na_previsao()
		{
			var repo = RepoDeReavaliacao(true);
			var conta = Conta(repo);
			conta.IdMoeda = 2;
			var existente = new LancamentoContabilBO();
			var vc = existente.Debite(70, 10);
			var fornecedor = existente.Credite(45, 10);
			fornecedor.IdClienteFornecedor = 9;

			// At rate 4.9 the principal gives −100 and the interest −5, which is included because
			// the flag is on, so the amount is 105. The given entry is reused with its sides
			// swapped: the variation line moves to 71 as a credit of 105, and the supplier line
			// becomes a debit of 105.
			Assert.Same(existente, conta.AtualizaVariacaoCambialARealizar(DateTime.Today, 4.9m, existente));

			Assert.Equal(105m, existente.Valor);
			Assert.Equal(new object[] { 71, null, 105m }, new object[] { vc.IdContaContabil, vc.ValorDebito, vc.ValorCredito });
			Assert.Equal(new object[] { 105m, null }, new object[] { fornecedor.ValorDebito, fornecedor.ValorCredito });

			// For a forecast the variation is still recomputed (5.1 gives +105), but no entry is
			// returned.
			conta.Tipo = "Previsao";
			Assert.Null(conta.AtualizaVariacaoCambialARealizar(DateTime.Today, 5.1m, existente));
			Assert.Equal(105m, conta.ValorDaVariacaoCambial);
		}

		[Fact]
		public void C4_35_consolida_contas_zerando_as_demais()
		{
			var conta = Conta();
			var outra = new ContaAPagarBO { Valor = 520, ValorPrincipal = 500, ValorDaMulta = 20, ValorDosDescontos = 5, ValorDosJurosPagos = 5, ValorDaVariacaoCambial = 3, ValorDosJurosProvisionados = 1, ValorDeOutrosAcrescimos = 2 };

			// The totals add up field by field: Valor 1000 + 520 + 80 = 1600 and principal 1000 +
			// 500 + 80 = 1580. The merged payables are then zeroed.
			conta.Consolida(new[] { outra, new ContaAPagarBO { Valor = 80, ValorPrincipal = 80 } });

			Assert.Equal(new[] { 1600m, 1580m, 20m, 5m, 5m, 3m, 1m, 2m }, new[] { conta.Valor, conta.ValorPrincipal, conta.ValorDaMulta, conta.ValorDosDescontos, conta.ValorDosJurosPagos, conta.ValorDaVariacaoCambial, conta.ValorDosJurosProvisionados, conta.ValorDeOutrosAcrescimos });
			Assert.Equal(new[] { 0m, 0m, 0m, 0m }, new[] { outra.Valor, outra.ValorPrincipal, outra.ValorDaMulta, outra.ValorDosJurosProvisionados });
		}
	}
}
