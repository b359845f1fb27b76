/*
 * Tests how the stock ledger computes balances. CalculaSaldos runs over a list of detail rows,
 * where each row's balance builds on the row before it. CalculaSaldo works on a single row with a
 * previous row passed in. Both are checked for running quantity, running value and average cost.
 */
using System.Collections.Generic;
using Domain.dto;
using Xunit;
using Detalhe = Domain.dto.FichaDeEstoqueDTO.DetalheDTO;

namespace Domain.Tests.C6
{
	public class FichaDeEstoqueDTOTests
	{
		[Fact]
		public void C6_01_calcula_saldos_e_custo_medio_em_quatro_casas()
		{
			// The first row only seeds the opening balance of 10 units worth 100. The rows after
			// it are one entry and two exits, traced in the assertions below.
			var ficha = new FichaDeEstoqueDTO { Detalhes = new List<Detalhe> {
				new Detalhe { QuantidadeSaldo = 10m, ValorSaldo = 100m },
				new Detalhe { QuantidadeEntrada = 20m, ValorEntrada = 250m },
				new Detalhe { QuantidadeSaida = 3m, ValorSaida = 35m },
				new Detalhe { QuantidadeSaida = 27m, ValorSaida = 315m } } };

			ficha.CalculaSaldos();

			// Entry: 10 + 20 = 30 units and 100 + 250 = 350 in value. 350 / 30 = 11.6666… is
			// expected as 11.6667, so the average cost is rounded to four decimal places.
			Assert.Equal(new decimal?[] { 30m, 350m, 11.6667m }, new[] { ficha.Detalhes[1].QuantidadeSaldo, ficha.Detalhes[1].ValorSaldo, ficha.Detalhes[1].CustoMedio });
			// First exit: 30 − 3 = 27 units and 350 − 35 = 315 in value. 315 / 27 also rounds to
			// 11.6667.
			Assert.Equal(new decimal?[] { 27m, 315m, 11.6667m }, new[] { ficha.Detalhes[2].QuantidadeSaldo, ficha.Detalhes[2].ValorSaldo, ficha.Detalhes[2].CustoMedio });
			// The second exit empties the balance (27 − 27 and 315 − 315). The expected average
			// cost is 0, not a division by zero.
			Assert.Equal(new decimal?[] { 0m, 0m, 0m }, new[] { ficha.Detalhes[3].QuantidadeSaldo, ficha.Detalhes[3].ValorSaldo, ficha.Detalhes[3].CustoMedio });
		}

		[Fact]
		public void C6_01_custo_medio_absurdo_vira_zero()
		{
			// A tiny quantity against a huge value would give an average near 10^13. The test
			// expects that average to be replaced by 0.
			var detalhe = new Detalhe { QuantidadeEntrada = 0.0000001m, ValorEntrada = 1000000m };
			new FichaDeEstoqueDTO().CalculaSaldo(detalhe, new Detalhe { QuantidadeSaldo = 0m });
			Assert.Equal(0m, detalhe.CustoMedio);
		}

		[Fact]
		public void C6_01_saldo_anterior_vazio_conta_como_zero()
		{
			var detalhe = new Detalhe { QuantidadeEntrada = 4m, ValorEntrada = 10m };
			// A previous row with every field unset is treated as zero. So 4 units for 10 give an
			// average of 2.5.
			new FichaDeEstoqueDTO().CalculaSaldo(detalhe, new Detalhe());
			Assert.Equal(new decimal?[] { 4m, 10m, 2.5m }, new[] { detalhe.QuantidadeSaldo, detalhe.ValorSaldo, detalhe.CustoMedio });
		}
	}
}
