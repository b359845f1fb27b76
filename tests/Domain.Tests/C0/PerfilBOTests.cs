/*
 * Checks that PerfilBO.Atualiza copies the name and that its permission flags come from repository
 * lookups for profile 4 by interface element.
 */
using System;
using DataTransfer.DTO;
using Domain.Administracao;
using Xunit;

namespace Domain.Tests.C0
{
	public class PerfilBOTests
	{
		[Fact]
		public void C0_46_permissoes_do_perfil_por_elemento_de_interface()
		{
			var repo = Fakes.Repo();
			// Elements 192 and 37 have records and 999 throws. The expected flags are two true and
			// two false, and reading them must not raise.
			repo.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(4, 192)).Returns(new PermissaoPorFuncionalidadeBO());
			repo.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(4, 37)).Returns(new PermissaoPorFuncionalidadeBO());
			repo.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(4, 999)).Throws(new Exception("falha"));
			var perfil = new PerfilBO { Id = 4 }.Com(repo);
			perfil.Atualiza(new PerfilDTO { Nome = "COMPRAS" });
			Assert.Equal("COMPRAS", perfil.Nome);
			Assert.Equal(new[] { true, false, true, false }, new[] { perfil.IsPermitidoLancamentoParaAnosAgricolasInativos, perfil.IsPermitidaAprovacaoDeRequisicaoDeCompra,
				perfil.IsPermitidaAprovacaoDeOrdemDeCompra, perfil.IsPermitidoMovimentarAdiantamentosEmDataAnteriorAUltimaBaixa });
		}
	}
}
