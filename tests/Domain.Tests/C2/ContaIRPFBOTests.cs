/*
 * Tests the IRPF chart-of-accounts object: updating from a DTO, validation, generating the next
 * reduced code and reclassifying subordinate accounts. Each test gets a fresh repository mock
 * whose ListaContas returns the live contas list, so accounts added to it after setup are seen by
 * Valida and by the subordinate lookups. The greatest grau is 3 and the greatest reduced code 41.
 * Conta builds an account with Id 10 on that repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.interfaces;
using Domain.IRPF;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class ContaIRPFBOTests
	{
		readonly Mock<IRepositorio> repo = Repo();
		readonly List<ContaIRPFBO> contas = new List<ContaIRPFBO>();

		public ContaIRPFBOTests()
		{
			repo.M(r => r.ContasIRPF).Setup(c => c.ListaContas()).Returns(contas);
			repo.M(r => r.ContasIRPF).Setup(c => c.ConsultaMaiorGrau()).Returns(3);
			repo.M(r => r.ContasIRPF).Setup(c => c.ConsultaMaiorCodigoReduzido()).Returns(41);
		}

		ContaIRPFBO Conta(ContaIRPFDTO dto)
		{
			var conta = new ContaIRPFBO { Repositorio = repo.Object, Id = 10 };
			conta.Atualiza(dto);
			return conta;
		}

		[Fact]
		public void C2_23_atualiza_valida_e_gera_o_proximo_codigo_reduzido()
		{
			var conta = Conta(new ContaIRPFDTO { Nome = "Sementes", Classificacao = "3.01.002", CodigoReduzido = 12, Grau = 3, IdContaMae = 4, SequenciaClassificacao = 2, GrupoDoDRE = "DESPESAS" });
			Assert.Equal(("Sementes", "3.01.002", 12, 4), (conta.Nome, conta.Classificacao, conta.CodigoReduzido, conta.IdContaMae.Value));
			Assert.False(conta.IsContaSintetica);
			Assert.True(conta.IsResultado);
			// The next reduced code is the greatest existing one plus one, 41 + 1 = 42.
			Assert.Equal(42, conta.GeraCodigoReduzido());
			conta.Valida();

			// Another account (Id 11) with the same code and classification makes Valida report
			// both problems in one exception, each message ending with a newline.
			contas.Add(new ContaIRPFBO { Id = 11, CodigoReduzido = 12, Classificacao = "3.01.002" });
			var erro = Assert.Throws<Exception>(() => conta.Valida()).Message;
			Assert.Equal(string.Concat(new[] { "Código reduzido já utilizado!", "Classificação já utilizada!" }.Select(l => l + Environment.NewLine)), erro);
		}

		[Fact]
		public void C2_23_conta_analitica_manual_exige_codigo_mae_sequencia_e_nome()
		{
			// With grau 3, no code, mother 0, an invalid classification and no name, Valida gives
			// four messages in that order.
			var conta = Conta(new ContaIRPFDTO { Grau = 3, IdContaMae = 0, Classificacao = "9" });
			var erro = Assert.Throws<Exception>(() => conta.Valida()).Message;
			Assert.Equal(string.Concat(new[] { "Código reduzido não informado!", "Conta mãe não informada!", "Classificação inválida!", "Nome não informado!" }.Select(l => l + Environment.NewLine)), erro);

			// With the automatic reduced-code parameter on, the code is no longer required, and a
			// mother id equal to the account's own Id 10 is rejected.
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsBool("CONTA_IRPF_CODIGO_REDUZIDO_AUTOMATICO")).Returns(true);
			conta = Conta(new ContaIRPFDTO { Grau = 3, IdContaMae = 10, SequenciaClassificacao = 1, Nome = "X" });
			Assert.Equal("Conta mãe inválida!" + Environment.NewLine, Assert.Throws<Exception>(() => conta.Valida()).Message);
		}

		[Fact]
		public void C2_24_reclassifica_as_subordinadas_em_todos_os_graus()
		{
			var conta = Conta(new ContaIRPFDTO { Classificacao = "3.01", Grau = 2, GrupoDoDRE = "DESPESAS", Natureza = "D" });
			var filha = new ContaIRPFBO { Id = 20, IdContaMae = 10, SequenciaClassificacao = 4, Repositorio = repo.Object };
			var neta = new ContaIRPFBO { Id = 30, IdContaMae = 20, SequenciaClassificacao = 7, Repositorio = repo.Object };
			contas.AddRange(new[] { filha, neta, new ContaIRPFBO { Id = 40, IdContaMae = 99 } });
			var graus = new Dictionary<int, GrauDeContaContabilDTO> { [1] = new GrauDeContaContabilDTO { Grau = 1, Digitos = 1 }, [2] = new GrauDeContaContabilDTO { Grau = 2, Digitos = 2 }, [3] = new GrauDeContaContabilDTO { Grau = 3, Digitos = 3 } };

			// Direct subordinates are those whose IdContaMae is 10; the all-grades list also
			// follows filha down to neta, and account 40 under 99 is excluded.
			Assert.Equal(new[] { filha }, conta.ContasSubordinadas);
			Assert.Equal(new[] { filha, neta }, conta.ContasSubordinadasTodosOsGraus);
			// Neta would land in grau 4, which the dictionary lacks, so reclassification throws.
			Assert.Equal("Limite de graus ultrapassado!", Assert.Throws<Exception>(() => conta.AtualizaContasSubordinadas(graus)).Message);

			// With grau 4 at 2 digits, filha becomes 3.01 plus its sequence 4 padded to grau 3's 3
			// digits, giving 3.01.004, and neta appends 7 padded to 2 digits, giving 3.01.004.07.
			// Both inherit the mother's GrupoDoDRE and Natureza.
			graus[4] = new GrauDeContaContabilDTO { Grau = 4, Digitos = 2 };
			conta.AtualizaContasSubordinadas(graus);
			Assert.Equal(new[] { ("3.01.004", 3, "DESPESAS", "D"), ("3.01.004.07", 4, "DESPESAS", "D") }, new[] { filha, neta }.Select(c => (c.Classificacao, c.Grau, c.GrupoDoDRE, c.Natureza)));
		}
	}
}
