/*
 * Tests that RegraDeManutencaoBO copies every field of a DTO on update. It also tests that
 * updating it from a performed ManutencaoAgendadaBO moves the rule's next occurrence forward by
 * Ciclo. The cycle type chooses whether the date, the hour meter or the km is advanced.
 */
using System;
using DataTransfer.DTO;
using Domain.Frota;
using Xunit;

namespace Domain.Tests.C4b
{
	public class RegraDeManutencaoBOTests
	{
		[Fact]
		public void C4_76_atualiza_regra_de_manutencao()
		{
			var regra = new RegraDeManutencaoBO();

			regra.Atualiza(new RegraDeManutencaoDTO { IdItemDeImobilizado = 3, IdTipoDeManutencao = 4, TipoDeCiclo = "Km", Ciclo = 10000, KmPrimeiraOcorrencia = 5000, HorasPrimeiraOcorrencia = 7, DataPrimeiraOcorrencia = new DateTime(2024, 1, 1), IsAtiva = true, Observacoes = "óleo" });

			Assert.Equal((3, 4, "Km", 10000, (int?)5000, (int?)7, true, "óleo"), (regra.IdItemDeImobilizado, regra.IdTipoDeManutencao, regra.TipoDeCiclo, regra.Ciclo, regra.KmPrimeiraOcorrencia, regra.HorasPrimeiraOcorrencia, regra.IsAtiva, regra.Observacoes));
			Assert.Equal(new DateTime(2024, 1, 1), regra.DataPrimeiraOcorrencia);
		}

		[Theory]
		[InlineData("Dias", "2024-03-31", null, null)]
		[InlineData("Horas", null, 1250, null)]
		[InlineData("Km", null, null, 10250)]
		public void C4_77_avanca_proxima_ocorrencia_apos_manutencao_realizada(string ciclo, string data, int? horas, int? km)
		{
			// Worked numbers: Ciclo is 250 and the maintenance was done on 2023-07-25 at 1000
			// hours and 10000 km. Dias gives 2023-07-25 plus 250 days, which is 2024-03-31. Horas
			// gives 1000 + 250 = 1250 and Km gives 10000 + 250 = 10250. The two measures not
			// chosen by the cycle stay null.
			var regra = new RegraDeManutencaoBO { Ciclo = 250 };
			var realizada = new ManutencaoAgendadaBO { TipoDeCiclo = ciclo, DataRealizada = new DateTime(2023, 7, 25), HorimetroRealizado = 1000, KmRealizado = 10000 };

			regra.Atualiza(realizada);

			Assert.Equal(data == null ? (DateTime?)null : DateTime.Parse(data), regra.DataPrimeiraOcorrencia);
			Assert.Equal((horas, km), (regra.HorasPrimeiraOcorrencia, regra.KmPrimeiraOcorrencia));

			// This maintenance has no realized readings, and the hour and km targets must keep
			// their earlier values rather than be cleared or recomputed.
			regra.Atualiza(new ManutencaoAgendadaBO { TipoDeCiclo = ciclo });
			Assert.Equal((horas, km), (regra.HorasPrimeiraOcorrencia, regra.KmPrimeiraOcorrencia));
		}
	}
}
