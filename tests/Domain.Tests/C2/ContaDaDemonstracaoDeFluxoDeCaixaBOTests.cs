/*
 * Tests how a DFC account classifies itself from its name prefix and loads its group through the
 * repository.
 */
using System;
using Domain.Financeiro;
using Xunit;

namespace Domain.Tests.C2
{
	public class ContaDaDemonstracaoDeFluxoDeCaixaBOTests
	{
		/// <summary>
		/// A "(+)" prefix marks an ingresso and "(-)" a desembolso; a name with neither prefix is
		/// neither.
		/// </summary>
		[Theory]
		[InlineData("(+) Recebimentos de clientes", true, false)]
		[InlineData("(-) Pagamentos a fornecedores", false, true)]
		[InlineData("Caixa líquido", false, false)]
		public void C2_09_classifica_a_conta_pelo_prefixo_do_nome(string nome, bool ingresso, bool desembolso)
		{
			var conta = new ContaDaDemonstracaoDeFluxoDeCaixaBO { Nome = nome };
			Assert.Equal((ingresso, desembolso), (conta.IsIngresso, conta.IsDesembolso));
		}

		[Fact]
		public void C2_09_grupo_vem_do_repositorio_e_falta_dele_e_erro()
		{
			var repo = Fakes.Repo();
			var grupo = new GrupoDaDemonstracaoDeFluxoDeCaixaBO();
			repo.M(r => r.GruposDaDemonstracaoDeFluxoDeCaixa).Setup(g => g.ConsultaGrupo(4)).Returns(grupo);
			// The loaded group receives the account's repository; an id the mock does not answer
			// throws with that id in the message.
			Assert.Same(grupo, new ContaDaDemonstracaoDeFluxoDeCaixaBO { Repositorio = repo.Object, IdGrupo = 4 }.Grupo);
			Assert.Same(repo.Object, grupo.Repositorio);
			Assert.Equal("Grupo da DFC 5 não encontrado!", Assert.Throws<Exception>(() => new ContaDaDemonstracaoDeFluxoDeCaixaBO { Repositorio = repo.Object, IdGrupo = 5 }.Grupo).Message);
		}
	}
}
