/*
 * Declares lookup of a PermissaoPorFuncionalidadeBO by a profile id and interface element id pair,
 * bulk insertion, and deletion keyed by idVersao.
 */
using Domain.Administracao;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IPermissaoPorFuncionalidadeRepository
    {
        PermissaoPorFuncionalidadeBO ConsultaPermissao(int idPerfil, int idElementoDeInterface);
        void IncluiPermissoes(IEnumerable<PermissaoPorFuncionalidadeBO> permissoes);
        void ExcluiPermissoes(int idVersao);
    }
}
