/*
 * Tests ExportacaoDeDadosBO. GeraDTO copies the header fields, the items and the session user's
 * name. The session user is read lazily through the repository and loaded only once. EntityChanged
 * passes the Id and TimeStamp of an entity into Identificador.
 */
using System;
using System.ComponentModel;
using Domain.Administracao;
using Domain.entity;
using Domain.Integracao;
using Xunit;

namespace Domain.Tests.C1
{
	public class IntegracaoTests
	{
		[Fact]
		public void C1_28_GeraDTO_leva_os_itens_e_o_nome_do_usuario_da_sessao()
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Nome = "ana" });
			var bo = new ExportacaoDeDadosBO { Id = 2, Tipo = "NF", DataEHora = new DateTime(2024, 1, 1, 8, 0, 0), IdUsuario = 7, IdUnidadeDeNegocio = 3, DataInicial = new DateTime(2024, 1, 1), DataFinal = new DateTime(2024, 1, 31), Sumario = "2 notas" };
			var item = new ExportacaoDeDadosBO.Item { Id = 1, Sequencia = 1, Dados = "<nf/>" };
			bo.AdicionaItens(new[] { item });
			bo.Repositorio = repo.Object;
			// Id changes after the item was added, and the item's expected IdExportacao is 5, so
			// the DTO item takes the parent's current Id at generation time.
			bo.Id = 5;

			var dto = bo.GeraDTO();

			Assert.Equal(new object[] { 5, "NF", 7, 3, "ana", "2 notas", new DateTime(2024, 1, 31) }, new object[] { dto.Id, dto.Tipo, dto.IdUsuario, dto.IdUnidadeDeNegocio, dto.NomeDoUsuario, dto.Sumario, dto.DataFinal });
			var i = Assert.Single(dto.Itens);
			Assert.Equal(new object[] { 1, 5, 1, "<nf/>" }, new object[] { i.Id, i.IdExportacao, i.Sequencia, i.Dados });
		}

		[Fact]
		public void C1_29_usuario_da_sessao_identificador_e_entidade_alterada()
		{
			var repo = Repos.Novo();
			var usuario = new UsuarioBO { Id = 7 };
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(usuario);
			var bo = new ExportacaoDeDadosBO();
			// Without a Repositorio the property returns null instead of throwing.
			Assert.Null(bo.UsuarioDaSessao);
			bo.Repositorio = repo.Object;
			Assert.Same(usuario, bo.UsuarioDaSessao);
			// The second read returns the same instance, and the Verify below allows only one
			// repository call, so the value is cached after the first lookup.
			Assert.Same(usuario, bo.UsuarioDaSessao);
			// The loaded user receives the BO's repository.
			Assert.Same(repo.Object, usuario.Repositorio);
			repo.Verify(r => r.Usuarios.ConsultaUsuarioDaSessao(), Moq.Times.Once());

			var uid = Guid.NewGuid();
			var entidade = new PreferenciaDeColuna { Id = 42, TimeStamp = new byte[] { 9 } };
			bo.Uid = uid;
			bo.EntityChanged(entidade, new PropertyChangedEventArgs("Id"));
			bo.EntityChanged(entidade, new PropertyChangedEventArgs("TimeStamp"));
			// The "Nome" change is ignored; only Id and TimeStamp from the entity reach
			// Identificador, alongside the Uid set on the BO.
			bo.EntityChanged(entidade, new PropertyChangedEventArgs("Nome"));
			var id = bo.Identificador;
			Assert.Equal(new object[] { uid, 42, new byte[] { 9 } }, new object[] { id.Uid, id.Id, id.TimeStamp });
		}
	}
}
