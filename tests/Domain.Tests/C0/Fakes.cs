/*
 * Shared test helpers: a Moq repository whose unset members answer with further mocks, and a
 * variant under which accounting entries validate. Reflection helpers fill a DTO with distinct
 * values and check that a BO copied them. There is also a pt-BR culture wrapper and an extension
 * that attaches a repository to a BO. Preenchido and Copiou both rely on Valor, so only int,
 * decimal, string, bool, DateTime and their nullable forms are filled and compared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C0
{
	/// <summary>Repositories not set up answer with mocks of themselves (or null, 0, empty lists) instead of null.</summary>
	class SubRepos : LookupOrFallbackDefaultValueProvider
	{
		/// <summary>
		/// Non-collection interfaces get a new mock with this same provider, so chains such as
		/// r.ContasContabeis.ConsultaConta can be set up and called without setting each level;
		/// List types get an empty list, value types their default and other references null.
		/// </summary>
		protected override object GetFallbackDefaultValue(Type t, Mock mock)
		{
			if (t.IsInterface && !typeof(IEnumerable).IsAssignableFrom(t))
			{
				var m = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(t));
				m.DefaultValueProvider = this;
				return m.Object;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}
	}

	static class Fakes
	{
		/// <summary>
		/// Repository members a test leaves unset return mocks instead of null.
		/// </summary>
		public static Mock<IRepositorio> Repo() => new Mock<IRepositorio> { DefaultValueProvider = new SubRepos() };

		/// <summary>A repository in which LancamentoContabilBO.Valida passes: books open, active year, analytic accounts.</summary>
		public static Mock<IRepositorio> RepoContabil()
		{
			var repo = Repo();
			// A closing date in 2000 keeps any 2024 posting in an open period.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL")).Returns(new DateTime(2000, 1, 1));
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.IsAny<int>())).Returns((int id) => new AnoAgricolaBO { Id = id, Ativo = true });
			repo.Setup(r => r.Empresas.ConsultaEmpresa(It.IsAny<int>())).Returns((int id) => new EmpresaBO { Id = id });
			// Any account Id exists, with reduced code equal to its Id.
			repo.Setup(r => r.ContasContabeis.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id, CodigoReduzido = id, Nome = "C" + id });
			return repo;
		}

		/// <summary>A DTO whose simple properties all hold distinct values.</summary>
		public static T Preenchido<T>() where T : new()
		{
			var o = new T();
			// i advances only when a value is set, so filled properties get successive numbers: an
			// int, a string and a bool in that order get 1, "v2" and false (3 is odd).
			var i = 1;
			foreach (var p in typeof(T).GetProperties())
				if (p.CanWrite && Valor(p.PropertyType, i) != null) p.SetValue(o, Valor(p.PropertyType, i++));
			return o;
		}

		static object Valor(Type t, int i)
		{
			// Nullable types are unwrapped so int? is filled like int.
			t = Nullable.GetUnderlyingType(t) ?? t;
			if (t == typeof(int)) return i;
			if (t == typeof(decimal)) return i + 0.25m;
			if (t == typeof(string)) return "v" + i;
			if (t == typeof(bool)) return i % 2 == 0;
			if (t == typeof(DateTime)) return new DateTime(2024, 1, 1).AddDays(i);
			return null;
		}

		/// <summary>Asserts that the BO holds every simple property of the DTO that it has, save those named.</summary>
		public static void Copiou(object dto, object bo, params string[] exceto)
		{
			foreach (var p in dto.GetType().GetProperties())
			{
				// Only types Valor knows are compared, and names in exceto are skipped.
				if (Valor(p.PropertyType, 1) == null || Array.IndexOf(exceto, p.Name) >= 0) continue;
				var destino = bo.GetType().GetProperty(p.Name);
				// Properties the BO lacks are not compared.
				if (destino == null) continue;
				Assert.True(Equals(p.GetValue(dto), destino.GetValue(bo)), p.Name + ": " + p.GetValue(dto) + " <> " + destino.GetValue(bo));
			}
		}

		public static void EmPtBr(Action acao)
		{
			// The previous culture is restored in finally, so a failing assertion inside acao does
			// not leave later tests in pt-BR.
			var cultura = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
			try { acao(); }
			finally { System.Globalization.CultureInfo.CurrentCulture = cultura; }
		}

		/// <summary>
		/// Lists entries as D or C, account and amount, e.g. "D10:1000 C20:1000".
		/// </summary>
		public static string Partidas(LancamentoContabilBO l) => string.Join(" ", l.Partidas.ConvertAll(p => (p.ValorDebito.HasValue ? "D" : "C") + p.IdContaContabil + ":" + (p.ValorDebito ?? p.ValorCredito)));

		/// <summary>
		/// Returns the same BO so it can follow an object initializer.
		/// </summary>
		public static T Com<T>(this T bo, Mock<IRepositorio> repo) where T : BasicBO
		{
			bo.Repositorio = repo.Object;
			return bo;
		}
	}
}
