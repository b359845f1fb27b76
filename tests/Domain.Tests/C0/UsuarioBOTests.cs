/*
 * Updating a user copies the DTO fields except Id and resolves the profile through the repository;
 * a later AlteraSenha call then replaces the password.
 */
using DataTransfer.DTO;
using Domain.Administracao;
using Xunit;

namespace Domain.Tests.C0
{
	public class UsuarioBOTests
	{
		[Fact]
		public void C0_50_atualiza_o_usuario_e_troca_a_senha()
		{
			var repo = Fakes.Repo();
			var dto = Fakes.Preenchido<UsuarioDTO>();
			var perfil = new PerfilBO { Id = dto.IdPerfil };
			repo.Setup(r => r.Perfis.ConsultaPerfil(dto.IdPerfil)).Returns(perfil);
			var bo = new UsuarioBO { Id = 2 }.Com(repo);
			bo.Atualiza(dto);
			Fakes.Copiou(dto, bo, "Id");
			Assert.Same(perfil, bo.Perfil);
			bo.AlteraSenha("nova");
			Assert.Equal("nova", bo.Senha);
		}
	}
}
