/*
 * Tests both CalculaPrazos overloads of PrazosDePagamentoService against a mocked repository that
 * holds three FaixaDePrazoDePagamentoBO bands. One overload takes an amount and the other a
 * payment-form string. Each result is flattened into space-separated "dias:percentagem" pairs, or
 * null when no terms are returned.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C3.FaixaDePrazoDePagamentoBOTests;

namespace Domain.Tests.C3
{
	public class PrazosDePagamentoServiceTests
	{
		static PrazosDePagamentoService Servico()
		{
			var repo = new Mock<IRepositorio>();
			// The bands are listed out of order (10000, 1000, 5000), so the expected picks show
			// that the service chooses the smallest limit that is not below the value.
			repo.Com(r => r.FaixasDePrazosDePagamento).Setup(f => f.Lista()).Returns(new List<FaixaDePrazoDePagamentoBO>
			{
				Faixa(10000m, (0, 30, 30m), (0, 60, 30m), (0, 90, 40m)),
				Faixa(1000m, (0, 15, 100m)),
				Faixa(5000m, (0, 30, 50m), (0, 60, 50m)),
			});
			return new PrazosDePagamentoService(repo.Object);
		}

		/// <summary>
		/// 1000 is still covered by the 1000 band, so the limit is inclusive. 1000.01 moves to the
		/// 5000 band, and 10001 exceeds every band and yields null.
		/// </summary>
		[Theory]
		[InlineData(800, "15:100")]
		[InlineData(1000, "15:100")]
		[InlineData(1000.01, "30:50 60:50")]
		[InlineData(9000, "30:30 60:30 90:40")]
		[InlineData(10001, null)]
		public void C3_54_prazos_da_menor_faixa_que_cobre_o_valor(double valor, string esperado)
		{
			var prazos = Servico().CalculaPrazos((decimal)valor);
			Assert.Equal(esperado, prazos == null ? null : string.Join(" ", prazos.Select(p => $"{p.Dias}:{p.Percentagem:0.##}")));
		}

		/// <summary>
		/// "30/60/90" splits 100 three ways, and the rounding remainder lands on the first
		/// installment: 33.34 + 33.33 + 33.33 = 100. "Padrão" and "0" are expected to yield null.
		/// </summary>
		[Theory]
		[InlineData("A Vista", "0:100")]
		[InlineData("30/60/90", "30:33.34 60:33.33 90:33.33")]
		[InlineData("30/60", "30:50 60:50")]
		[InlineData("Padrão", null)]
		[InlineData("0", null)]
		public void C3_54_prazos_da_forma_de_pagamento_em_partes_iguais(string forma, string esperado)
		{
			var prazos = Servico().CalculaPrazos(forma);
			// The invariant culture keeps a dot as the decimal separator, as in "33.34".
			Assert.Equal(esperado, prazos == null ? null : string.Join(" ", prazos.Select(p => $"{p.Dias}:{p.Percentagem.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)}")));
		}
	}
}
