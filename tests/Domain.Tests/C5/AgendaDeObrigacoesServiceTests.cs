/*
 * Tests AgendaDeObrigacoesService in two parts. VerificaDuplicidade looks for an entry of the same
 * obligation and client inside the period that the obligation's periodicity assigns to the date.
 * CriaObrigacoesAgendadas expands active recurring obligations over a date range for the given
 * clients and reuses entries already stored up to the end of the range. The repository, Sub, D and
 * PtBr come from the statically imported Fakes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Obrigacoes;
using Moq;
using Xunit;
using static Domain.Tests.C5.Fakes;

namespace Domain.Tests.C5
{
	public class AgendaDeObrigacoesServiceTests
	{
		/// <summary>
		/// Periods are aligned to the calendar year. For example, a Semestral date of 2024-08-15
		/// searches 2024-07-01 to 2024-12-31, and a Bimestral date of 2024-02-15 ends on 2024-02-29
		/// because 2024 is a leap year.
		/// </summary>
		[Theory]
		[InlineData("Anual", "2024-08-15", "2024-01-01", "2024-12-31")]
		[InlineData("Semestral", "2024-03-15", "2024-01-01", "2024-06-30")]
		[InlineData("Semestral", "2024-08-15", "2024-07-01", "2024-12-31")]
		[InlineData("Trimestral", "2024-05-15", "2024-04-01", "2024-06-30")]
		[InlineData("Trimestral", "2024-11-15", "2024-10-01", "2024-12-31")]
		[InlineData("Bimestral", "2024-02-15", "2024-01-01", "2024-02-29")]
		[InlineData("Bimestral", "2024-08-15", "2024-07-01", "2024-08-31")]
		[InlineData("Mensal", "2024-02-15", "2024-02-01", "2024-02-29")]
		public void C5_18_VerificaDuplicidade_procura_no_periodo_da_periodicidade(string periodicidade, string data, string inicio, string fim)
		{
			var repo = Repo();
			repo.Sub(r => r.Obrigacoes).Setup(o => o.Consulta(2)).Returns(new ObrigacaoBO { Periodicidade = periodicidade });
			var agendadas = repo.Sub(r => r.ObrigacoesAgendadas);
			agendadas.Setup(a => a.Lista(7, 2, It.IsAny<DateTime>(), It.IsAny<DateTime>())).Returns(new List<ObrigacaoAgendadaBO>());

			new AgendaDeObrigacoesService(repo.Object).VerificaDuplicidade(new ObrigacaoAgendadaDTO { IdObrigacao = 2, IdCliente = 7, DataAgendada = DateTime.Parse(data) });

			// Verify fails unless Lista was called with exactly these period bounds.
			agendadas.Verify(a => a.Lista(7, 2, DateTime.Parse(inicio), DateTime.Parse(fim)));
		}

		/// <summary>
		/// The new date, 20 March, clashes with the stored 10 March because a Mensal period covers
		/// all of March. The message names the assigned user, or says no user is assigned. The date
		/// is formatted under pt-BR.
		/// </summary>
		[Theory]
		[InlineData(5, "Obrigação já consta na agenda de Ana em 10/03/2024")]
		[InlineData(null, "Obrigação já consta em 10/03/2024, mas sem usuário designado")]
		public void C5_18_VerificaDuplicidade_falha_se_ja_agendada(int? idUsuario, string mensagem)
		{
			var repo = Repo();
			repo.Sub(r => r.Obrigacoes).Setup(o => o.Consulta(2)).Returns(new ObrigacaoBO { Periodicidade = "Mensal" });
			repo.Sub(r => r.ObrigacoesAgendadas).Setup(a => a.Lista(7, 2, D(2024, 3, 1), D(2024, 3, 31)))
				.Returns(new List<ObrigacaoAgendadaBO> { new ObrigacaoAgendadaBO { DataAgendada = D(2024, 3, 10), IdUsuario = idUsuario } });
			repo.Sub(r => r.Usuarios).Setup(u => u.Consulta(5)).Returns(new UsuarioBO { Nome = "Ana" });
			var servico = new AgendaDeObrigacoesService(repo.Object);

			PtBr(() => Assert.Equal(mensagem, Assert.Throws<Exception>(() => servico.VerificaDuplicidade(new ObrigacaoAgendadaDTO { IdObrigacao = 2, IdCliente = 7, DataAgendada = D(2024, 3, 20) })).Message));
			// An obligation Id that is missing, or one with no setup (3), fails before any
			// duplicate search.
			Assert.Equal("Obrigação não informada!", Assert.Throws<Exception>(() => servico.VerificaDuplicidade(new ObrigacaoAgendadaDTO())).Message);
			Assert.Equal("Obrigação 3 não encontrada!", Assert.Throws<Exception>(() => servico.VerificaDuplicidade(new ObrigacaoAgendadaDTO { IdObrigacao = 3 })).Message);
		}

		/// <summary>
		/// The mensal obligation's day 10 falls on Sunday 2024-03-10, so the entry moves to Monday
		/// 2024-03-11. The stored April entry is reused and its user changes from 4 to 5 to match
		/// the assignment. For obligation 1, the test expects only these two entries: the stored
		/// May entry already has user 5, and client 9's assignment has no user. The daily
		/// obligation yields each weekday from March to May: 21 + 22 + 23 = 66.
		/// </summary>
		[Fact]
		public void C5_19_CriaObrigacoesAgendadas_mensais_e_diarias()
		{
			var repo = Repo();
			var mensal = new ObrigacaoBO { Id = 1, Nome = "DCTF", Periodicidade = "Mensal", Dia = 10, MesInicial = 1, AnoInicial = 2024 };
			var diaria = new ObrigacaoBO { Id = 2, Nome = "Caixa", Periodicidade = "Diária", Dia = 1, MesInicial = 3, AnoInicial = 2024 };
			repo.Sub(r => r.Obrigacoes).Setup(o => o.ListaObrigacoesRecorrentesAtivas()).Returns(new List<ObrigacaoBO> { mensal, diaria });
			repo.Sub(r => r.AtribuicoesDeObrigacoes).Setup(a => a.Lista(It.IsAny<IEnumerable<int>>(), It.IsAny<IEnumerable<int>>())).Returns(new List<AtribuicaoDeObrigacaoBO> {
				new AtribuicaoDeObrigacaoBO { IdObrigacao = 1, IdCliente = 8, IdUsuario = 5 },
				new AtribuicaoDeObrigacaoBO { IdObrigacao = 1, IdCliente = 9 },
				new AtribuicaoDeObrigacaoBO { IdObrigacao = 2, IdCliente = 8, IdUsuario = 6 } });
			var abril = new ObrigacaoAgendadaBO { IdObrigacao = 1, IdCliente = 8, DataAgendada = D(2024, 4, 10), IdUsuario = 4 };
			var maio = new ObrigacaoAgendadaBO { IdObrigacao = 1, IdCliente = 8, DataAgendada = D(2024, 5, 10), IdUsuario = 5 };
			repo.Sub(r => r.ObrigacoesAgendadas).Setup(a => a.Lista(D(2024, 5, 31))).Returns(new List<ObrigacaoAgendadaBO> { abril, maio });

			var agenda = new AgendaDeObrigacoesService(repo.Object).CriaObrigacoesAgendadas(D(2024, 3, 1), D(2024, 5, 31), new List<int> { 8, 9 });

			var mensais = agenda.Where(a => a.IdObrigacao == 1).ToList();
			Assert.Equal(new[] { D(2024, 3, 11), D(2024, 4, 10) }, mensais.Select(a => a.DataAgendada));
			Assert.Same(abril, mensais[1]);
			Assert.Equal(5, abril.IdUsuario);
			Assert.Equal("Em aberto", mensais[0].Situacao);
			Assert.Equal("DCTF", mensais[0].Nome);
			var diarias = agenda.Where(a => a.IdObrigacao == 2).Select(a => a.DataAgendada).ToList();
			Assert.Equal(66, diarias.Count);
			Assert.DoesNotContain(diarias, d => d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday);
			// The key is the obligation and client ids each padded to six digits, followed by the
			// year and month of the entry.
			Assert.Equal("000001000008202404", abril.Chave);
		}

		/// <summary>
		/// PrazoPorCliente takes the day from the assignment (10), not from the obligation (5).
		/// With DiaUtil set, it counts business days: July 2025 starts on a Tuesday, so the 10th
		/// weekday is July 14.
		/// </summary>
		[Fact]
		public void C5_19_dia_util_pelo_dia_do_cliente()
		{
			var repo = Repo();
			repo.Sub(r => r.Obrigacoes).Setup(o => o.ListaObrigacoesRecorrentesAtivas()).Returns(new List<ObrigacaoBO> { new ObrigacaoBO { Id = 3, Periodicidade = "Mensal", Dia = 5, DiaUtil = true, PrazoPorCliente = true } });
			repo.Sub(r => r.AtribuicoesDeObrigacoes).Setup(a => a.Lista(It.IsAny<IEnumerable<int>>(), It.IsAny<IEnumerable<int>>())).Returns(new List<AtribuicaoDeObrigacaoBO> {
				new AtribuicaoDeObrigacaoBO { IdObrigacao = 3, IdCliente = 20, IdUsuario = 5, Dia = 10, MesInicial = 7, AnoInicial = 2025 } });
			repo.Sub(r => r.ObrigacoesAgendadas).Setup(a => a.Lista(D(2025, 7, 31))).Returns(new List<ObrigacaoAgendadaBO>());

			var agenda = new AgendaDeObrigacoesService(repo.Object).CriaObrigacoesAgendadas(D(2025, 7, 1), D(2025, 7, 31), new List<int> { 20 });

			Assert.Equal(D(2025, 7, 14), Assert.Single(agenda).DataAgendada);
		}
	}
}
