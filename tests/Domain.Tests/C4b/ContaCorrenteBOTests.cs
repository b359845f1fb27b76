/*
 * Tests ContaCorrenteBO: Atualiza, opening-balance posting, next due date with a grace period, and
 * splitting agency and account numbers from their check digits. ImplantaSaldo reads existing
 * balances through a mocked MovimentacoesFinanceiras.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C4b
{
	public class ContaCorrenteBOTests
	{
		[Fact]
		public void C4_80_atualiza_conta_corrente_com_usuarios_e_beneficiario_final()
		{
			var conta = new ContaCorrenteBO();
			// User 99 must vanish, showing that Atualiza replaces the authorized-user list.
			conta.IdsUsuariosAutorizados.Add(99);

			conta.Atualiza(new ContaCorrenteDTO
			{
				Id = 3, Nome = "BB", CodigoAgencia = "1234-5", Numero = "6789-0", IdBanco = 1, IdEmpresa = 2, IdContaContabil = 40, DiaDeVencimento = 10,
				PossuiCobranca = true, CobrancaRegistrada = true, CodigoDaCarteiraDeCobranca = "17", ProximoNossoNumero = "100", TipoDeConta = "BANCO CONTA MOVIMENTO",
				IdsUsuariosAutorizados = new List<int> { 1, 2 },
				BeneficiarioFinal = new BeneficiarioFinalDTO { Id = 8, CodigoAgencia = "0001", NumeroConta = "555-1" },
			});

			Assert.Equal((3, "BB", "1234-5", "6789-0", 2, (int?)40, (int?)10, "17", "100"), (conta.Id, conta.Nome, conta.CodigoAgencia, conta.Numero, conta.IdEmpresa, conta.IdContaContabil, conta.DiaDeVencimento, conta.CodigoDaCarteiraDeCobranca, conta.ProximoNossoNumero));
			// TipoDeConta "BANCO CONTA MOVIMENTO" is what makes IsContaMovimento true.
			Assert.True(conta.PossuiCobranca && conta.CobrancaRegistrada && conta.IsContaMovimento);
			Assert.Equal(new[] { 1, 2 }, conta.IdsUsuariosAutorizados);
			Assert.Equal(((int?)8, "0001", "555-1"), (conta.IdBeneficiarioFinal, conta.CodigoAgenciaBeneficiarioFinal, conta.NumeroContaBeneficiarioFinal));

			// A DTO without BeneficiarioFinal clears the stored beneficiary id and account.
			conta.Atualiza(new ContaCorrenteDTO { IdsUsuariosAutorizados = new List<int>() });
			Assert.Equal(((int?)null, (string)null), (conta.IdBeneficiarioFinal, conta.NumeroContaBeneficiarioFinal));
		}

		/// <summary>
		/// ENTRADA posts operation 1 with a debit to account 40, and SAIDA posts operation 2 with a
		/// credit. The second argument, 7, becomes the movement's agricultural year.
		/// </summary>
		[Theory]
		[InlineData("ENTRADA", 1, 1500, null)]
		[InlineData("SAIDA", 2, null, 1500)]
		public void C4_81_implanta_saldo_inicial(string natureza, int idOperacao, int? debito, int? credito)
		{
			var repo = new Mock<IRepositorio>();
			// The loose repository mock returns null for the existing-balance lookup, so no
			// balance counts as implanted.
			repo.Em(r => r.MovimentacoesFinanceiras);
			var conta = new ContaCorrenteBO { Id = 3, Nome = "BB", IdEmpresa = 2, IdContaContabil = 40, Repositorio = repo.Object };

			var resultado = conta.ImplantaSaldo(new ImplantacaoDeSaldoEmContaCorrenteDTO { Data = new DateTime(2024, 1, 1), IdContaCorrente = 3, Natureza = natureza, Valor = 1500m }, 7);

			// The result lists the financial movement first and the accounting entry second.
			var movimentacao = Assert.IsType<MovimentacaoFinanceiraBO>(resultado[0]);
			var lancamento = Assert.IsType<LancamentoContabilBO>(resultado[1]);
			Assert.Equal(("IMPLANTAÇÃO DE SALDO", "Saldo inicial", "N", idOperacao, 7, 2, 1500m), (movimentacao.Descricao, movimentacao.Origem, movimentacao.Situacao, movimentacao.IdOperacao, movimentacao.IdAnoAgricola, movimentacao.IdEmpresa, movimentacao.Valor));
			Assert.Equal(("IMPLANTAÇÃO DE SALDO CONTA BB", "Implantação de saldo em c/c", 1500m), (lancamento.Historico, lancamento.Origem, lancamento.Valor.Value));
			var partida = Assert.Single(lancamento.Partidas);
			Assert.Equal((40, (decimal?)debito, (decimal?)credito), (partida.IdContaContabil, partida.ValorDebito, partida.ValorCredito));

			// The entry's IdOrigem follows the movement's Id even when the Id is assigned after
			// creation.
			movimentacao.Id = 55;
			Assert.Equal(55, lancamento.IdOrigem);
		}

		[Fact]
		public void C4_81_implanta_saldo_recusa_saldo_existente_e_conta_sem_conta_contabil()
		{
			var repo = new Mock<IRepositorio>();
			var movimentacoes = repo.Em(r => r.MovimentacoesFinanceiras);
			var conta = new ContaCorrenteBO { Id = 3, Repositorio = repo.Object };
			var dto = new ImplantacaoDeSaldoEmContaCorrenteDTO { Natureza = "ENTRADA" };

			// The first call passes the existing-balance check, because the loose mock returns
			// null, and fails for lack of an accounting account.
			Assert.Equal("A conta corrente não possui uma conta contábil associada!", Assert.Throws<Exception>(() => conta.ImplantaSaldo(dto, 1)).Message);
			movimentacoes.Setup(m => m.ConsultaMovimentacaoDeSaldoInicial(3)).Returns(new MovimentacaoFinanceiraBO { Data = new DateTime(2023, 12, 31) });
			// The second call fails on the existing balance even though the account is still
			// missing, so that check runs first. The separators are replaced because the date
			// format depends on culture.
			Assert.Equal("Saldo já implantado em 31/12/2023!", Assert.Throws<Exception>(() => conta.ImplantaSaldo(dto, 1)).Message.Replace('.', '/').Replace('-', '/'));
		}

		[Theory]
		[InlineData(null, "2024-02-20", 5, "2024-02-20")]  // no due day: base date
		[InlineData(10, "2024-02-05", 3, "2024-02-10")]    // same month, enough grace
		[InlineData(10, "2024-02-08", 3, "2024-03-10")]    // within grace: next month
		[InlineData(10, "2024-02-20", 0, "2024-03-10")]    // day passed: next month
		[InlineData(31, "2024-02-05", 0, "2024-02-29")]    // clamps to month end
		[InlineData(31, "2024-02-27", 5, "2024-03-31")]    // within grace after a short month: back to the due day
		public void C4_82_proximo_vencimento_com_carencia(int? dia, string dataBase, int carencia, string esperado)
		{
			// The worked case with due day 10, base Feb 8 and grace 3: 8 + 3 = 11 passes day 10,
			// so the due date moves to Mar 10. With base Feb 5, 5 + 3 = 8 stays before day 10,
			// giving Feb 10.
			var conta = new ContaCorrenteBO { DiaDeVencimento = dia };

			Assert.Equal(DateTime.Parse(esperado), conta.ProximoVencimentoComCarencia(DateTime.Parse(dataBase), carencia));
		}

		/// <summary>
		/// The text is split at the hyphen: "1234-5" gives 1234 and "5". A missing, empty or null
		/// part gives 0 for the number and a space for the digit.
		/// </summary>
		[Theory]
		[InlineData("1234-5", "6789-0", 1234, "5", 6789, "0", "0")]
		[InlineData("1234", "678-X", 1234, " ", 678, "X", " ")]
		[InlineData(null, null, 0, " ", 0, " ", " ")]
		[InlineData("12-", "99", 12, " ", 99, " ", " ")]
		public void C4_83_separa_agencia_conta_e_digitos(string agencia, string numero, int agenciaSemDv, string dvAgencia, int contaSemDv, string dvConta, string dvAgenciaConta)
		{
			var conta = new ContaCorrenteBO { CodigoAgencia = agencia, Numero = numero };

			Assert.Equal((agenciaSemDv, dvAgencia, contaSemDv, dvConta, dvAgenciaConta), (conta.CodigoAgenciaSemDigitoVerificador, conta.DigitoVerificadorDaAgencia, conta.NumeroContaSemDigitoVerificador, conta.DigitoVerificadorDaConta, conta.DigitoVerificadorDaAgenciaConta));
		}
	}
}
