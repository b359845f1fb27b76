/*
 * Helpers shared by the C6 tests. Repo builds a loose IRepositorio mock whose unconfigured child
 * repositories come back as further mocks, optionally with a session user. Contabil adds
 * accounting lookups on top of that mock, Com attaches the mock to a BO, and EmPtBr runs
 * assertions under the Brazilian culture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Moq;

namespace Domain.Tests.C6
{
	static class Fakes
	{
		public static Mock<IRepositorio> Repo(UsuarioBO usuario = null)
		{
			// Every unconfigured member is answered by SoInterfaces, so r.ItensDeEstoque and
			// similar members never return null.
			var repo = new Mock<IRepositorio> { DefaultValueProvider = new SoInterfaces() };
			if (usuario != null)
				repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(usuario);
			return repo;
		}

		/// <summary>Repositórios não configurados viram fakes; BOs e DTOs não configurados ficam nulos.</summary>
		class SoInterfaces : DefaultValueProvider
		{
			protected override object GetDefaultValue(Type type, Mock mock)
			{
				// Non-collection interfaces become new mocks using this same provider, so nesting
				// works at any depth. Collection interfaces skip this branch so that they come out
				// empty instead.
				if (type.IsInterface && !typeof(IEnumerable).IsAssignableFrom(type))
				{
					var fake = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(type));
					fake.DefaultValueProvider = this;
					return fake.Object;
				}
				// Value types get their default, such as 0 or false.
				if (type.IsValueType) return Activator.CreateInstance(type);
				if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
				// Classes, strings and non-generic interfaces reach this point and come back null.
				if (!type.IsGenericType || !type.IsInterface) return null;
				var vazio = Array.CreateInstance(type.GetGenericArguments()[0], 0);
				// An empty array already fits IEnumerable<T> or IList<T>, while IQueryable<T>
				// needs the AsQueryable wrapper.
				return type.IsInstanceOfType(vazio) ? vazio : (object)System.Linq.Queryable.AsQueryable(vazio);
			}
		}

		/// <summary>O que LancamentoContabilBO.Valida consulta; as contas em <paramref name="contasDeDespesa"/> exigem centro de custos e unidade.</summary>
		public static Mock<IRepositorio> Contabil(this Mock<IRepositorio> repo, params int[] contasDeDespesa)
		{
			// The closing date is far earlier than the 2024 dates these tests use, so the
			// closing-date check passes.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL")).Returns(new DateTime(2000, 1, 1));
			repo.Setup(r => r.Perfis.ConsultaPerfil(It.IsAny<int>())).Returns(new PerfilBO());
			repo.Setup(r => r.Empresas.ConsultaEmpresa(It.IsAny<int>())).Returns((int id) => new EmpresaBO { Id = id });
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.IsAny<int>())).Returns((int id) => new AnoAgricolaBO { Id = id, Ativo = true });
			// Any account id resolves, with CodigoReduzido equal to the id.
			repo.Setup(r => r.ContasContabeis.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id, CodigoReduzido = id, Nome = "Conta " + id, GrupoDoDRE = contasDeDespesa.Contains(id) ? "DESPESAS" : null });
			return repo;
		}

		public static T Com<T>(this T bo, Mock<IRepositorio> repo) where T : BasicBO
		{
			// Returns the same BO so the call can be chained after an object initializer.
			bo.Repositorio = repo.Object;
			return bo;
		}

		public static void EmPtBr(Action acao)
		{
			var anterior = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
			// The finally block restores the previous culture even when an assertion fails.
			try { acao(); }
			finally { CultureInfo.CurrentCulture = anterior; }
		}
	}
}
