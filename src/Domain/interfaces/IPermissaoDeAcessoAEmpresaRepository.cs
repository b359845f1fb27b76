/*
 * Declares PermissaoDeAcessoAEmpresaBO access from two sides: listing and bulk saving per empresa
 * id or per user id. A separate member saves a single permission.
 */
using Domain.ContabilidadeGerencial;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IPermissaoDeAcessoAEmpresaRepository
    {
        List<PermissaoDeAcessoAEmpresaBO> ListaPermissoesDaEmpresa(int idEmpresa);
        List<PermissaoDeAcessoAEmpresaBO> ListaPermissoesDoUsuario(int idUsuario);
        void SalvaPermissao(PermissaoDeAcessoAEmpresaBO permissao);
        void SalvaPermissoesDaEmpresa(int idEmpresa, IEnumerable<PermissaoDeAcessoAEmpresaBO> permissoes);
        void SalvaPermissoesDoUsuario(int idUsuario, IEnumerable<PermissaoDeAcessoAEmpresaBO> permissoes);
    }
}
