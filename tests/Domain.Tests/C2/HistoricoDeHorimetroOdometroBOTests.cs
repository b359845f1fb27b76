/*
 * Checks that a new reading must lie between the nearest earlier and later readings of the asset.
 * Failures name the fleet code and description.
 */
using System;
using System.Collections.Generic;
using Domain.Imobilizado;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class HistoricoDeHorimetroOdometroBOTests
	{
		/// <summary>
		/// Readings are 1000 on day 1, 1100 on day 5 and 0 on day 30. On day 2 both bounds are
		/// inclusive. On day 20 a reading of 5000 passes, so the zero reading on day 30 sets no
		/// upper bound.
		/// </summary>
		[Theory]
		[InlineData(2, 1000, true)]
		[InlineData(2, 1100, true)]
		[InlineData(2, 999, false)]
		[InlineData(2, 1101, false)]
		[InlineData(20, 5000, true)]
		public void C2_31_leitura_fica_entre_a_anterior_e_a_posterior(int dia, decimal valor, bool valida)
		{
			var historico = new HistoricoDeHorimetroOdometroBO
			{
				Item = new HistoricoDeHorimetroOdometroBO.ItemDeImobilizado { CodigoDeFrota = "TR-01", Descricao = "Trator" },
				Leituras = new List<HistoricoDeHorimetroOdometroBO.Leitura>
				{
					new HistoricoDeHorimetroOdometroBO.Leitura { DataDeReferencia = D(2024, 1, 1), Valor = 1000 },
					new HistoricoDeHorimetroOdometroBO.Leitura { DataDeReferencia = D(2024, 1, 5), Valor = 1100 },
					new HistoricoDeHorimetroOdometroBO.Leitura { DataDeReferencia = D(2024, 1, 30), Valor = 0 }
				}
			};
			// Record.Exception returns null when Valida does not throw.
			var erro = Record.Exception(() => historico.Valida(D(2024, 1, dia), valor));
			Assert.Equal(valida ? null : "Leitura de horímetro/odômetro de TR-01 - Trator inconsistente!", erro?.Message);
		}
	}
}
