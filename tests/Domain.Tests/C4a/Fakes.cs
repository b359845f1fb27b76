/*
 * Shared test helpers: a bare Moq IRepositorio, quick accounting accounts, repositories
 * pre-stubbed with accounts or with everything LancamentoContabilBO.Valida reads, and a runner
 * that executes code under the pt-BR culture. The repository helpers return the Mock itself, so
 * tests can add setups and Verify calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Moq;

namespace Domain.Tests.C4a
{
	static class Fakes
	{
		/// <summary>
		/// A default mock, so members a test leaves unstubbed return default values. Setups through
		/// nested properties such as r.ContasContabeis work on it.
		/// </summary>
		public static Mock<IRepositorio> Repo() => new Mock<IRepositorio>();

		/// <summary>
		/// The reduced code equals the id, so the name shows as "id - Conta id". The default grade
		/// 5 matches the highest grade that RepoComContas reports.
		/// </summary>
		public static ContaContabilBO Conta(int id, string nome = null, string grupoDoDRE = null, int grau = 5) =>
			new ContaContabilBO { Id = id, CodigoReduzido = id, Nome = nome ?? "Conta " + id, GrupoDoDRE = grupoDoDRE, Grau = grau };

		/// <summary>Repositório cujas contas são analíticas (grau 5 = maior grau), devolvidas por id.</summary>
		public static Mock<IRepositorio> RepoComContas(params ContaContabilBO[] contas)
		{
			var repo = Repo();
			repo.Setup(r => r.ContasContabeis.ConsultaMaiorGrau()).Returns(5);
			foreach (var c in contas)
			{
				// Each setup is bound to its own account's Id, so ConsultaConta returns the
				// matching account.
				var conta = c;
				repo.Setup(r => r.ContasContabeis.ConsultaConta(conta.Id)).Returns(conta);
			}
			return repo;
		}

		/// <summary>Tudo o que LancamentoContabilBO.Valida consulta: encerramento em 31/01/2024, usuário 5 (perfil 6) sem permissões, ano 2 ("2024"), empresa 1, contas 10 e 20.</summary>
		public static Mock<IRepositorio> RepoDeValidacao(bool anoAtivo = true, params ContaContabilBO[] contas)
		{
			// When no accounts are passed, accounts 10 and 20 are used.
			var repo = RepoComContas(contas.Length > 0 ? contas : new[] { Fakes.Conta(10), Fakes.Conta(20) });
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL")).Returns(new DateTime(2024, 1, 31));
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 5, IdPerfil = 6 });
			repo.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(6, 0)).Returns((PermissaoPorFuncionalidadeBO)null);
			repo.Setup(r => r.Perfis.ConsultaPerfil(6)).Returns(new PerfilBO { Id = 6 });
			repo.Setup(r => r.AutorizacoesDeLancamentoForaDoPrazo.ListaAutorizacoesVigentes(5)).Returns(new List<AutorizacaoDeLancamentoForaDoPrazoBO>());
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(2)).Returns(new AnoAgricolaBO { Id = 2, Ativo = anoAtivo, AnoFormatado = "2024" });
			repo.Setup(r => r.Empresas.ConsultaEmpresa(1)).Returns(new EmpresaBO { Id = 1 });
			return repo;
		}

		public static T EmPtBrR<T>(Func<T> funcao)
		{
			// default(T) only satisfies definite assignment; it is overwritten when funcao runs.
			T resultado = default(T);
			EmPtBr(() => resultado = funcao());
			return resultado;
		}

		public static void EmPtBr(Action acao)
		{
			// The previous culture is restored in finally, so a failing assertion inside does not
			// leave pt-BR set for later tests on the thread.
			var anterior = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
			try { acao(); } finally { CultureInfo.CurrentCulture = anterior; }
		}
	}
}
