/*
 * Shared helpers for the C3 tests: wiring Moq fakes into an IRepositorio mock, a minimal
 * accounting setup, a date shortcut and a scope that switches the current culture to pt-BR.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Moq;

namespace Domain.Tests.C3
{
	static class Fakes
	{
		// Devolve o fake já ligado ao repositório, ou cria e liga um novo.
		public static Mock<T> Com<T>(this Mock<IRepositorio> repo, Expression<Func<IRepositorio, T>> membro) where T : class
		{
			// Evaluating the member on the mock shows whether a fake is already attached; Mock.Get
			// then returns it, so new setups add to the same fake instead of replacing it.
			var atual = membro.Compile()(repo.Object);
			if (atual != null) return Mock.Get(atual);
			var m = new Mock<T>();
			repo.Setup(membro).Returns(m.Object);
			return m;
		}

		// O mínimo que LancamentoContabilBO.Valida consulta: prazo aberto, empresa, ano ativo e contas analíticas.
		public static Mock<IRepositorio> Contabil(this Mock<IRepositorio> repo)
		{
			repo.Com(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL")).Returns(new DateTime(2000, 1, 1));
			repo.Com(r => r.Empresas).Setup(e => e.ConsultaEmpresa(It.IsAny<int>())).Returns(new EmpresaBO());
			repo.Com(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(It.IsAny<int>())).Returns(new AnoAgricolaBO { Ativo = true });
			repo.Com(r => r.ContasContabeis).Setup(c => c.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id });
			repo.Com(r => r.Usuarios);
			repo.Com(r => r.Perfis).Setup(p => p.ConsultaPerfil(It.IsAny<int>())).Returns(new PerfilBO());
			return repo;
		}

		public static DateTime D(int a, int m, int d) => new DateTime(a, m, d);
	}

	public sealed class PtBr : IDisposable
	{
		/// <summary>
		/// The field initializer runs before the constructor body, so it captures the culture in
		/// force before the switch.
		/// </summary>
		readonly CultureInfo anterior = CultureInfo.CurrentCulture;
		public PtBr() { CultureInfo.CurrentCulture = new CultureInfo("pt-BR"); }
		public void Dispose() { CultureInfo.CurrentCulture = anterior; }
	}
}
