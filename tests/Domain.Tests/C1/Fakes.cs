/*
 * Shared test helpers. A Moq default-value provider makes every repository member a test has not
 * set up return an empty collection, a nested mock or a default value. Factories stub the
 * repository lookups that the accounting and lavoura code consults. A helper records
 * PropertyChanged names, and a disposable scope switches the current culture. Tests start from
 * Repos.Novo(), add their own Setup calls, and let everything else fall through to the provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Domain.PlanejamentoAgricola;
using Moq;

namespace Domain.Tests.C1
{
	/// <summary>Repositório falso: cada repositório pedido é um mock (listas vazias, demais valores nulos).</summary>
	sealed class Repos : LookupOrFallbackDefaultValueProvider
	{
		/// <summary>
		/// Assigning the provider means every member the test has not Setup goes through
		/// GetFallbackDefaultValue below rather than through Moq's built-in defaults.
		/// </summary>
		public static Mock<IRepositorio> Novo() => new Mock<IRepositorio> { DefaultValueProvider = new Repos() };

		/// <summary>
		/// The branches are checked in order. Arrays come first. A single-argument generic
		/// enumerable such as IList&lt;int&gt; gets a new List&lt;int&gt;. An interface becomes a
		/// recursive mock, so chains like r.Lavouras.Consulta(...) resolve. Anything else is
		/// default for value types and null otherwise.
		/// </summary>
		protected override object GetFallbackDefaultValue(Type t, Mock mock)
		{
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericArguments().Length == 1 && typeof(IEnumerable).IsAssignableFrom(t) && t != typeof(string))
				return Activator.CreateInstance(typeof(List<>).MakeGenericType(t.GetGenericArguments()));
			if (t.IsInterface && !typeof(IEnumerable).IsAssignableFrom(t))
			{
				var m = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(t));
				// Reusing this provider instance makes nested mocks follow the same fallback rules
				// at any depth of member chaining.
				m.DefaultValueProvider = this;
				return m.Object;
			}
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}
	}

	static class Fakes
	{
		/// <summary>Nomes das propriedades notificadas pelo BO.</summary>
		public static List<string> Notificacoes(BasicBO bo)
		{
			var nomes = new List<string>();
			// The handler stays attached for the BO's lifetime, so the list only holds
			// notifications raised after this call; subscribe before the action under test.
			bo.PropertyChanged += (s, e) => nomes.Add(e.PropertyName);
			return nomes;
		}

		/// <summary>O que LancamentoContabilBO.Valida consulta: contabilidade aberta, ano, empresa e contas analíticas.</summary>
		public static Mock<IRepositorio> Contabil(Mock<IRepositorio> repo = null)
		{
			repo = repo ?? Repos.Novo();
			// A closing date of 2000-01-01 places the later dates used by the tests after it.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL")).Returns(new DateTime(2000, 1, 1));
			// The lambdas echo the requested id back, so each returned object carries the id that
			// was asked for.
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.IsAny<int>())).Returns((int id) => new AnoAgricolaBO { Id = id, Ativo = true });
			repo.Setup(r => r.Empresas.ConsultaEmpresa(It.IsAny<int>())).Returns((int id) => new EmpresaBO { Id = id });
			repo.Setup(r => r.Perfis.ConsultaPerfil(It.IsAny<int>())).Returns(new PerfilBO());
			repo.Setup(r => r.ContasContabeis.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id });
			return repo;
		}

		/// <summary>Lavoura de área zero (descrição vazia) com talhão e fazenda consultáveis.</summary>
		public static LavouraBO Lavoura(Mock<IRepositorio> repo, int id, int idEmpresa = 1, int idCentroDeCusto = 0)
		{
			// The talhão id equals the lavoura id and every talhão points to fazenda 1; IdCultura
			// 50 is the culture PackingTests stubs in Culturas.Consulta(50).
			var lavoura = new LavouraBO { Id = id, IdTalhao = id, IdEmpresa = idEmpresa, IdCultura = 50, IdCentroDeCusto = idCentroDeCusto };
			repo.Setup(r => r.Lavouras.Consulta(id)).Returns(lavoura);
			repo.Setup(r => r.Talhoes.ConsultaTalhao(id)).Returns(new TalhaoBO { Codigo = "T" + id, IdFazenda = 1 });
			repo.Setup(r => r.Fazendas.ConsultaFazenda(1)).Returns(new FazendaBO { Nome = "Fazenda Boa Vista" });
			return lavoura;
		}

		public static IDisposable PtBr() => new Cultura("pt-BR");

		sealed class Cultura : IDisposable
		{
			/// <summary>
			/// The field initializer runs before the constructor body switches the culture, so
			/// Dispose restores the culture that was current before; use it inside a using block.
			/// </summary>
			readonly CultureInfo anterior = CultureInfo.CurrentCulture;
			public Cultura(string nome) { CultureInfo.CurrentCulture = new CultureInfo(nome); }
			public void Dispose() { CultureInfo.CurrentCulture = anterior; }
		}
	}
}
