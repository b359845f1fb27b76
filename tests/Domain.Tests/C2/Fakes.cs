/*
 * Shared test doubles. Repo returns a Moq repository whose properties yield nested mocks, and
 * whose Associa call assigns that repository to the BOs it receives. M reaches the nested mock
 * behind a property so a test can add setups to it. Contabil adds the lookups that accounting
 * validation reads. Partidas turns an entry's lines into a compact string for assertions, D is a
 * date shortcut, and PtBr runs code under the pt-BR culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Moq;

namespace Domain.Tests.C2
{
	static class Fakes
	{
		/// <summary>Repositories are mocks (same one on every read); any other result is empty: null, 0, empty list.</summary>
		sealed class SoRepositorios : DefaultValueProvider
		{
			/// <summary>
			/// Order matters. Value types get their default, and arrays and IEnumerable&lt;T&gt;
			/// get empty arrays. List&lt;T&gt; gets a new empty list. Classes and other collection
			/// interfaces get null, and any remaining interface becomes a new mock.
			/// </summary>
			protected override object GetDefaultValue(Type tipo, Mock mock)
			{
				if (tipo.IsValueType) return Activator.CreateInstance(tipo);
				if (tipo.IsArray) return Array.CreateInstance(tipo.GetElementType(), 0);
				if (tipo.IsGenericType && tipo.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(tipo);
				if (tipo.IsGenericType && tipo.GetGenericTypeDefinition() == typeof(IEnumerable<>)) return Array.CreateInstance(tipo.GetGenericArguments()[0], 0);
				if (!tipo.IsInterface || typeof(IEnumerable).IsAssignableFrom(tipo)) return null;
				var interno = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(tipo));
				// The nested mock reuses this provider, so repositories reached through it follow
				// the same rules.
				interno.DefaultValueProvider = this;
				return interno.Object;
			}
		}

		/// <summary>
		/// A Moq type matcher that accepts any type, so
		/// It.IsAny&lt;IEnumerable&lt;QualquerBO&gt;&gt; matches Associa with a collection of any
		/// BO type.
		/// </summary>
		[TypeMatcher]
		sealed class QualquerBO : BasicBO, ITypeMatcher { public bool Matches(Type tipo) => true; }

		/// <summary>Fake data layer; Associa hands the repository to the BOs, as the real one does.</summary>
		public static Mock<IRepositorio> Repo()
		{
			var repo = new Mock<IRepositorio> { DefaultValueProvider = new SoRepositorios() };
			// Each BO passed in gets this mock as its Repositorio. A null argument is handled as
			// an empty collection.
			repo.Setup(r => r.Associa(It.IsAny<IEnumerable<QualquerBO>>())).Callback(new InvocationAction(i => { foreach (BasicBO bo in (IEnumerable)i.Arguments[0] ?? new BasicBO[0]) bo.Repositorio = repo.Object; }));
			return repo;
		}

		/// <summary>
		/// Works only because the provider returns Moq objects for repository properties, which
		/// Mock.Get can unwrap.
		/// </summary>
		public static Mock<T> M<T>(this Mock<IRepositorio> repo, Func<IRepositorio, T> repositorio) where T : class => Mock.Get(repositorio(repo.Object));

		/// <summary>What LancamentoContabilBO.Valida reads: closing date, company, accounts (id >= 500 requires a cost center).</summary>
		public static Mock<IRepositorio> Contabil(this Mock<IRepositorio> repo)
		{
			// The closing date is set well before the 2024 dates the tests post.
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL")).Returns(D(2000, 1, 1));
			repo.M(r => r.Empresas).Setup(e => e.ConsultaEmpresa(It.IsAny<int>())).Returns((int id) => new EmpresaBO { Id = id });
			// Code equals id and the name is "C"+id. Accounts 110, 120, 190, 210 and 301 are below
			// 500, so none of them is put in the DRE group.
			repo.M(r => r.ContasContabeis).Setup(c => c.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id, CodigoReduzido = id, Nome = "C" + id, GrupoDoDRE = id >= 500 ? "DESPESAS" : null });
			repo.M(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(It.IsAny<int>())).Returns((int id) => new AnoAgricolaBO { Id = id, Ativo = true });
			// The year found by date uses the date's year as its id. That is why imported and
			// financing titles show IdAnoAgricola 2024.
			repo.M(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(It.IsAny<DateTime>())).Returns((DateTime d) => new AnoAgricolaBO { Id = d.Year, Ativo = true });
			repo.M(r => r.Perfis).Setup(p => p.ConsultaPerfil(It.IsAny<int>())).Returns(new PerfilBO());
			return repo;
		}

		/// <summary>
		/// Produces strings like "D110/=5000": D or C depending on whether ValorDebito is set, then
		/// account, slash, cost center (empty when null), and value. The value is printed in
		/// invariant culture, so 100.00 keeps its scale and uses a point.
		/// </summary>
		public static string Partidas(this LancamentoContabilBO lancamento) =>
			string.Join(" ", lancamento.Partidas.Select(p => $"{(p.ValorDebito.HasValue ? "D" : "C")}{p.IdContaContabil}/{p.IdCentroDeCustos}={(p.ValorDebito ?? p.ValorCredito)?.ToString(CultureInfo.InvariantCulture)}"));

		public static DateTime D(int ano, int mes, int dia) => new DateTime(ano, mes, dia);

		/// <summary>
		/// Messages and histories format dates as dd/MM/yyyy only under this culture.
		/// </summary>
		public static void PtBr(Action acao)
		{
			var anterior = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
			// The previous culture is restored even when the action throws, for example inside
			// Assert.Throws.
			try { acao(); } finally { CultureInfo.CurrentCulture = anterior; }
		}
	}
}
