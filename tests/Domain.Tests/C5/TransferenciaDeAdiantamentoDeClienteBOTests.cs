/*
 * Tests the accounting entries made by TransferenciaDeAdiantamentoDeClienteBO. Each test moves a
 * customer advance of 300 from customer 7 in company 1 to customer 8 in company 2, dated 2 May
 * 2024. The repository maps that date to agricultural year 24 and returns the configured advance
 * account (210) and transfer account (190). It also returns the loan contract between the two
 * companies, or null if there is none.
 */
using System;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C5
{
	public class TransferenciaDeAdiantamentoDeClienteBOTests
	{
		static Mock<IRepositorio> Repo(ContratoDeMutuoBO contrato = null)
		{
			var repo = Fakes.Repo();
			repo.Sub(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(Fakes.D(2024, 5, 2))).Returns(new AnoAgricolaBO { Id = 24 });
			var contas = repo.Sub(r => r.ContasContabeis);
			contas.Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES")).Returns(new ContaContabilBO { Id = 210 });
			contas.Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_TRANSFERENCIAS")).Returns(new ContaContabilBO { Id = 190 });
			// The contract is asked for as (2, 1), the destination company first and then the
			// origin, so a lookup in the other order would get no contract.
			repo.Sub(r => r.ContratosDeMutuo).Setup(c => c.ConsultaContrato(2, 1)).Returns(contrato);
			return repo;
		}

		static TransferenciaDeAdiantamentoDeClienteBO Transferencia(Mock<IRepositorio> repo) => new TransferenciaDeAdiantamentoDeClienteBO(repo.Object,
			new TransferenciaDeAdiantamentoDeClienteDTO { DataReferencia = Fakes.D(2024, 5, 2), IdEmpresaDeOrigem = 1, IdEmpresaDeDestino = 2, IdClienteDeOrigem = 7, IdClienteDeDestino = 8, Valor = 300m });

		[Fact]
		public void C5_41_entre_clientes_debita_a_origem_e_credita_o_destino()
		{
			// Within one company, a single entry debits account 210 for customer 7 and credits the
			// same account for customer 8.
			var lancamento = Transferencia(Repo()).TransfereAdiantamentoEntreClientes();

			Assert.Equal((1, 24, 300m), (lancamento.IdEmpresa, lancamento.IdAnoAgricola, lancamento.Valor.Value));
			Assert.Equal((210, 7, 300m), (lancamento.Debitos[0].IdContaContabil, lancamento.Debitos[0].IdClienteFornecedor.Value, lancamento.Debitos[0].ValorDebito.Value));
			Assert.Equal((210, 8, 300m), (lancamento.Creditos[0].IdContaContabil, lancamento.Creditos[0].IdClienteFornecedor.Value, lancamento.Creditos[0].ValorCredito.Value));
		}

		[Theory]
		[InlineData(false, 0, 190, 190)]
		[InlineData(true, 2, 522, 511)]
		[InlineData(true, 1, 511, 522)]
		public void C5_42_entre_empresas_pela_conta_do_mutuo_ou_transitoria(bool temContrato, int idCedente, int contaDaOrigem, int contaDoDestino)
		{
			var contrato = temContrato ? new ContratoDeMutuoBO { IdCedente = idCedente, IdContaContabilCedente = 511, IdContaContabilFavorecido = 522 } : null;

			var lancamentos = Transferencia(Repo(contrato)).TransfereAdiantamentoEntreEmpresas();

			// The first entry belongs to the origin company and the second to the destination.
			var origem = lancamentos[0];
			var destino = lancamentos[1];
			Assert.Equal((1, 2), (origem.IdEmpresa, destino.IdEmpresa));
			Assert.Equal((210, 7), (origem.Debitos.Single().IdContaContabil, origem.Debitos.Single().IdClienteFornecedor.Value));
			Assert.Equal(contaDaOrigem, origem.Creditos.Single().IdContaContabil);
			Assert.Equal(contaDoDestino, destino.Debitos.Single().IdContaContabil);
			Assert.Equal((210, 8, 300m), (destino.Creditos.Single().IdContaContabil, destino.Creditos.Single().IdClienteFornecedor.Value, destino.Creditos.Single().ValorCredito.Value));
		}
	}
}
