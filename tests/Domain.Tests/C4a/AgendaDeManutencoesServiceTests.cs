/*
 * Checks that AgendaDeManutencoesService works out the next scheduled maintenance from a rule's
 * cycle type (hours, km or days), and that ManutencaoAgendadaBO.Atualiza copies a DTO. Each test
 * builds a mocked IRepositorio from Fakes and stubs the last hour-meter/odometer reading for item
 * 8. It then checks the returned maintenance against a traced cycle. The Regra helper fixes the
 * ids and the note that each generated maintenance is expected to carry.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Frota;
using Moq;
using Xunit;

namespace Domain.Tests.C4a
{
	public class AgendaDeManutencoesServiceTests
	{
		/// <summary>
		/// Rule 3 for item 8 and maintenance type 2. Each test then sets the first-occurrence field
		/// that matches the cycle type.
		/// </summary>
		static RegraDeManutencaoBO Regra(string tipo, int ciclo) =>
			new RegraDeManutencaoBO { Id = 3, IdItemDeImobilizado = 8, IdTipoDeManutencao = 2, TipoDeCiclo = tipo, Ciclo = ciclo, Observacoes = "troca de óleo" };

		[Fact]
		public void C4_01_proxima_manutencao_por_horas_reaproveita_a_agendada()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.ItensDoImobilizado.ConsultaUltimaLeituraDeHorimetroOdometro(8)).Returns(600);
			var regra = Regra("Horas", 250);
			// The cycle points are 100, 350, 600 and so on. With the reading at 600 the expected
			// target is 600, so the item already scheduled at 600 is returned instead of a new
			// one, with the rule's ids, note and cycle type copied onto it.
			regra.HorasPrimeiraOcorrencia = 100;
			var existente = new ManutencaoAgendadaBO { Id = 77, HorimetroPrevisto = 600 };

			var m = new AgendaDeManutencoesService(repo.Object).GeraProximaManutencao(regra, new[] { new ManutencaoAgendadaBO { HorimetroPrevisto = 350 }, existente });

			Assert.Same(existente, m);
			Assert.Equal(600, m.HorimetroPrevisto);
			Assert.Equal(3, m.IdRegra);
			Assert.Equal(8, m.IdItemDeImobilizado);
			Assert.Equal(2, m.IdTipoDeManutencao);
			Assert.Equal("troca de óleo", m.Observacoes);
			Assert.Equal("Horas", m.TipoDeCiclo);
		}

		[Fact]
		public void C4_01_por_km_cria_nova_acima_da_ultima_leitura()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.ItensDoImobilizado.ConsultaUltimaLeituraDeHorimetroOdometro(8)).Returns(25001);
			var regra = Regra("Km", 10000);
			// Starting at 5000 with a step of 10000 gives 15000, 25000, 35000. 25000 is still
			// below the reading of 25001, so the target is 35000, on a new unsaved item (Id 0)
			// with no hour-meter value.
			regra.KmPrimeiraOcorrencia = 5000;

			var m = new AgendaDeManutencoesService(repo.Object).GeraProximaManutencao(regra, new ManutencaoAgendadaBO[0]);

			Assert.Equal(0, m.Id);
			Assert.Equal(35000, m.KmPrevisto);
			Assert.Null(m.HorimetroPrevisto);
		}

		[Fact]
		public void C4_01_por_dias_avanca_ciclos_ate_hoje_e_tipo_desconhecido_da_null()
		{
			var regra = Regra("Dias", 7);
			// Ten days ago plus 7-day steps gives -10, -3 and +4, so the first date from today on
			// is today+4. An unknown cycle type such as "Semanas" yields null.
			regra.DataPrimeiraOcorrencia = DateTime.Today.AddDays(-10);
			var servico = new AgendaDeManutencoesService(Fakes.Repo().Object);

			Assert.Equal(DateTime.Today.AddDays(4), servico.GeraProximaManutencao(regra, new ManutencaoAgendadaBO[0]).DataPrevista);
			Assert.Null(servico.GeraProximaManutencao(Regra("Semanas", 1), new ManutencaoAgendadaBO[0]));
		}

		[Fact]
		public void C4_01_gera_proximas_das_regras_ativas_com_as_futuras_de_cada_regra()
		{
			var repo = Fakes.Repo();
			var horas = Regra("Horas", 100);
			var outra = Regra("Outro", 1);
			outra.Id = 4;
			// Only rule 3 has a future item. The "Outro" rule yields nothing, so the result is
			// just that future item, and the rule list must be passed to Associa.
			var futura = new ManutencaoAgendadaBO { IdRegra = 3, HorimetroPrevisto = 100 };
			repo.Setup(r => r.RegrasDeManutencao.ListaRegrasAtivas()).Returns(new List<RegraDeManutencaoBO> { horas, outra });
			repo.Setup(r => r.ManutencoesAgendadas.ListaManutencoesFuturas()).Returns(new List<ManutencaoAgendadaBO> { futura });
			repo.Setup(r => r.ItensDoImobilizado.ConsultaUltimaLeituraDeHorimetroOdometro(8)).Returns(50);

			var manutencoes = new AgendaDeManutencoesService(repo.Object).GeraProximasManutencoes();

			Assert.Same(futura, Assert.Single(manutencoes));
			repo.Verify(r => r.Associa(It.IsAny<IEnumerable<RegraDeManutencaoBO>>()));
		}

		[Fact]
		public void C4_02_atualiza_manutencao_agendada()
		{
			var m = new ManutencaoAgendadaBO();
			// All DTO fields, including ids and TimeStamp, are set. The asserts cover the dates,
			// readings, IdRegra and cycle type.
			m.Atualiza(new ManutencaoAgendadaDTO { DataPrevista = new DateTime(2024, 5, 1), DataRealizada = new DateTime(2024, 5, 3), HorimetroPrevisto = 500,
				HorimetroRealizado = 510, IdItemDeImobilizado = 8, IdRegra = 3, IdTipoDeManutencao = 2, KmPrevisto = 900, KmRealizado = 905,
				Observacoes = "ok", TimeStamp = new byte[] { 1 }, TipoDeCiclo = "Horas" });

			Assert.Equal(new DateTime(2024, 5, 3), m.DataRealizada);
			Assert.Equal(new DateTime(2024, 5, 1), m.DataPrevista);
			Assert.Equal(510, m.HorimetroRealizado);
			Assert.Equal(500, m.HorimetroPrevisto);
			Assert.Equal(905, m.KmRealizado);
			Assert.Equal(900, m.KmPrevisto);
			Assert.Equal(3, m.IdRegra);
			Assert.Equal("Horas", m.TipoDeCiclo);
		}
	}
}
