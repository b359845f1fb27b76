/*
 * Declares UsuarioBO lookups: the session's user, one user by id or name, and a list by ids.
 */
using System.Collections.Generic;
using Domain.Administracao;

namespace Domain.interfaces
{
    public interface IUsuarioRepository
    {
        UsuarioBO ConsultaUsuarioDaSessao();

        UsuarioBO Consulta(int idUsuario);

        UsuarioBO Consulta(string nomeDoUsuario);

        List<UsuarioBO> ListaUsuarios(IEnumerable<int> idsUsuarios);
    }
}
