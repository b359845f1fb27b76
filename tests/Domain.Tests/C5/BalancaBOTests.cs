/*
 * Tests the scale business object. Atualiza rebuilds its authorised users and farms from the DTO,
 * each child carries the scale's Id, and later Id changes reach only children still attached. A
 * second test checks that the blocking user read through the repository is already the new one
 * when its change notification fires.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Estoques;
using Moq;
using Xunit;

namespace Domain.Tests.C5
{
	public class BalancaBOTests
	{
		[Fact]
		public void C5_16_Atualiza_recria_usuarios_e_fazendas_autorizados()
		{
			var balanca = new BalancaBO { Id = 4 };
			balanca.AdicionaUsuarioAutorizado(new BalancaBO.UsuarioAutorizadoBO { IdUsuario = 99 });

			balanca.Atualiza(new BalancaDTO { Nome = "Balança 1", Porta = "COM1", TaxaDeTransmissao = "9600", EnderecoIP = "10.0.0.5", NumeroDaPorta = 4001,
				CoeficienteDeCorrecao = 2, IdUsuarioBloqueador = 3, LayoutTicket = "L1",
				IdsUsuariosAutorizados = new List<int> { 1, 2 }, IdsFazendasAutorizadas = new List<int> { 7 } });

			Assert.Equal("COM1", balanca.Porta);
			Assert.Equal(4001, balanca.NumeroDaPorta);
			Assert.Equal(2, balanca.CoeficienteDeCorrecao);
			Assert.Equal(3, balanca.IdUsuarioBloqueador);
			// User 99, added before Atualiza, is gone, so the lists are replaced rather than
			// merged.
			Assert.Equal(new[] { 1, 2 }, balanca.UsuariosAutorizados.Select(u => u.IdUsuario));
			Assert.Equal(7, Assert.Single(balanca.FazendasAutorizadas).IdFazenda);
			Assert.All(balanca.UsuariosAutorizados, u => Assert.Equal(4, u.IdBalanca));

			balanca.Id = 8;
			Assert.Equal(8, balanca.FazendasAutorizadas[0].IdBalanca);
			var removido = balanca.UsuariosAutorizados[0];
			balanca.RemoveUsuarioAutorizado(removido);
			balanca.Id = 9;
			// A removed user no longer follows Id changes: it keeps 8, while the remaining user
			// moves to 9.
			Assert.Equal(8, removido.IdBalanca);
			Assert.Equal(9, Assert.Single(balanca.UsuariosAutorizados).IdBalanca);
		}

		[Fact]
		public void C5_16_ouvinte_le_o_usuario_bloqueador_novo()
		{
			var repo = Fakes.Repo();
			repo.Sub(r => r.Usuarios).Setup(u => u.Consulta(It.IsAny<int>())).Returns((int id) => new Domain.Administracao.UsuarioBO { Id = id });
			var balanca = new BalancaBO { Repositorio = repo.Object, IdUsuarioBloqueador = 1 };
			Assert.Equal(1, balanca.UsuarioBloqueador.Id);
			var lidos = new List<int>();
			balanca.PropertyChanged += (s, e) => { if (e.PropertyName == "UsuarioBloqueador") lidos.Add(balanca.UsuarioBloqueador.Id); };
			// The handler already reads user 2, so the lookup reflects the new id by the time the
			// notification arrives.
			balanca.IdUsuarioBloqueador = 2;
			Assert.Equal(new[] { 2 }, lidos);
		}
	}
}
