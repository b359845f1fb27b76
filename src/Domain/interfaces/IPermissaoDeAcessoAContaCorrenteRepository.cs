/*
 * Declares a listing and a save of PermissaoDeAcessoAContaCorrenteBO entries, both keyed by one
 * user id.
 */
using Domain.ContabilidadeGerencial;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IPermissaoDeAcessoAContaCorrenteRepository
    {
        List<PermissaoDeAcessoAContaCorrenteBO> ListaPermissoesDoUsuario(int idUsuario);
        void SalvaPermissoesDoUsuario(int idUsuario, IEnumerable<PermissaoDeAcessoAContaCorrenteBO> permissoes);
    }
}
