/*
 * Tests for the financing-contract business object. The Contrato helper builds contract 5 from a
 * DTO against a mocked repository that already answers the accounting lookups, and can first seed
 * parcels with paid values. Each test then checks one area: update and clone, one payable per
 * parcel, entries for the principal and the interest provision, signed adjustments, the IRPF
 * entries, and conversion by the initial exchange rate. xUnit makes a new class instance for each
 * test, so every test gets its own `repo`. Setups a test adds after calling Contrato replace the
 * matching ones from Contabil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class ContratoDeFinanciamentoBOTests
	{
		/// <summary>
		/// Every repository property yields a nested mock, and Contabil makes the closing-date,
		/// company, account, agricultural-year and profile lookups answer.
		/// </summary>
		readonly Mock<IRepositorio> repo = Repo().Contabil();

		/// <summary>
		/// `pagos` seeds parcels that hold only ValorPago before Atualiza runs, so the tests can
		/// check that paid values survive the update. `cambio` is the initial exchange rate and
		/// `idMoeda` the currency.
		/// </summary>
		ContratoDeFinanciamentoBO Contrato(int idMoeda = 1, decimal? cambio = null, params decimal[] pagos)
		{
			// Supplier 3 is the DTO's Fornecedor, and its name ends up in the principal entry's
			// history in C2_12.
			repo.M(r => r.ClientesFornecedores).Setup(c => c.Consulta(3)).Returns(new ClienteFornecedorBO { Id = 3, Nome = "BANCO X" });
			var contrato = new ContratoDeFinanciamentoBO { Repositorio = repo.Object, Id = 5 };
			foreach (var pago in pagos) contrato.AdicionaParcela(new ContratoDeFinanciamentoBO.Parcela { ValorPago = pago });
			// The principal taken is 1000, split into two parcels: 500 amortization with 60
			// interest, then 500 with 30. The credit account is 210, capital is debited to 110 and
			// the interest provision to 120. The business-unit DTO has no id, so
			// IdUnidadeDeNegocio stays null.
			contrato.Atualiza(new ContratoDeFinanciamentoDTO
			{
				ContaCredito = new ContaContabilDTO { Id = 210 }, ContaDebitoCapital = new ContaContabilDTO { Id = 110 }, ContaDebitoProvisaoJuros = new ContaContabilDTO { Id = 120 },
				Empresa = new EmpresaDTO { Id = 1 }, Fornecedor = new ClienteFornecedorDTO { Id = 3 }, Moeda = new MoedaDTO { Id = idMoeda }, UnidadeDeNegocio = new UnidadeDeNegocioDTO(),
				DataDaContratacao = D(2024, 3, 1), NumeroDoContrato = "CT-1", Objeto = "TRATOR", ValorTomado = 1000, TaxaDeCambioInicial = cambio,
				TaxaReferencial = new ContratoDeFinanciamentoDTO.TaxaReferencialDTO { Id = 7 }, TaxaEfetivaDeJuros = 12,
				Parcelas = new List<ContratoDeFinanciamentoDTO.Parcela>
				{
					new ContratoDeFinanciamentoDTO.Parcela { Sequencia = 1, DataDeVencimento = D(2025, 3, 1), ValorDaAmortizacao = 500, ValorDosJurosAPagar = 60 },
					new ContratoDeFinanciamentoDTO.Parcela { Sequencia = 2, DataDeVencimento = D(2026, 3, 1), ValorDaAmortizacao = 500, ValorDosJurosAPagar = 30 }
				}
			});
			return contrato;
		}

		[Fact]
		public void C2_10_atualiza_mantendo_o_valor_pago_das_parcelas_salvas_e_clona()
		{
			// One seeded parcel was paid 560. After the update the first parcel keeps 560 and the
			// second one starts at 0.
			var contrato = Contrato(1, null, 560m);
			Assert.Equal(new[] { 560m, 0m }, contrato.Parcelas.Select(p => p.ValorPago));
			Assert.Equal((210, 110, 120, (int?)null, 7), (contrato.IdContaCredito.Value, contrato.IdContaDebitoCapital.Value, contrato.IdContaDebitoProvisaoJuros.Value, contrato.IdUnidadeDeNegocio, contrato.IdTaxaReferencial.Value));
			// Each parcel takes the contract id 5.
			Assert.All(contrato.Parcelas, p => Assert.Equal(5, p.IdContrato));

			// These changes are made after the update, so the clone has to copy current state
			// rather than the DTO values.
			contrato.IdTaxaReferencial = 3;
			contrato.TaxaEfetivaDeJuros = 7.5m;
			contrato.TaxaReferencialDeJuros = 10.65m;
			var clone = contrato.Clona();
			Assert.Equal(("CT-1", 1000m, 2), (clone.NumeroDoContrato, clone.ValorTomado, clone.Parcelas.Count));
			Assert.Equal(((int?)3, 7.5m, 10.65m), (clone.IdTaxaReferencial, clone.TaxaEfetivaDeJuros, clone.TaxaReferencialDeJuros));
			// Parcels are copied as new objects, and each copy keeps its paid value.
			Assert.NotSame(contrato.Parcelas[0], clone.Parcelas[0]);
			Assert.Equal(560m, clone.Parcelas[0].ValorPago);

			// The proxy overload replaces supplier, contract number and currency.
			contrato.Atualiza(new ContratoDeFinanciamentoProxy { IdFornecedor = 4, NumeroDoContrato = "CT-2", IdMoeda = 2 });
			Assert.Equal((4, "CT-2", 2), (contrato.IdFornecedor, contrato.NumeroDoContrato, contrato.IdMoeda));
			contrato.RemoveParcela(contrato.Parcelas[0]);
			Assert.Single(contrato.Parcelas);
		}

		[Fact]
		public void C2_11_uma_conta_a_pagar_por_parcela_reaproveitando_as_existentes()
		{
			var contrato = Contrato();
			// Existing payable 40 is handed in and must be reused for the first parcel instead of
			// a new one being created.
			var existente = new ContaAPagarBO { Id = 40, Repositorio = repo.Object };

			var contas = contrato.GeraOuAtualizaContasAPagar(new List<ContaAPagarBO> { existente });

			Assert.Same(existente, contas[0]);
			Assert.Equal(new[] { "1/2", "2/2" }, contas.Select(c => c.NumeroParcela));
			// Each payable's value is amortization plus interest: 500+60=560 and 500+30=530.
			Assert.Equal(new[] { 560m, 530m }, contas.Select(c => c.Valor));
			Assert.Equal(new[] { 60m, 30m }, contas.Select(c => c.ValorDosJurosProvisionados));
			// IdAnoAgricola is 2024 because the fake year lookup by date returns the year of the
			// 2024-03-01 contract date. The document number is the contract number.
			Assert.All(contas, c => Assert.Equal(("Financiamento", 5, 2024, "CT-1"), (c.Origem, c.IdOrigem.Value, c.IdAnoAgricola, c.NumeroDocumento)));
			// A contract with no parcels yields an empty list, not null.
			Assert.Empty(new ContratoDeFinanciamentoBO().GeraOuAtualizaContasAPagar(new List<ContaAPagarBO>()));
		}

		[Fact]
		public void C2_12_contabiliza_valor_tomado_e_provisao_de_juros_reusando_o_id()
		{
			// Currency 2 at rate 5, with the first parcel paid. The principal becomes 1000×5 =
			// 5000.
			var contrato = Contrato(2, 5m, 560m);
			// The principal entry is looked up by origin text and contract id. Returning id 88
			// makes the new entry reuse that id.
			repo.M(r => r.LancamentosContabeis).Setup(l => l.Consulta("Financiamento - Valor principal", 5)).Returns(new LancamentoContabilBO { Id = 88 });

			var principal = contrato.ContabilizaValorTomado();
			Assert.Equal((88, "D110/=5000 C210/=5000"), (principal.Id, principal.Partidas()));
			// The history joins the supplier name from the repository with the contract's Objeto.
			Assert.Equal("EMPRÉSTIMO/FINANCIAMENTO TOMADO DE BANCO X REF. TRATOR", principal.Historico);

			var juros = contrato.ContabilizaProvisaoDeJuros();
			// Only the unpaid parcel's interest is provisioned: 30×5 = 150. The id is 0 because no
			// existing entry is set up for this origin.
			Assert.Equal((0, "D120/=150 C210/=150", "Financiamento - Provisão Juros"), (juros.Id, juros.Partidas(), juros.Origem));
		}

		[Theory]
		[InlineData(25, "D110/=25 C210/=25", "D120/=25 C210/=25")]
		[InlineData(-25, "C110/=25 D210/=25", "C120/=25 D210/=25")]
		public void C2_13_ajuste_positivo_ou_negativo_inverte_debito_e_credito(decimal ajuste, string principal, string juros)
		{
			var contrato = Contrato();
			// A positive 25 debits 110 and credits 210. A negative 25 swaps the sides and posts
			// the absolute value.
			Assert.Equal(principal, contrato.ContabilizaAjusteDoValorTomado(D(2024, 6, 30), ajuste).Partidas());
			var lancamento = contrato.ContabilizaAjusteDaProvisaoDeJuros(D(2024, 6, 30), ajuste);
			// The interest-provision adjustment always carries the absolute value 25, dated on the
			// given date.
			Assert.Equal((juros, 25m, D(2024, 6, 30)), (lancamento.Partidas(), lancamento.Valor.Value, lancamento.DataReferencia.Value));
		}

		/// <summary>
		/// Entry id N is dated 2024-03-N with history "H"+N. In C2_14 this makes sorting by id and
		/// by date give the same order.
		/// </summary>
		static LancamentoContabilBO Lancamento(int id, decimal valor, params LancamentoContabilBO.Partida[] partidas)
		{
			var lancamento = new LancamentoContabilBO { Id = id, Valor = valor, DataReferencia = D(2024, 3, id), Historico = "H" + id, IdEmpresa = 1 };
			lancamento.AdicionaPartidas(partidas);
			return lancamento;
		}

		[Fact]
		public void C2_14_liberacao_debita_a_conta_irpf_e_credita_as_provisoes_na_proporcao()
		{
			var contrato = Contrato();
			// This replaces the Contabil account lookup. Each account's IRPF account is its
			// id+1000, except account 999, which has none.
			repo.M(r => r.ContasContabeis).Setup(c => c.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id, IdContaIRPF = id == 999 ? (int?)null : id + 1000 });
			// Provisions are returned with entry 2 (200 on account 301) first and entry 1 (100 on
			// account 302) second.
			repo.M(r => r.LancamentosContabeis).Setup(l => l.ListaProvisoesDoFinanciamento(5)).Returns(new List<LancamentoContabilBO>
			{
				Lancamento(2, 200, new LancamentoContabilBO.Partida { Id = 21, IdContaContabil = 301, ValorCredito = 200 }),
				Lancamento(1, 100, new LancamentoContabilBO.Partida { Id = 11, IdContaContabil = 302, ValorCredito = 100 })
			});
			// One release, entry 9: 100 debited to account 110 for supplier 3.
			var liberacoes = new List<LancamentoContabilBO> { Lancamento(9, 100, new LancamentoContabilBO.Partida { IdContaContabil = 110, ValorDebito = 100, IdClienteFornecedor = 3 }) };
			repo.M(r => r.LancamentosContabeis).Setup(l => l.ListaLiberacoesDoFinanciamento(5)).Returns(liberacoes);

			var irpf = Assert.Single(contrato.ContabilizaIRPF());

			// The IRPF entry takes the release as its origin and its value.
			Assert.Equal((9, 100m), (irpf.IdOrigem.Value, irpf.Valor));
			// The release's debit moves to 1110. The credit is split by each provision's share of
			// the 300 total: 100×100/300 = 33.33 on 1302 and 100×200/300 = 66.67 on 1301.
			Assert.Equal(new[] { "1110:100:", "1302::33.33", "1301::66.67" }, irpf.Partidas.Select(p => $"{p.IdContaIRPF}:{p.ValorDebito}:{p.ValorCredito}"));
			// The credit lines come out as provision 1, then provision 2, the reverse of the
			// repository order.
			Assert.Equal(new[] { 1, 2 }, irpf.Partidas.Skip(1).Select(p => p.IdLancamentoProvisao));

			// With no IRPF account behind the debited account, no IRPF entry is produced.
			liberacoes[0].Debitos[0].IdContaContabil = 999;
			Assert.Empty(contrato.ContabilizaIRPF());
			repo.M(r => r.LancamentosContabeis).Setup(l => l.ListaLiberacoesDoFinanciamento(5)).Throws(new Exception("falha"));
			// When the repository throws, ContabilizaIRPF returns null instead of passing the
			// exception on.
			Assert.Null(contrato.ContabilizaIRPF());
		}

		[Fact]
		public void C2_15_converte_pela_taxa_inicial_e_exige_a_taxa_em_moeda_estrangeira()
		{
			var contrato = Contrato(2, 5.1234m, 560m);
			// 1000×5.1234 = 5123.40. Interest to pay is only the unpaid parcel's 30, and 30×5.1234
			// = 153.702, which shows as 153.70.
			Assert.Equal((5123.40m, 30m, 153.70m), (contrato.ValorTomadoEmMoedaCorrente, contrato.ValorDosJurosAPagar, contrato.ValorDosJurosAPagarEmMoedaCorrente));
			// Currency 1 converts with no rate, so the values stay 1000 and 60+30 = 90.
			Assert.Equal((1000m, 90m), (Contrato().ValorTomadoEmMoedaCorrente, Contrato().ValorDosJurosAPagarEmMoedaCorrente));
			// In currency 2 a zero rate is rejected by both conversions.
			var semTaxa = Contrato(2, 0m);
			Assert.Equal("Taxa de câmbio inicial inválida!", Assert.Throws<Exception>(() => semTaxa.ValorTomadoEmMoedaCorrente).Message);
			Assert.Equal("Taxa de câmbio inicial inválida!", Assert.Throws<Exception>(() => semTaxa.ValorDosJurosAPagarEmMoedaCorrente).Message);
		}
	}
}
