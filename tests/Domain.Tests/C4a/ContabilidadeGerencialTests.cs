/*
 * Tests the management-accounting business objects and what they build. Agricultural-year dates
 * and validation depend on system parameters, and year-end closing entries are built from account
 * movements. Budget appropriations and their items, out-of-period posting authorisations and RPS
 * batches are covered too. Each test stubs only the parameters or accounts that the object under
 * test reads from the mocked IRepositorio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Xunit;

namespace Domain.Tests.C4a
{
	public class ContabilidadeGerencialTests
	{
		[Fact]
		public void C4_36_atualiza_ano_agricola_com_datas_pelo_mes_inicial()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("MES_INICIAL_DO_ANO_AGRICOLA")).Returns(7);
			var ano = new AnoAgricolaBO { Repositorio = repo.Object };

			// Starting month 7 makes the year run from 2023-07-01 to 2024-06-30.
			ano.Atualiza(new AnoAgricolaDTO { AnoInicial = 2023, AnoFinal = 2024, AnoFormatado = "2023/2024", Ativo = true });

			Assert.Equal(new DateTime(2023, 7, 1), ano.DataInicial);
			Assert.Equal(new DateTime(2024, 6, 30), ano.DataFinal);
			Assert.Equal("2023/2024", ano.AnoFormatado);
			Assert.Equal(2024, ano.AnoFinal);
			Assert.True(ano.Ativo);

			// Month 1 gives 2023-01-01 to 2023-12-31, a calendar year that starts in the initial
			// year. A month outside 1–12 is refused.
			ano.AlteraMesInicial(1);
			Assert.Equal(new DateTime(2023, 1, 1), ano.DataInicial);
			Assert.Equal(new DateTime(2023, 12, 31), ano.DataFinal);
			Assert.Equal("Mês incorreto!", Assert.Throws<Exception>(() => ano.AlteraMesInicial(13)).Message);
		}

		[Theory]
		[InlineData("aaaa", 2024, 0, null)]
		[InlineData("aaaa", 24, 0, "O ano deve possuir 4 dígitos!")]
		[InlineData("aaaa/aaaa", 2023, 0, "Ano final não informado!\r\nO ano final deve possuir 4 dígitos!")]
		[InlineData("aaaa/aaaa", 2023, 24, "O ano final deve possuir 4 dígitos!")]
		[InlineData("aaaa/aaaa", 0, 2024, "Ano não informado!\r\nO ano deve possuir 4 dígitos!")]
		public void C4_37_valida_anos_de_quatro_digitos_pelo_formato(string formato, int inicial, int final, string erro)
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametro("FORMATO_ANO")).Returns(formato);
			var ano = new AnoAgricolaBO { Repositorio = repo.Object, AnoInicial = inicial, AnoFinal = final };

			// Record.Exception returns null when validation passes. The messages are compared
			// after trimming trailing whitespace, with the expected line breaks mapped to
			// Environment.NewLine. With format "aaaa" only the initial year is checked. With
			// "aaaa/aaaa" a four-digit final year is also required, and the missing-year and
			// digit-count errors are both listed.
			var ex = Record.Exception(() => ano.Valida());

			Assert.Equal(erro?.Replace("\r\n", Environment.NewLine), ex?.Message.TrimEnd());
		}

		[Fact]
		public void C4_38_encerramento_zera_contas_de_resultado_contra_lucros()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_LUCROS")).Returns(new ContaContabilBO { Id = 90, CodigoReduzido = 900, Nome = "Lucros" });
			repo.Setup(r => r.ContasContabeis.ConsultaConta(30)).Returns(new ContaContabilBO { Id = 30, Natureza = "CREDORA" });
			repo.Setup(r => r.ContasContabeis.ConsultaConta(40)).Returns(new ContaContabilBO { Id = 40, Natureza = "DEVEDORA" });
			var ano = new AnoAgricolaBO { Repositorio = repo.Object, Id = 3, AnoFormatado = "2024", DataFinal = new DateTime(2024, 12, 31) };
			var movimentos = new List<MovimentoContabilDTO>
			{
				new MovimentoContabilDTO { IdConta = 30, CodigoReduzidoDaConta = 301, NomeDaConta = "Receita", ValorDebito = 100, ValorCredito = 1000 },
				new MovimentoContabilDTO { IdConta = 40, CodigoReduzidoDaConta = 401, NomeDaConta = "Despesa", ValorDebito = 600 },
				new MovimentoContabilDTO { IdConta = 40, ValorDebito = 5, ValorCredito = 5 }
			};

			// The credit-nature revenue nets 1000 − 100 = 900 and is debited 900 to zero it. The
			// debit-nature expense nets 600, since the 5/5 line adds nothing, and is credited 600.
			// The 300 difference is profit credited to Lucros. Valor is the debit total of 900,
			// spread over three lines named "code - name".
			var lucro = ano.GeraLancamentoDeEncerramento(1, movimentos);

			Assert.Equal("ENCERRAMENTO DO EXERCÍCIO 2024", lucro.Historico);
			Assert.Equal(new DateTime(2024, 12, 31), lucro.DataReferencia);
			Assert.Equal("EncerramentoDeExercicio", lucro.Origem);
			Assert.True(lucro.IsTransferenciaDeSaldo);
			Assert.Equal(900m, lucro.Valor);
			Assert.Equal(3, lucro.Partidas.Count);
			Assert.Equal("301 - Receita", lucro.Debitos.Single().NomeDaContaContabil);
			Assert.Equal(new decimal?[] { 600, 300 }, lucro.Creditos.Select(c => c.ValorCredito));
			Assert.Equal("900 - Lucros", lucro.Creditos.Last().NomeDaContaContabil);

			// An expense of 1200 against revenue of 900 is a loss of 300. It is debited to Lucros
			// (account 90) next to the revenue's 900, so Valor is 1200.
			movimentos[1].ValorDebito = 1200;
			var prejuizo = ano.GeraLancamentoDeEncerramento(1, movimentos);
			Assert.Equal(1200m, prejuizo.Valor);
			Assert.Equal(new decimal?[] { 900, 300 }, prejuizo.Debitos.Select(c => c.ValorDebito));
			Assert.Equal(90, prejuizo.Debitos.Last().IdContaContabil);
		}

		[Fact]
		public void C4_38_sem_conta_de_lucros_ou_conta_inexistente()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_LUCROS")).Returns((ContaContabilBO)null);
			var ano = new AnoAgricolaBO { Repositorio = repo.Object };
			// Closing fails first on a missing profit account, then on any movement whose account
			// does not exist.
			Assert.Equal("Conta de lucros e prejuízos não definida!", Assert.Throws<Exception>(() => ano.GeraLancamentoDeEncerramento(1, new List<MovimentoContabilDTO>())).Message);

			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_LUCROS")).Returns(new ContaContabilBO { Id = 90 });
			Assert.Equal("Conta contábil 77 não encontrada!", Assert.Throws<Exception>(() => ano.GeraLancamentoDeEncerramento(1, new List<MovimentoContabilDTO> { new MovimentoContabilDTO { IdConta = 77 } })).Message);
		}

		[Fact]
		public void C4_39_atualiza_apropriacao_do_budget_e_itens()
		{
			var apropriacao = new ApropriacaoDoBudgetBO();
			apropriacao.Atualiza(new ApropriacaoDoBudgetDTO { Descricao = "Adubo", IdOrigem = 4, Origem = "OrdemDeCompra", Valor = 1000,
				Itens = new List<ApropriacaoDoBudgetDTO.Item> { new ApropriacaoDoBudgetDTO.Item { IdConta = 10, Percentagem = 60, Valor = 600 }, new ApropriacaoDoBudgetDTO.Item { IdConta = 11, Percentagem = 40, Valor = 400 } } });

			Assert.Equal("Adubo", apropriacao.Descricao);
			Assert.Equal(1000m, apropriacao.Valor);
			Assert.Equal(new[] { 10, 11 }, apropriacao.Itens.Select(i => i.IdConta));
			Assert.Equal(new[] { 600m, 400m }, apropriacao.Itens.Select(i => i.Valor));
			Assert.Equal(40m, apropriacao.Itens[1].Percentagem);

			// Setting the appropriation's Id carries into every item's IdApropriacao.
			apropriacao.Id = 8;
			Assert.All(apropriacao.Itens, i => Assert.Equal(8, i.IdApropriacao));
		}

		[Fact]
		public void C4_39_reeditar_a_apropriacao_atualiza_os_itens_no_lugar()
		{
			var apropriacao = new ApropriacaoDoBudgetBO { Id = 8 };
			Func<decimal, ApropriacaoDoBudgetDTO> dto = v => new ApropriacaoDoBudgetDTO { Valor = 10000, Itens = new List<ApropriacaoDoBudgetDTO.Item> {
				new ApropriacaoDoBudgetDTO.Item { IdApropriacao = 8, IdConta = 4101, Valor = v }, new ApropriacaoDoBudgetDTO.Item { IdApropriacao = 8, IdConta = 4102, Valor = 10000 - v } } };

			apropriacao.Atualiza(dto(6000));
			// On the first edit the items are new, with Id 0.
			Assert.Equal(new[] { "0:4101:6000", "0:4102:4000" }, apropriacao.Itens.Select(i => i.Id + ":" + i.IdConta + ":" + i.Valor));

			apropriacao.Itens[0].Id = 21;
			apropriacao.Itens[1].Id = 22;
			// Items for the same accounts keep their Ids 21 and 22 and only take the new values,
			// so re-editing updates the rows rather than adding new ones.
			apropriacao.Atualiza(dto(7000));
			Assert.Equal(new[] { "21:4101:7000", "22:4102:3000" }, apropriacao.Itens.Select(i => i.Id + ":" + i.IdConta + ":" + i.Valor));
		}

		[Fact]
		public void C4_40_autoriza_e_cancela_uma_vez_so()
		{
			var autorizacao = new AutorizacaoDeLancamentoForaDoPrazoBO { Id = 6 };
			autorizacao.Autoriza(new AutorizacaoDeLancamentoForaDoPrazoDTO { IdUsuario = 4, Motivo = "fechamento atrasado",
				PeriodoDeReferencia = new BasicPeriodoDTO { DataInicial = new DateTime(2024, 1, 1), DataFinal = new DateTime(2024, 1, 31) },
				PeriodoDeVigencia = new BasicPeriodoDTO { DataInicial = new DateTime(2024, 2, 1), DataFinal = new DateTime(2024, 2, 5) } }, 9);

			Assert.Equal(new DateTime(2024, 1, 31), autorizacao.DataDeReferenciaFinal);
			Assert.Equal(new DateTime(2024, 2, 1), autorizacao.DataDeVigenciaInicial);
			Assert.Equal(new DateTime(2024, 2, 5), autorizacao.DataDeVigenciaFinal);
			Assert.Equal(4, autorizacao.IdUsuario);
			Assert.Equal(9, autorizacao.IdUsuarioCriador);
			// Autoriza stores the reference end, the validity range and authorised user 4. It
			// takes the creator from the second argument (9) and assigns a new Uid.
			Assert.NotEqual(Guid.Empty, autorizacao.Uid);

			autorizacao.Cancela(2);
			Assert.Equal(2, autorizacao.IdUsuarioCancelador);
			Assert.NotNull(autorizacao.DataEHoraDoCancelamento);
			// A second cancel throws, and the message carries the authorisation id.
			Assert.Equal("A autorização 6 já está cancelada!", Assert.Throws<Exception>(() => autorizacao.Cancela(3)).Message);
		}

		[Fact]
		public void C4_41_atualiza_lote_de_rps()
		{
			// Checks that each DTO field is copied onto the batch.
			var lote = new Domain.Servicos.LoteDeRPSBO();
			lote.Atualiza(new LoteDeRPSDTO { DataRecebimento = new DateTime(2024, 5, 2), IdEmpresa = 1, NumeroDoLote = 15, NumeroProtocolo = "ABC123", Situacao = 4 });

			Assert.Equal(new DateTime(2024, 5, 2), lote.DataRecebimento);
			Assert.Equal(1, lote.IdEmpresa);
			Assert.Equal(15, lote.NumeroDoLote);
			Assert.Equal("ABC123", lote.NumeroProtocolo);
			Assert.Equal(4, lote.Situacao);
		}
	}
}
