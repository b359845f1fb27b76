/*
 * Tests PagamentoDeTitulosDTO. DivideEmParcelas spreads each payment's principal and interest
 * across the installments in proportion, and PagamentosDaParcela lists the payments for one
 * installment. Account classification and payee e-mail validation are also checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.dto;
using Xunit;
using Classificacao = Domain.dto.PagamentoDeTitulosDTO.ClassificacaoContabil;

namespace Domain.Tests.C3
{
	public class PagamentoDeTitulosDTOTests
	{
		[Fact]
		public void C3_56_divide_pagamentos_em_parcelas_proporcionais()
		{
			// Payments of 100 + 1 interest and 50 add up to 151, the installment plan's total.
			var dto = new PagamentoDeTitulosDTO
			{
				Pagamentos = new List<PagamentoDeTitulosDTO.Pagamento>
				{
					new PagamentoDeTitulosDTO.Pagamento { IdContaAPagar = 1, ValorPrincipal = 100m, ValorDosJuros = 1m },
					new PagamentoDeTitulosDTO.Pagamento { IdContaAPagar = 2, ValorPrincipal = 50m },
				},
				Parcelamento = new ParcelamentoDTO { NumeroDeParcelas = 3, ValorTotal = 151m, Parcelas = Enumerable.Range(1, 3).Select(n => new ParcelamentoDTO.Parcela { Numero = n, Valor = 151m / 3 }).ToList() },
			};

			dto.DivideEmParcelas();

			// 100 / 3 rounds to 33.33 twice, and the last installment takes the remainder, 33.34.
			// Interest of 1 splits the same way: 0.33, 0.33, 0.34.
			Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, dto.Pagamentos[0].Parcelas.Select(p => p.ValorPrincipal));
			Assert.Equal(new[] { 0.33m, 0.33m, 0.34m }, dto.Pagamentos[0].Parcelas.Select(p => p.ValorDosJuros));
			// Installment 2 holds one entry per payment, each labelled "2/3". The second payment's
			// share is 50 / 3, rounded to 16.67.
			var segunda = dto.PagamentosDaParcela(2);
			Assert.Equal(new[] { 1, 2 }, segunda.Select(p => p.IdContaAPagar));
			Assert.Equal(new[] { "2/3", "2/3" }, segunda.Select(p => p.NumeroParcela));
			Assert.Equal(16.67m, segunda[1].ValorPrincipal);
		}

		/// <summary>
		/// Account 1 (Grau 3) is rejected as not analytic while the Grau 5 accounts pass. The Exige
		/// flags decide whether a business unit or cost center is required.
		/// </summary>
		static readonly List<ContaContabilDTO> Plano = new List<ContaContabilDTO>
		{
			new ContaContabilDTO { Id = 1, Grau = 3 },
			new ContaContabilDTO { Id = 2, Grau = 5, ExigeUnidadeDeNegocios = true },
			new ContaContabilDTO { Id = 3, Grau = 5, ExigeUnidadeDeNegocios = true, ExigeCentroDeCustos = true },
			new ContaContabilDTO { Id = 4, Grau = 5 },
		};

		/// <summary>
		/// Every failed rule adds its own line to one message, and the test joins those lines with
		/// "|". Account 0 counts as not informed, while 9 is missing from the plan.
		/// </summary>
		[Theory]
		[InlineData(2, 4, null, null)]
		[InlineData(3, null, 7, null)]
		[InlineData(0, null, null, "Conta para juros não informada!")]
		[InlineData(9, null, null, "A conta informada para juros não consta no cadastro!")]
		[InlineData(1, null, null, "A conta informada para juros não é analítica!")]
		[InlineData(2, null, null, "Unidade de negócio para juros não informada!")]
		[InlineData(3, null, null, "Centro de custos para juros não informado!")]
		[InlineData(4, 4, 7, "Unidade de negócio desnecessária para juros!|Centro de custos desnecessário para juros!")]
		public void C3_57_valida_classificacao_contabil(int idConta, int? idUnidade, int? idCentro, string erros)
		{
			var classificacao = new Classificacao { Referencia = "juros", IdConta = idConta, IdUnidadeDeNegocio = idUnidade, IdCentroDeCusto = idCentro };
			var falha = Record.Exception(() => classificacao.Valida(Plano));
			Assert.Equal(erros, falha == null ? null : string.Join("|", falha.Message.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)));
		}

		[Theory]
		[InlineData("contas@acme.com.br", null)]
		[InlineData(null, "Email do favorecido ACME não informado!")]
		[InlineData("contas@acme", "Email do favorecido ACME inválido!")]
		[InlineData("x", "Email do favorecido ACME maior que 255 caracteres!")]
		public void C3_57_valida_email_do_favorecido(string email, string erro)
		{
			// "x" becomes 250 letters plus "@acme.com", 259 characters, which exceeds the 255
			// limit.
			var favorecido = new PagamentoDeTitulosDTO.Favorecido { Nome = "ACME", Email = email == "x" ? new string('a', 250) + "@acme.com" : email };
			// The message is trimmed because it carries surrounding whitespace.
			Assert.Equal(erro, Record.Exception(() => favorecido.Valida())?.Message.Trim());
		}
	}
}
