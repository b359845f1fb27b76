using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.interfaces;
using Moq;

namespace Domain.Tests.C5
{
	/// <summary>
	/// Shared Moq fakes for the domain tests.
	/// </summary>
	static class Fakes
	{
		/// <summary>Repository fake whose Associa hands itself to the BOs, as the data layer does.</summary>
		public static Mock<IRepositorio> Repo()
		{
			var repo = new Mock<IRepositorio>();
			// The QualquerBO type matcher lets one setup cover Associa for every BasicBO element
			// type.
			repo.Setup(r => r.Associa(It.IsAny<IEnumerable<QualquerBO>>())).Callback(new InvocationAction(chamada =>
			{
				// The argument is read as a non-generic IEnumerable because its element type
				// varies per call.
				foreach (BasicBO bo in (IEnumerable)chamada.Arguments[0]) bo.Repositorio = repo.Object;
			}));
			return repo;
		}

		/// <summary>Moq type matcher for any BasicBO type argument.</summary>
		[TypeMatcher]
		public sealed class QualquerBO : BasicBO, ITypeMatcher
		{
			bool ITypeMatcher.Matches(Type tipo) => typeof(BasicBO).IsAssignableFrom(tipo);
		}

		/// <summary>Fake sub-repository handed out by the IRepositorio fake (the same one on later calls).</summary>
		public static Mock<T> Sub<T>(this Mock<IRepositorio> repo, Expression<Func<IRepositorio, T>> membro) where T : class
		{
			// An interface member not yet set up returns null under Moq's default. Otherwise
			// Mock.Get recovers the existing mock, so setups accumulate on one sub-repository.
			var atual = membro.Compile()(repo.Object);
			if (atual != null) return Mock.Get(atual);
			var sub = new Mock<T>();
			repo.Setup(membro).Returns(sub.Object);
			return sub;
		}

		/// <summary>What LancamentoContabilBO.Valida reads: open period, company, active year, analytic accounts, no session user.</summary>
		public static Mock<IRepositorio> ComContabilidade(this Mock<IRepositorio> repo)
		{
			// This closing date precedes every test date, so entries fall in an open period.
			repo.Sub(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL")).Returns(new DateTime(2000, 1, 1));
			// Registered with no setups, so the session user comes back null.
			repo.Sub(r => r.Usuarios);
			repo.Sub(r => r.Perfis).Setup(p => p.ConsultaPerfil(It.IsAny<int>())).Returns(new PerfilBO());
			repo.Sub(r => r.Empresas).Setup(e => e.ConsultaEmpresa(It.IsAny<int>())).Returns((int id) => new EmpresaBO { Id = id });
			repo.Sub(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(It.IsAny<int>())).Returns((int id) => new AnoAgricolaBO { Id = id, Ativo = true });
			// CodigoReduzido equals the id, so assertions can use account ids directly.
			repo.Sub(r => r.ContasContabeis).Setup(c => c.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id, CodigoReduzido = id });
			return repo;
		}

		/// <summary>Stock items by Id; each item's unit (multiple 1) and its stock group g, whose account is g too.</summary>
		public static Mock<IRepositorio> ComItens(this Mock<IRepositorio> repo, params ItemDeEstoqueBO[] itens)
		{
			foreach (var item in itens)
				repo.Sub(r => r.ItensDeEstoque).Setup(i => i.Consulta(item.Id)).Returns(item);
			// Every unit has multiple 1, so quantities are not scaled.
			repo.Sub(r => r.UnidadesDeMedida).Setup(u => u.ConsultaUnidade(It.IsAny<int>())).Returns((int id) => new UnidadeDeMedidaBO { Id = id, Multiplo = 1 });
			// Group g posts to account g.
			repo.Sub(r => r.GruposDeEstoque).Setup(g => g.ConsultaGrupo(It.IsAny<int>())).Returns((int id) => new GrupoDeEstoqueBO { Id = id, IdContaContabil = id });
			return repo;
		}

		public static DateTime D(int a, int m, int d) => new DateTime(a, m, d);

		/// <summary>Runs the body under pt-BR and restores the culture.</summary>
		public static void PtBr(Action corpo)
		{
			var antes = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
			// finally restores the culture even when an assertion throws, so pt-BR does not leak
			// into later tests.
			try { corpo(); } finally { CultureInfo.CurrentCulture = antes; }
		}
	}
}
