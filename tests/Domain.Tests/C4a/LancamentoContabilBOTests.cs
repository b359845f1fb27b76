/*
 * Exercises LancamentoContabilBO, a journal entry holding debit and credit partidas. The tests
 * cover mapping to and from LancamentoContabilDTO, copying from another entry, validation, and
 * rescaling partidas with rounding. Validation covers closed periods, inactive years and account
 * rules. Validation tests share the Lancamento helper and a repository mock from
 * Fakes.RepoDeValidacao, adding permission or authorization setups to that mock before calling
 * Valida. The rounding tests check that the cents left over after scaling land on the last partida
 * of the group being adjusted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C4a
{
	public class LancamentoContabilBOTests
	{
		[Fact]
		public void C4_06_adapta_lancamento_e_partidas_para_o_dto()
		{
			var lancamento = new LancamentoContabilBO { Id = 4, DataReferencia = new DateTime(2024, 3, 1), Historico = "Venda", IdAnoAgricola = 2, IdEmpresa = 1,
				IdOrigem = 30, Origem = "Fatura", NumeroDocumento = "55", Valor = 100, QuantidadeTotal = 7, IsTransferenciaDeSaldo = true };
			// Debite returns the partida it creates, so fields such as the cost centre are set on
			// that returned object afterwards and still reach the DTO.
			lancamento.Debite(10, 100).IdCentroDeCustos = 3;
			var credito = lancamento.Credite(20, 100);
			credito.IdClienteFornecedor = 8;
			credito.Historico = "parcela";

			var dto = lancamento.AsLancamentoContabilDTO;

			Assert.Equal(new DateTime(2024, 3, 1), dto.DataReferencia);
			Assert.Equal("Venda", dto.Historico);
			Assert.Equal(4, dto.Id);
			Assert.Equal(30, dto.IdOrigem);
			Assert.Equal("Fatura", dto.Origem);
			Assert.Equal("55", dto.NumeroDocumento);
			Assert.Equal(100m, dto.Valor);
			Assert.Equal(7m, dto.QuantidadeTotal);
			Assert.True(dto.IsTransferenciaDeSaldo);
			Assert.Equal(3, Assert.Single(dto.Debitos).IdCentroDeCustos);
			var c = Assert.Single(dto.Creditos);
			Assert.Equal(new object[] { 20, 8, 100m, "parcela" }, new object[] { c.IdContaContabil, c.IdClienteFornecedor, c.ValorCredito, c.Historico });
		}

		[Fact]
		public void C4_46_atualiza_do_dto_reaproveita_partidas_pelo_id_e_liga_ao_lancamento()
		{
			var lancamento = new LancamentoContabilBO();
			var existente = lancamento.Debite(10, 50);
			existente.Id = 7;
			var removida = lancamento.Credite(20, 50);
			removida.Id = 8;
			var dto = new LancamentoContabilDTO { DataReferencia = new DateTime(2024, 4, 2), Historico = "Ajuste", IdEmpresa = 1, Origem = "Manual", Valor = 80, FaseDaCultura = "Plantio" };
			dto.Partidas.Add(new LancamentoContabilDTO.Partida { Id = 7, IdContaContabil = 11, ValorDebito = 80 });
			dto.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 21, ValorCredito = 80, IdUnidadeDeNegocios = 4 });

			// The debit with Id 7 is matched by Id and updated in place to account 11 and 80. The
			// credit with Id 8 has no counterpart in the DTO and is dropped. The DTO partida
			// without an Id becomes a new credit.
			lancamento.Atualiza(dto);

			Assert.Same(existente, lancamento.Debitos.Single());
			Assert.Equal(11, existente.IdContaContabil);
			Assert.Equal(80m, existente.ValorDebito);
			Assert.Equal(4, lancamento.Creditos.Single().IdUnidadeDeNegocios);
			Assert.Equal("Plantio", lancamento.FaseDaCultura);
			Assert.Equal(80m, lancamento.TotalCreditos);

			// Setting the Id after Atualiza shows up as IdLancamento on every partida, both the
			// reused debit and the new credit.
			lancamento.Id = 99;
			Assert.All(lancamento.Partidas, p => Assert.Equal(99, p.IdLancamento));
		}

		[Fact]
		public void C4_46_atualiza_do_bo_copia_partidas_e_remove_partidas()
		{
			var origem = new LancamentoContabilBO { Historico = "Origem", Valor = 30, Origem = "Manual" };
			origem.Debite(1, 30);
			origem.Credite(2, 30);
			var lancamento = new LancamentoContabilBO();

			lancamento.Atualiza(origem);
			// A second Atualiza from the same source still leaves two partidas, so each call
			// replaces the list rather than appending. The assertion after it shows the copies are
			// new objects, not the source's instances.
			lancamento.Atualiza(origem);

			Assert.Equal(2, lancamento.Partidas.Count);
			Assert.DoesNotContain(lancamento.Partidas, p => origem.Partidas.Contains(p));
			Assert.Equal(30m, lancamento.TotalDebitos);
			var debito = lancamento.Debitos.Single();
			// Once removed, the debit stays at IdLancamento 0 when the entry's Id is later set to
			// 5, while the remaining credit receives 5.
			lancamento.RemovePartidas(lancamento.Debitos);
			lancamento.Id = 5;
			Assert.Equal(0m, lancamento.TotalDebitos);
			Assert.Equal(0, debito.IdLancamento);
			Assert.Equal(5, lancamento.Creditos.Single().IdLancamento);
			lancamento.RemovePartidas();
			Assert.Empty(lancamento.Partidas);
		}

		/// <summary>
		/// Builds a balanced entry: 100 debited to account debito and valorCredito credited to
		/// account credito. With the defaults both sides are 100, and tests pass other values to
		/// unbalance the totals or reuse one account on both sides.
		/// </summary>
		static LancamentoContabilBO Lancamento(Mock<IRepositorio> repo, DateTime data, int debito = 10, int credito = 20, decimal valorCredito = 100)
		{
			var lancamento = new LancamentoContabilBO { Repositorio = repo.Object, DataReferencia = data, Historico = "Venda", Origem = "Manual", Valor = 100, IdEmpresa = 1, IdAnoAgricola = 2 };
			lancamento.Debite(debito, 100);
			lancamento.Credite(credito, valorCredito);
			return lancamento;
		}

		[Fact]
		public void C4_47_valida_lancamento_correto_e_recusa_periodo_encerrado()
		{
			var repo = Fakes.RepoDeValidacao();
			// With this fake repository, 2024-03-10 passes validation while 2024-01-15 lies in a
			// closed period.
			Lancamento(repo, new DateTime(2024, 3, 10)).Valida();

			// The expected messages write the date as 15/01/2024, so they are checked inside
			// Fakes.EmPtBr.
			Fakes.EmPtBr(() =>
			{
				var ex = Assert.Throws<Exception>(() => Lancamento(repo, new DateTime(2024, 1, 15)).Valida());
				Assert.Equal("A contabilidade de 15/01/2024 já está encerrada!", ex.Message);

				var efetivo = Lancamento(repo, new DateTime(2024, 1, 15));
				efetivo.IsPrevisao = false; // as loaded
				// Switching IsPrevisao from false to true does not exempt the entry from the
				// closed-period check.
				efetivo.IsPrevisao = true;
				Assert.Equal("A contabilidade de 15/01/2024 já está encerrada!", Assert.Throws<Exception>(() => efetivo.Valida()).Message);
			});
		}

		[Fact]
		public void C4_47_periodo_encerrado_aceito_com_permissao_ou_autorizacao_temporaria()
		{
			var comPermissao = Fakes.RepoDeValidacao();
			// A permission for profile 6 on functionality 703 lets the same 2024-01-15 entry pass.
			comPermissao.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(6, 703)).Returns(new PermissaoPorFuncionalidadeBO());
			Lancamento(comPermissao, new DateTime(2024, 1, 15)).Valida();

			var comAutorizacao = Fakes.RepoDeValidacao();
			// An authorization for user 5 covering 2024-01-01 to 2024-01-31 includes the 15th, so
			// the closed period is accepted without the permission.
			comAutorizacao.Setup(r => r.AutorizacoesDeLancamentoForaDoPrazo.ListaAutorizacoesVigentes(5)).Returns(new List<AutorizacaoDeLancamentoForaDoPrazoBO>
				{ new AutorizacaoDeLancamentoForaDoPrazoBO { DataDeReferenciaInicial = new DateTime(2024, 1, 1), DataDeReferenciaFinal = new DateTime(2024, 1, 31) } });
			Lancamento(comAutorizacao, new DateTime(2024, 1, 15)).Valida();
		}

		/// <summary>
		/// Case 1 credits 90 against a debit of 100, and case 2 uses account 10 on both sides.
		/// Cases 3 and 4 have identical inputs and differ only in the expected text, so a single
		/// exception message must carry both the cost-centre and the business-unit error for
		/// account 30.
		/// </summary>
		[Theory]
		[InlineData(10, 20, 90, "Total dos créditos difere do total dos débitos!")]
		[InlineData(10, 10, 100, "Utilização da mesma conta contábil a débito e a crédito!")]
		[InlineData(30, 20, 100, "A conta Despesa requer centro de custos!")]
		[InlineData(30, 20, 100, "A conta Despesa requer unidade de negócios!")]
		public void C4_47_erros_de_valores_contas_e_partidas(int debito, int credito, decimal valorCredito, string erro)
		{
			var repo = Fakes.RepoDeValidacao(true, Fakes.Conta(10), Fakes.Conta(20), Fakes.Conta(30, "Despesa", "DESPESAS"));
			var ex = Assert.Throws<Exception>(() => Lancamento(repo, new DateTime(2024, 3, 10), debito, credito, valorCredito).Valida());
			Assert.Contains(erro, ex.Message);
		}

		[Fact]
		public void C4_47_ano_inativo_sem_permissao_e_conta_sintetica()
		{
			var repo = Fakes.RepoDeValidacao(false);
			var lancamento = Lancamento(repo, new DateTime(2024, 3, 10));
			// ValidaAnoAgricola throws exactly this message, while Valida's message only has to
			// contain it among any other errors.
			Assert.Equal("O ano 2024 está inativo!", Assert.Throws<Exception>(() => lancamento.ValidaAnoAgricola()).Message);
			Assert.Contains("O ano 2024 está inativo!", Assert.Throws<Exception>(() => lancamento.Valida()).Message);

			// A permission for profile 6 on functionality 192 lets an inactive year pass
			// ValidaAnoAgricola.
			repo.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(6, 192)).Returns(new PermissaoPorFuncionalidadeBO());
			Lancamento(repo, new DateTime(2024, 3, 10)).ValidaAnoAgricola();

			// An account of grau 3 used as the debit is reported as not analytical.
			var sintetica = Fakes.RepoDeValidacao(true, Fakes.Conta(10, grau: 3), Fakes.Conta(20));
			Assert.Contains("A conta Conta 10 não é analítica!", Assert.Throws<Exception>(() => Lancamento(sintetica, new DateTime(2024, 3, 10)).Valida()).Message);
		}

		[Fact]
		public void C4_48_ajusta_arredondamento_e_rateia_partidas_ao_valor()
		{
			var lancamento = new LancamentoContabilBO { Valor = 100 };
			var d1 = lancamento.Debite(1, 10);
			var d2 = lancamento.Debite(2, 20);
			lancamento.Credite(3, 33.33m);
			lancamento.Credite(4, 33.33m);
			lancamento.Credite(5, 33.33m);

			// The debits 10 and 20 (total 30) are scaled to Valor 100: 10/30 × 100 = 33.33 and
			// 20/30 × 100 = 66.67.
			lancamento.RecalculaDebitos();
			// The credits sum to 99.99, and AjustaCreditos(100) puts the missing 0.01 on the last
			// credit, giving 33.34.
			lancamento.AjustaCreditos(100);

			Assert.Equal(33.33m, d1.ValorDebito);
			Assert.Equal(66.67m, d2.ValorDebito);
			Assert.Equal(33.34m, lancamento.Creditos.Last().ValorCredito);

			lancamento.Valor = 50;
			// With Valor 50, the credits 33.33, 33.33 and 33.34 are halved. The first two come out
			// at 16.66 and the last takes the remainder, 50 − 33.32 = 16.68.
			lancamento.RecalculaCreditos();
			Assert.Equal(new[] { 16.66m, 16.66m, 16.68m }, lancamento.Creditos.Select(c => c.ValorCredito.Value));
		}

		[Fact]
		public void C4_48_ajusta_o_grupo_de_partidas_informado_pelo_total_do_grupo()
		{
			var lancamento = new LancamentoContabilBO();
			var cliente = lancamento.Debite(1, 900);
			var descontos = new[] { lancamento.Debite(2, 33.33m), lancamento.Debite(3, 33.33m), lancamento.Debite(4, 33.33m) };
			lancamento.Debite(7, 100);
			var receitas = new[] { lancamento.Credite(5, 600), lancamento.Credite(6, 399.99m) };
			lancamento.Credite(8, 100);

			// Only the group passed in is adjusted: the three discounts sum to 99.99, so the last
			// becomes 33.34, while the debits of 900 and 100 outside the group keep their values.
			lancamento.AjustaDebitos(descontos, 100);
			// The revenues 600 + 399.99 = 999.99 are raised to 1000 by putting 0.01 on the second
			// revenue, leaving the credit of 100 outside the group untouched.
			lancamento.AjustaCreditos(receitas, 1000);

			Assert.Equal(new decimal?[] { 900, 33.33m, 33.33m, 33.34m, 100 }, lancamento.Debitos.Select(d => d.ValorDebito));
			Assert.Equal(new decimal?[] { 600, 400, 100 }, lancamento.Creditos.Select(c => c.ValorCredito));
		}
	}
}
