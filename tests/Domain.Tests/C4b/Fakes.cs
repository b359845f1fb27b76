/*
 * Extension helpers for Mock<IRepositorio> in these tests. Em installs a fresh mock for one
 * repository member and hands it back for further setups. ComUsuario and Contabil build on Em, and
 * because each call replaces the member's mock, a later Em on the same member discards earlier
 * setups on it.
 */
using System;
using System.Linq.Expressions;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Moq;

namespace Domain.Tests.C4b
{
	static class Fakes
	{
		/// <summary>Sets a repository member of IRepositorio to a new loose mock and returns it.</summary>
		public static Mock<T> Em<T>(this Mock<IRepositorio> repo, Expression<Func<IRepositorio, T>> membro) where T : class
		{
			var mock = new Mock<T>();
			repo.Setup(membro).Returns(mock.Object);
			return mock;
		}

		public static Mock<IRepositorio> ComUsuario(this Mock<IRepositorio> repo, int id)
		{
			// The session user is given only the requested Id.
			repo.Em(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = id });
			return repo;
		}

		/// <summary>Repository under which LancamentoContabilBO.Valida passes: books open since 2000, year, company, analytic accounts.</summary>
		public static Mock<IRepositorio> Contabil(this Mock<IRepositorio> repo)
		{
			// Closing date 2000-01-01 leaves every later date open for posting. Any year is active
			// and any company exists.
			repo.Em(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL")).Returns(new DateTime(2000, 1, 1));
			repo.Em(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(It.IsAny<int>())).Returns(new AnoAgricolaBO { Ativo = true });
			repo.Em(r => r.Empresas).Setup(e => e.ConsultaEmpresa(It.IsAny<int>())).Returns(new EmpresaBO());
			// Each lookup returns a new account whose name is "C" plus the id, so id 40 gives
			// "C40".
			repo.Em(r => r.ContasContabeis).Setup(c => c.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id, Nome = "C" + id });
			// Usuarios gets an empty mock, so the session user is null unless ComUsuario is called
			// afterwards.
			repo.Em(r => r.Usuarios);
			return repo;
		}
	}
}
