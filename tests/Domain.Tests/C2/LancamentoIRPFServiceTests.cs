/*
 * Checks when the IRPF service turns a management accounting entry into income-tax entries. The
 * constructor wires up a financed payable: payable 70 points to contract 5, whose provision
 * credits 301 and whose release 9 debits account 110, the only bank account listed. Gerencial
 * builds entry 50, from origin 70, that debits the given account with 100. The tests then verify
 * which deletions, saves and SubmitChanges calls reach the repository.
 */
using System;
using System.Collections.Generic;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.IRPF;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class LancamentoIRPFServiceTests
	{
		readonly Mock<IRepositorio> repo = Repo().Contabil();

		public LancamentoIRPFServiceTests()
		{
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsBool("IRPF_ATIVADO")).Returns(true);
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_IRPF")).Returns(D(2024, 1, 31));
			repo.M(r => r.ContasCorrentes).Setup(c => c.ListaContas()).Returns(new List<ContaCorrenteBO> { new ContaCorrenteBO { IdContaContabil = 110 } });
			// Each ledger account n maps to IRPF account n + 1000.
			repo.M(r => r.ContasContabeis).Setup(c => c.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id, IdContaIRPF = id + 1000 });
			repo.M(r => r.ContasIRPF).Setup(c => c.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaIRPFBO { Id = id, Repositorio = repo.Object });
			repo.M(r => r.ContasAPagar).Setup(c => c.Consulta(70)).Returns(new ContaAPagarBO { IdContratoDeFinanciamento = 5 });
			repo.M(r => r.ContratosDeFinanciamento).Setup(c => c.ConsultaContrato(5)).Returns(new ContratoDeFinanciamentoBO { Id = 5 });
			var provisao = new LancamentoContabilBO { Id = 1, Valor = 100 };
			provisao.AdicionaPartida(new LancamentoContabilBO.Partida { Id = 11, IdContaContabil = 301, ValorCredito = 100 });
			repo.M(r => r.LancamentosContabeis).Setup(l => l.ListaProvisoesDoFinanciamento(5)).Returns(new List<LancamentoContabilBO> { provisao });
			var liberacao = new LancamentoContabilBO { Id = 9, Valor = 100, DataReferencia = D(2024, 3, 1), Historico = "LIBERAÇÃO", IdEmpresa = 1 };
			liberacao.AdicionaPartida(new LancamentoContabilBO.Partida { IdContaContabil = 110, ValorDebito = 100 });
			repo.M(r => r.LancamentosContabeis).Setup(l => l.ListaLiberacoesDoFinanciamento(5)).Returns(new List<LancamentoContabilBO> { liberacao });
		}

		LancamentoContabilBO Gerencial(string origem, int idConta, int dia = 1)
		{
			var lancamento = new LancamentoContabilBO { Repositorio = repo.Object, Id = 50, Origem = origem, IdOrigem = 70, DataReferencia = D(2024, 2, dia) };
			lancamento.AdicionaPartida(new LancamentoContabilBO.Partida { IdContaContabil = idConta, ValorDebito = 100 });
			return lancamento;
		}

		[Fact]
		public void C2_30_gera_valida_e_salva_o_irpf_do_lancamento_de_caixa()
		{
			List<LancamentoIRPFBO> salvos = null;
			// Captures the entries passed to Salva so their contents can be checked.
			repo.M(r => r.LancamentosIRPF).Setup(l => l.Salva(It.IsAny<IEnumerable<LancamentoIRPFBO>>())).Callback((IEnumerable<LancamentoIRPFBO> l) => salvos = new List<LancamentoIRPFBO>(l));

			// The payable entry debits account 400, not the bank account, yet it still produces
			// one saved entry, taken from release 9 and holding two partidas.
			new LancamentoIRPFService(repo.Object).AtualizaLancamentoIRPF(new[] { Gerencial("ContasAPagar", 400) });

			var irpf = Assert.Single(salvos);
			Assert.Equal((9, 2), (irpf.IdOrigem.Value, irpf.Partidas.Count));
			// The old IRPF entries of entry 50 and of release 9 are both deleted, and the changes
			// are committed.
			repo.M(r => r.LancamentosIRPF).Verify(l => l.ExcluiLancamentoDaOrigem(50));
			repo.M(r => r.LancamentosIRPF).Verify(l => l.ExcluiLancamentosDasOrigens(new List<int> { 9 }));
			repo.Verify(r => r.SubmitChanges());
		}

		[Theory]
		[InlineData(true, "Manual", 400, 1, 1)]
		[InlineData(true, "ContasAPagar", 400, -1, 0)]
		[InlineData(false, "ContasAPagar", 110, 1, 0)]
		public void C2_30_nao_salva_fora_do_caixa_em_periodo_fechado_ou_com_irpf_desligado(bool ativado, string origem, int idConta, int dia, int exclusoes)
		{
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsBool("IRPF_ATIVADO")).Returns(ativado);
			var lancamento = Gerencial(origem, idConta, 1);
			// Only the sign of dia matters: a negative value moves the entry onto the closing
			// date.
			if (dia < 0) lancamento.DataReferencia = D(2024, 1, 31);

			new LancamentoIRPFService(repo.Object).Contabiliza(lancamento);

			repo.M(r => r.LancamentosIRPF).Verify(l => l.ExcluiLancamentoDaOrigem(50), Times.Exactly(exclusoes));
			repo.M(r => r.LancamentosIRPF).Verify(l => l.Salva(It.IsAny<IEnumerable<LancamentoIRPFBO>>()), Times.Never);
			repo.Verify(r => r.SubmitChanges(), Times.Never);
		}
	}
}
