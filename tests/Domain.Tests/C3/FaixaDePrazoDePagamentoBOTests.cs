/*
 * Tests FaixaDePrazoDePagamentoBO. Atualiza reuses installment terms by Id and links them to the
 * band's Id, and Valida gathers the broken rules into one exception message, one line per error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;

namespace Domain.Tests.C3
{
	public class FaixaDePrazoDePagamentoBOTests
	{
		/// <summary>
		/// Parcel numbers come from the position in the arguments, starting at 1.
		/// </summary>
		static FaixaDePrazoDePagamentoDTO Dto(decimal limite, params (int id, int dias, decimal percentagem)[] prazos) => new FaixaDePrazoDePagamentoDTO
		{
			ValorLimite = limite,
			Prazos = prazos.Select((p, i) => new FaixaDePrazoDePagamentoDTO.Prazo { Id = p.id, NumeroDaParcela = i + 1, DiasDePrazo = p.dias, Percentagem = p.percentagem }).ToList(),
		};

		internal static FaixaDePrazoDePagamentoBO Faixa(decimal limite, params (int id, int dias, decimal percentagem)[] prazos)
		{
			var faixa = new FaixaDePrazoDePagamentoBO();
			faixa.Atualiza(Dto(limite, prazos));
			return faixa;
		}

		[Fact]
		public void C3_52_atualiza_faixa_reaproveitando_prazos_pelo_id()
		{
			var faixa = Faixa(5000m, (1, 30, 50m), (2, 60, 50m));
			var primeiro = faixa.Prazos[0];
			primeiro.Id = 1;
			faixa.Prazos[1].Id = 2;
			// Term 1 is updated in place and term 0 is added as parcel 2.
			faixa.Atualiza(Dto(8000m, (1, 28, 40m), (0, 56, 60m)));

			Assert.Equal(8000m, faixa.ValorLimite);
			Assert.Same(primeiro, faixa.Prazos[0]);
			Assert.Equal((28, 40m), (primeiro.DiasDePrazo, primeiro.Percentagem));
			Assert.Equal((56, 2), (faixa.Prazos[1].DiasDePrazo, faixa.Prazos[1].NumeroDaParcela));
			faixa.Id = 6;
			Assert.Equal(6, faixa.Prazos[1].IdFaixa);

			// When no incoming term has an Id, the result holds just the two new terms.
			faixa.Atualiza(Dto(8000m, (0, 30, 50m), (0, 60, 50m)));
			Assert.Equal(new[] { 30, 60 }, faixa.Prazos.Select(p => p.DiasDePrazo));
		}

		/// <summary>
		/// Each row gives limit, days, percentages and the expected messages joined by "|", or null
		/// when valid; the last row, a second parcel with zero days and zero percent, triggers
		/// three messages, including the days-order rule since 0 follows 30.
		/// </summary>
		public static IEnumerable<object[]> Faixas => new[]
		{
			new object[] { 5000m, new[] { 30, 60 }, new[] { 50m, 50m }, null },
			new object[] { 0m, new[] { 30 }, new[] { 100m }, "Valor limite inválido ou não informado!" },
			new object[] { 5000m, new int[0], new decimal[0], "Nenhum prazo informado!" },
			new object[] { 5000m, new[] { 30, 60 }, new[] { 50m, 40m }, "Soma das percentagens diferente de 100%" },
			new object[] { 5000m, new[] { 60, 30 }, new[] { 50m, 50m }, "Dias de prazo incoerentes entre parcelas!" },
			new object[] { 5000m, new[] { 30, 0 }, new[] { 100m, 0m }, "Percentagem da parcela 2 não informada!|Dias de prazo da parcela 2 não informado!|Dias de prazo incoerentes entre parcelas!" },
		};

		[Theory]
		[MemberData(nameof(Faixas))]
		public void C3_53_valida_faixa(decimal limite, int[] dias, decimal[] percentagens, string erros)
		{
			var faixa = Faixa(limite, dias.Select((d, i) => (0, d, percentagens[i])).ToArray());
			var falha = Record.Exception(() => faixa.Valida());
			// Message lines are split on CR or LF and rejoined with "|", so the comparison does
			// not depend on the newline sequence.
			Assert.Equal(erros, falha == null ? null : string.Join("|", falha.Message.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)));
		}
	}
}
