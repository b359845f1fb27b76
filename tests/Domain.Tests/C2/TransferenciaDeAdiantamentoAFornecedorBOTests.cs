/*
 * Checks transfers of a supplier advance between two advance accounts in different companies. A
 * transfer yields a credit on the source and a debit on the destination, limited to the source
 * balance. Its accounting goes through an active loan contract between the companies when there is
 * one, and through the parametrised transfers account otherwise.
 */
using System;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class TransferenciaDeAdiantamentoAFornecedorBOTests
	{
		readonly Mock<IRepositorio> repo = Repo();
		/// <summary>
		/// The source belongs to holder 3 in company 1 with ledger account 150; the destination
		/// belongs to holder 4 in company 2 with account 151.
		/// </summary>
		readonly ContaDeAdiantamentoBO origem, destino;

		public TransferenciaDeAdiantamentoAFornecedorBOTests()
		{
			origem = new ContaDeAdiantamentoBO { Id = 1, IdTitular = 3, IdEmpresa = 1, IdContaContabil = 150, Repositorio = repo.Object };
			destino = new ContaDeAdiantamentoBO { Id = 2, IdTitular = 4, IdEmpresa = 2, IdContaContabil = 151, Repositorio = repo.Object };
			repo.M(r => r.ClientesFornecedores).Setup(c => c.Consulta(It.IsAny<int>())).Returns((int id) => new ClienteFornecedorBO { Id = id, Nome = "Forn" + id });
			// The source balance is 100 only for the transfer date; the test transfers exactly
			// that amount.
			repo.M(r => r.ContasDeAdiantamento).Setup(c => c.ConsultaSaldo(1, D(2024, 4, 1))).Returns(100m);
			repo.M(r => r.ContasDeAdiantamento).Setup(c => c.Consulta(It.IsAny<int>())).Returns((int id) => id == 1 ? origem : destino);
			repo.M(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(D(2024, 4, 1))).Returns(new AnoAgricolaBO { Id = 2024 });
			repo.M(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 9 });
			repo.M(r => r.ContasContabeis).Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_TRANSFERENCIAS")).Returns(new ContaContabilBO { Id = 170 });
		}

		[Fact]
		public void C2_16_transfere_com_baixa_na_origem_e_debito_no_destino_ate_o_saldo()
		{
			var movimentos = new TransferenciaDeAdiantamentoAFornecedorBO(origem, destino, D(2024, 4, 1), 100).Transfere();

			// The source gets a "Baixa" credit and the destination an "Outros" debit of the same
			// value. Both take agricultural year 2024 from the date and the session user.
			Assert.Equal(new[] { (1, "CREDITO", "Baixa", 100m), (2, "DEBITO", "Outros", 100m) }, movimentos.ConvertAll(m => (m.IdContaDeAdiantamento, m.Natureza, m.Tipo, m.Valor)));
			Assert.Equal("TRANSFERÊNCIA DE ADIANTAMENTO DE FORN3 PARA FORN4", movimentos[1].Historico);
			Assert.Equal((2024, 9), (movimentos[1].IdAnoAgricola, movimentos[1].IdUsuario));
			// One cent over the balance of 100 is rejected, so the limit is inclusive.
			Assert.Equal("Saldo insuficiente!", Assert.Throws<Exception>(() => new TransferenciaDeAdiantamentoAFornecedorBO(origem, destino, D(2024, 4, 1), 100.01m).Transfere()).Message);
		}

		/// <summary>
		/// With an active contract, the exit debits the cedent account 501 against source 150, and
		/// the entry debits destination 151 against the beneficiary account 502. Otherwise both
		/// sides go through transfers account 170.
		/// </summary>
		[Theory]
		[InlineData(true, "D501/=100 C150/=100", "D151/=100 C502/=100")]
		[InlineData(false, "D170/=100 C150/=100", "D151/=100 C170/=100")]
		public void C2_17_contabiliza_pelo_mutuo_ativo_entre_empresas_ou_pela_conta_de_transferencias(bool mutuoAtivo, string saida, string entrada)
		{
			repo.M(r => r.ContratosDeMutuo).Setup(c => c.ConsultaContrato(1, 2)).Returns(new ContratoDeMutuoBO { Ativo = mutuoAtivo, IdContaContabilCedente = 501, IdContaContabilFavorecido = 502 });
			var transferencia = new TransferenciaDeAdiantamentoAFornecedorBO(origem, destino, D(2024, 4, 1), 100);
			var movimentos = transferencia.Transfere();

			var lancamentos = transferencia.Contabiliza(movimentos[0], movimentos[1]);

			Assert.Equal((saida, 1), (lancamentos[0].Partidas(), lancamentos[0].IdEmpresa));
			Assert.Equal((entrada, 2), (lancamentos[1].Partidas(), lancamentos[1].IdEmpresa));
			// The first line of the destination entry carries the destination holder, 4, as
			// supplier.
			Assert.Equal(4, lancamentos[1].Partidas[0].IdClienteFornecedor);
		}
	}
}
