/*
 * Checks that PermissaoPorFuncionalidadeBuilder flattens either DTO tree into a list of permission
 * records stamped with the version's id and repository.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Xunit;

namespace Domain.Tests.C0
{
	public class PermissaoPorFuncionalidadeBuilderTests
	{
		[Fact]
		public void C0_47_cria_a_versao_com_as_permissoes_de_ultimo_nivel_permitidas()
		{
			var repo = Fakes.Repo();
			var versao = new VersaoDePermissaoPorFuncionalidadeBO { Id = 3 }.Com(repo);
			var porPerfil = new PermissoesPorPerfilDTO { Perfis = new List<PermissoesPorPerfilDTO.Perfil> { new PermissoesPorPerfilDTO.Perfil { Id = 4, Permissoes = new List<PermissoesPorPerfilDTO.Permissao> {
				new PermissoesPorPerfilDTO.Permissao { IdElementoDeInterface = 1, IsPermitido = true, Permissoes = new List<PermissoesPorPerfilDTO.Permissao> {
					new PermissoesPorPerfilDTO.Permissao { IdElementoDeInterface = 11, IsPermitido = true }, new PermissoesPorPerfilDTO.Permissao { IdElementoDeInterface = 12, IsPermitido = false } } },
				new PermissoesPorPerfilDTO.Permissao { IdElementoDeInterface = 2, IsPermitido = true }, new PermissoesPorPerfilDTO.Permissao { IdElementoDeInterface = 3 } } } } };
			var builder = new PermissaoPorFuncionalidadeBuilder();
			var lista = builder.Cria(versao, porPerfil);
			// Only allowed leaves survive the profile tree. Element 1 has children, so only its
			// allowed child 11 is kept; 12 is denied, 2 is an allowed leaf, and 3 defaults to not
			// allowed. Output follows tree order.
			Assert.Equal(new[] { "4:11:3", "4:2:3" }, lista.Select(p => $"{p.IdPerfil}:{p.IdElementoDeInterface}:{p.IdVersao}"));
			// Every record shares the version's repository instance.
			Assert.All(lista, p => Assert.Same(repo.Object, p.Repositorio));

			var porFuncionalidade = new PermissoesPorFuncionalidadeDTO { Permissoes = new List<PermissoesPorFuncionalidadeDTO.Funcionalidade> { new PermissoesPorFuncionalidadeDTO.Funcionalidade {
				Funcionalidades = new List<PermissoesPorFuncionalidadeDTO.Funcionalidade> { new PermissoesPorFuncionalidadeDTO.Funcionalidade { Permissoes = new List<PermissoesPorFuncionalidadeDTO.Permissao> {
					new PermissoesPorFuncionalidadeDTO.Permissao { IdElemento = 21, IdPerfil = 4, IsPermitido = true }, new PermissoesPorFuncionalidadeDTO.Permissao { IdElemento = 21, IdPerfil = 5, IsPermitido = false } } } } },
				new PermissoesPorFuncionalidadeDTO.Funcionalidade { Permissoes = new List<PermissoesPorFuncionalidadeDTO.Permissao> { new PermissoesPorFuncionalidadeDTO.Permissao { IdElemento = 30, IdPerfil = 6, IsPermitido = true } } } } };
			// Nested Funcionalidades are walked as well. Element 21 is kept for profile 4 only,
			// since profile 5 is denied, and 30 for profile 6 follows in tree order.
			Assert.Equal(new[] { "4:21:3", "6:30:3" }, builder.Cria(versao, porFuncionalidade).Select(p => $"{p.IdPerfil}:{p.IdElementoDeInterface}:{p.IdVersao}"));
		}
	}
}
