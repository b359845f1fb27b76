/*
 * Exercises the ChequeBO situation rules. Emite succeeds only from "Não emitido", and
 * AlteraSituacao accepts or refuses each tested pair of current and requested situation. Each
 * theory row gives the expected exception message, or null for success, and a refused change must
 * leave Situacao untouched.
 */
using System;
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class ChequeBOTests
	{
		[Theory]
		[InlineData("Não emitido", null)]
		[InlineData("Emitido", "O cheque 850 já foi emitido!")]
		[InlineData("Cancelado", "O cheque 850 está cancelado!")]
		public void C3_50_emite_cheque(string situacao, string erro)
		{
			var cheque = new ChequeBO { Numero = 850, Situacao = situacao };
			// The issue date comes from the second argument, not from the DTO. Record.Exception
			// returns null when nothing is thrown, so falha?.Message is null on success.
			var falha = Record.Exception(() => cheque.Emite(new ChequeAEmitirDTO { IdClienteFornecedor = 9, NomeDoFavorecido = "ACME", Valor = 1500m }, D(2024, 5, 2)));

			Assert.Equal(erro, falha?.Message);
			if (erro != null) return;
			Assert.Equal("Emitido", cheque.Situacao);
			Assert.Equal(D(2024, 5, 2), cheque.DataDeEmissao);
			Assert.Equal(("ACME", 9, 1500m), (cheque.NomeDoFavorecido, cheque.IdClienteFornecedor.Value, cheque.Valor));
		}

		[Theory]
		[InlineData("Emitido", "Devolvido", null)]
		[InlineData("Não emitido", "Cancelado", null)]
		[InlineData("Não emitido", "Sustado", "Operação incompatível com cheques ainda não emitidos!")]
		[InlineData("Cancelado", "Cancelado", "Cheque já cancelado!")]
		[InlineData("Cancelado", "Devolvido", "Operação incompatível com cheques cancelados!")]
		[InlineData("Cancelado", "Não emitido", null)]
		[InlineData("Devolvido", "Devolvido", "Cheque já devolvido!")]
		[InlineData("Devolvido", "Sustado", "Operação incompatível com cheques devolvidos!")]
		[InlineData("Sustado", "Sustado", "O cheque já foi sustado!")]
		[InlineData("Sustado", "Emitido", null)]
		public void C3_51_altera_situacao_conforme_transicoes(string atual, string nova, string erro)
		{
			var cheque = new ChequeBO { Situacao = atual };
			var falha = Record.Exception(() => cheque.AlteraSituacao(new AlteracaoDeSituacaoDeChequeDTO { Situacao = nova, TimeStamp = new byte[] { 2 } }));

			Assert.Equal(erro, falha?.Message);
			// On success the requested situation is stored; on any refusal the current one must
			// remain, e.g. Cancelado to Devolvido keeps Cancelado.
			Assert.Equal(erro == null ? nova : atual, cheque.Situacao);
		}
	}
}
