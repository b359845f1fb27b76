/*
 * Exercises LancamentoContabilFacilities, the helpers that merge, copy and rescale journal entry
 * lines. D and C build debit and credit lines from an account and a value, and D can also take a
 * cost centre. The tests then trace the sums each helper must produce.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.service;
using Xunit;
using P = DataTransfer.DTO.LancamentoContabilDTO.Partida;

namespace Domain.Tests.C5
{
	public class LancamentoContabilFacilitiesTests
	{
		static P D(int conta, decimal valor, int? cc = null) => new P { IdContaContabil = conta, ValorDebito = valor, IdCentroDeCustos = cc };
		static P C(int conta, decimal valor) => new P { IdContaContabil = conta, ValorCredito = valor };

		[Fact]
		public void C5_55_ConsolidaPartidas_soma_pela_classificacao_debitos_primeiro()
		{
			var primeira = D(1, 10m, 2);
			primeira.Id = 5;
			var consolidadas = new BindingList<P>();

			// Lines merge by account and cost centre. Debits give account 1 with cost centre 2 at
			// 10 + 5 = 15, and account 1 with cost centre 3 at 7. Credits give account 9 at 20 +
			// 10 = 30, and account 1 at 2. Debits come first whatever the input order.
			new LancamentoContabilFacilities().ConsolidaPartidas(consolidadas, new[] { C(9, 20m), primeira, C(9, 10m), D(1, 5m, 2), D(1, 7m, 3), C(1, 2m) });

			Assert.Equal(new[] { (1, 15m, 2), (1, 7m, 3) }, consolidadas.Take(2).Select(p => (p.IdContaContabil, p.ValorDebito.Value, p.IdCentroDeCustos.Value)));
			Assert.Equal(new[] { (9, 30m), (1, 2m) }, consolidadas.Skip(2).Select(p => (p.IdContaContabil, p.ValorCredito.Value)));
			// The merged line is new, with Id 0, and the input line keeps its own value 10 and Id
			// 5.
			Assert.Equal((0, 10m, 5), (consolidadas[0].Id, primeira.ValorDebito.Value, primeira.Id));

			var clones = new LancamentoContabilFacilities().ClonaPartidas(new List<P> { primeira });
			Assert.NotSame(primeira, clones.Single());
			// Clones are distinct objects that keep the Id.
			Assert.Equal((1, 10m, 5), (clones[0].IdContaContabil, clones[0].ValorDebito.Value, clones[0].Id));
		}

		[Fact]
		public void C5_56_RecalculaPartidas_proporcional_com_a_diferenca_na_ultima()
		{
			var lancamento = new LancamentoContabilDTO { Valor = 100m, Partidas = new BindingList<P> { D(1, 30m), C(9, 45m), D(2, 30m), D(3, 30m), C(8, 45m) } };

			new LancamentoContabilFacilities().RecalculaPartidas(lancamento);

			// Debits of 30 + 30 + 30 = 90 scale to 100: each becomes 33.33 and the last takes the
			// remainder, 100 - 66.66 = 33.34. Credits of 45 + 45 scale to 50 each.
			Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, lancamento.Debitos.Select(p => p.ValorDebito.Value));
			Assert.Equal(new[] { 50m, 50m }, lancamento.Creditos.Select(p => p.ValorCredito.Value));

			var zerados = new List<P> { D(1, 0m), D(2, 0m) };
			new LancamentoContabilFacilities().RecalculaDebitos(zerados, 10m);
			// With all-zero values each share is zero, so the last line receives the whole 10.
			Assert.Equal(new[] { 0m, 10m }, zerados.Select(p => p.ValorDebito.Value));
			var inalterados = new List<P> { C(1, 4m) };
			new LancamentoContabilFacilities().RecalculaCreditos(inalterados, 0m);
			// A target of zero leaves the credit as it was.
			Assert.Equal(4m, inalterados[0].ValorCredito);
		}

		[Fact]
		public void C5_57_ValorDespesasAReembolsar_soma_os_debitos_da_conta()
		{
			var partidas = new BindingList<P> { D(7, 10m), C(7, 3m), D(7, 5m), D(8, 100m) };
			var facilidades = new LancamentoContabilFacilities();

			// Only debits on account 7 count, giving 10 + 5 = 15; the credit of 3 and account 8
			// are ignored.
			Assert.Equal(15m, facilidades.ValorDespesasAReembolsar(new ContaContabilBO { Id = 7 }, partidas));
			Assert.Equal(0m, facilidades.ValorDespesasAReembolsar(null, partidas));
			// A null account or a null list yields 0.
			Assert.Equal(0m, facilidades.ValorDespesasAReembolsar(new ContaContabilBO { Id = 7 }, null));
		}

		[Fact]
		public void C5_58_ConsolidaLancamentos_em_um_so()
		{
			LancamentoContabilBO L(string historico, decimal valor, int debito)
			{
				var l = new LancamentoContabilBO { Historico = historico, IdEmpresa = 2, Origem = "Rateio", Valor = valor };
				l.Debite(debito, valor);
				l.Credite(9, valor);
				return l;
			}

			var consolidado = new LancamentoContabilFacilities().ConsolidaLancamentos(new List<LancamentoContabilBO> { L("A", 10m, 1), L("B", 5m, 1), L("C", 2m, 3) });

			// History, company and origin come from the first entry, and the value is 10 + 5 + 2 =
			// 17.
			Assert.Equal(("A", 2, "Rateio", 17m), (consolidado.Historico, consolidado.IdEmpresa, consolidado.Origem, consolidado.Valor.Value));
			// Debits merge per account, so account 1 gets 10 + 5 = 15, and the shared credit
			// account 9 totals 17.
			Assert.Equal(new[] { (1, 15m), (3, 2m) }, consolidado.Debitos.Select(p => (p.IdContaContabil, p.ValorDebito.Value)));
			Assert.Equal((9, 17m), (consolidado.Creditos.Single().IdContaContabil, consolidado.Creditos.Single().ValorCredito.Value));
			// An empty list gives null.
			Assert.Null(new LancamentoContabilFacilities().ConsolidaLancamentos(new List<LancamentoContabilBO>()));
		}
	}
}
