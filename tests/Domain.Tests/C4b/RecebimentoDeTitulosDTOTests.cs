/*
 * Checks the batch of title receipts: adding up the amounts from each receipt and validating the
 * whole batch, where every error is collected into one message. It also checks the validation of a
 * single accounting classification against a small chart of accounts. Lote builds a batch over one
 * receivable, and Classifica fills in all four classifications.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.dto;
using Domain.entity;
using Infra.Type;
using Xunit;
using Classificacao = Domain.dto.RecebimentoDeTitulosDTO.ClassificacaoContabil;

namespace Domain.Tests.C4b
{
	public class RecebimentoDeTitulosDTOTests
	{
		/// <summary>
		/// Account 2 is level 2, which the messages treat as not analytic. Account 3 is flagged to
		/// require both a cost center and a business unit, and account 4 a business unit only.
		/// </summary>
		static readonly List<ContaContabilDTO> Contas = new List<ContaContabilDTO>
		{
			new ContaContabilDTO { Id = 1, Grau = 3 },
			new ContaContabilDTO { Id = 2, Grau = 2 },
			new ContaContabilDTO { Id = 3, Grau = 3, ExigeCentroDeCustos = true, ExigeUnidadeDeNegocios = true },
			new ContaContabilDTO { Id = 4, Grau = 3, ExigeUnidadeDeNegocios = true },
		};

		/// <summary>
		/// There is one receivable of 100, issued on March 1. Two receipts go against it: the first
		/// has the variable principal, discount and interest, and the second has principal 20 with
		/// a fine, another addition and an exchange variation.
		/// </summary>
		static RecebimentoDeTitulosDTO Lote(decimal principal, decimal desconto, decimal juros) => new RecebimentoDeTitulosDTO
		{
			DataDeRecebimento = new DateTime(2024, 3, 10),
			IdContaFavorecida = 9,
			TitulosRecebidos = new List<ContaAReceber> { new ContaAReceber { Id = 1, DataEmissao = new DateTime(2024, 3, 1), ValorPrincipalAReceber = 100m } },
			Recebimentos = new ExtendedBindingList<RecebimentoDeTitulo>
			{
				new RecebimentoDeTitulo { IdContaAReceber = 1, ValorPrincipal = principal, ValorDosDescontos = desconto, ValorDosJuros = juros },
				new RecebimentoDeTitulo { IdContaAReceber = 1, ValorPrincipal = 20m, ValorDaMulta = 1m, ValorDeOutrosAcrescimos = 0.5m, ValorDaVariacaoCambial = -0.25m },
			},
		};

		[Fact]
		public void C4_52_calcula_totais_do_lote_de_recebimentos()
		{
			var lote = Lote(80m, 3m, 2m);

			// The principal is 80+20=100. The amount to receive is 100−3+1+2+0.5−0.25=100.25.
			lote.CalculaTotais();

			Assert.Equal((100m, 3m, 1m, 2m, 0.5m, -0.25m), (lote.ValorPrincipal, lote.ValorDosDescontos, lote.ValorDaMulta, lote.ValorDosJuros, lote.ValorDeOutrosAcrescimos, lote.ValorDaVariacaoCambial));
			Assert.Equal(100.25m, lote.ValorParaRecebimento);
		}

		[Fact]
		public void C4_53_valida_recebimento_acumula_erros()
		{
			// Each change below breaks one rule. The principal is 120+20=140, above the balance of
			// 100. The date is before issue, the account is 0, 50 does not match the total, and
			// the discount classification has no account.
			var lote = Lote(120m, 3m, 0m);
			lote.DataDeRecebimento = new DateTime(2024, 2, 1);
			lote.IdContaFavorecida = 0;
			lote.CalculaTotais();
			lote.ValorDaMovimentacaoFinanceira = 50m;
			Classifica(lote);
			lote.ClassificacaoDesconto = new Classificacao { Referencia = "desconto" };

			var erro = Assert.Throws<Exception>(() => lote.Valida(Contas));

			// The errors are joined with Environment.NewLine in a fixed order, so changing the
			// order of the checks changes this text.
			Assert.Equal("Data de recebimento inferior à data de emissão!" + Environment.NewLine
				+ "Valor principal superior ao saldo a receber!" + Environment.NewLine
				+ "Conta favorecida não informada!" + Environment.NewLine
				+ "Valor da baixa não corresponde ao valor do lançamento financeiro!" + Environment.NewLine
				+ "Conta para desconto não informada!", erro.Message);
		}

		[Fact]
		public void C4_53_valida_recebimento_correto_nao_lanca()
		{
			var lote = Lote(80m, 3m, 0m);
			lote.CalculaTotais();
			// Makes the financial movement equal the batch total, which clears the mismatch error.
			lote.ValorDaMovimentacaoFinanceira = lote.ValorParaRecebimento;
			Classifica(lote);

			lote.Valida(Contas);
		}

		static void Classifica(RecebimentoDeTitulosDTO lote)
		{
			lote.ClassificacaoDesconto = new Classificacao { Referencia = "desconto", IdConta = 1 };
			lote.ClassificacaoMulta = new Classificacao { Referencia = "multa", IdConta = 3, IdCentroDeCusto = 5 };
			lote.ClassificacaoOutrosAcrescimos = new Classificacao { Referencia = "outros", IdConta = 4, IdUnidadeDeNegocio = 2 };
			lote.ClassificacaoVariacaoCambial = new Classificacao { Referencia = "variação", IdConta = 1 };
		}

		[Theory]
		[InlineData(7, null, null, "A conta informada para juros não consta no cadastro!")]
		[InlineData(2, null, null, "A conta informada para juros não é analítica!")]
		[InlineData(4, null, null, "Unidade de negócio para juros não informada!\r\n")]
		[InlineData(1, 3, 4, "Unidade de negócio desnecessária para juros!\r\nCentro de custos desnecessário para juros!\r\n")]
		[InlineData(3, null, null, "Centro de custos para juros não informado!\r\n")]
		public void C4_53_classificacao_contabil_valida_conta(int idConta, int? idUnidade, int? idCentro, string mensagem)
		{
			var classificacao = new Classificacao { Referencia = "juros", IdConta = idConta, IdUnidadeDeNegocio = idUnidade, IdCentroDeCusto = idCentro };

			var erro = Assert.Throws<Exception>(() => classificacao.Valida(Contas));

			Assert.Equal(mensagem.Replace("\r\n", Environment.NewLine), erro.Message);
		}
	}
}
