/*
 * Declares PermissaoDeAcessoANaturezaDeOperacaoBO access per natureza id or per user id, plus a
 * save of a single permission.
 */
using Domain.ContabilidadeGerencial;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IPermissaoDeAcessoANaturezaDeOperacaoRepository
    {
        List<PermissaoDeAcessoANaturezaDeOperacaoBO> ListaPermissoesDaNatureza(int idNatureza);
        List<PermissaoDeAcessoANaturezaDeOperacaoBO> ListaPermissoesDoUsuario(int idUsuario);
        void SalvaPermissao(PermissaoDeAcessoANaturezaDeOperacaoBO permissao);
        /// <summary>
        /// The first parameter is named idEmpresa; this member is the natureza-side counterpart of
        /// ListaPermissoesDaNatureza.
        /// </summary>
        void SalvaPermissoesDaNatureza(int idEmpresa, IEnumerable<PermissaoDeAcessoANaturezaDeOperacaoBO> permissoes);
        void SalvaPermissoesDoUsuario(int idUsuario, IEnumerable<PermissaoDeAcessoANaturezaDeOperacaoBO> permissoes);
    }
}
