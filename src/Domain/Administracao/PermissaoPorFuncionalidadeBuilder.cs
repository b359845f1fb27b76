/*
 * Turns a permission screen's DTO into a flat list of PermissaoPorFuncionalidadeBO, all attached
 * to one permission version. One overload reads the data grouped by profile, the other grouped by
 * functionality, but both keep only the last-level permissions whose IsPermitido is true. Each
 * object takes its IdVersao and Repositorio from the given version.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;

namespace Domain.Administracao
{
    public class PermissaoPorFuncionalidadeBuilder
    {
        /// <summary>
        /// The profile comes from the outer DTO and the element from each permission. Example: a
        /// profile whose last-level permissions have IsPermitido true, false and null yields one
        /// object, because GetValueOrDefault turns null into false. Empty input gives an empty
        /// list, and pairs are not deduplicated.
        /// </summary>
        public List<PermissaoPorFuncionalidadeBO> Cria(VersaoDePermissaoPorFuncionalidadeBO versao, PermissoesPorPerfilDTO permissoesDTO)
        {
            var lista = new List<PermissaoPorFuncionalidadeBO>();
            foreach (var perfilDTO in permissoesDTO.Perfis)
            {
                foreach (var permissaoDTO in perfilDTO.PermissoesDeUltimoNivel().Where(p => p.IsPermitido.GetValueOrDefault()))
                {
                    var permissao = new PermissaoPorFuncionalidadeBO()
                    {
                        IdElementoDeInterface = permissaoDTO.IdElementoDeInterface,
                        IdPerfil = perfilDTO.Id,
                        IdVersao = versao.Id,
                        Repositorio = versao.Repositorio
                    };
                    lista.Add(permissao);
                }
            }

            return lista;
        }

        /// <summary>
        /// Here each permission DTO carries its own IdPerfil and IdElemento, so one functionality
        /// can produce objects for several profiles. The same filter applies: null and false are
        /// both skipped.
        /// </summary>
        public List<PermissaoPorFuncionalidadeBO> Cria(VersaoDePermissaoPorFuncionalidadeBO versao, PermissoesPorFuncionalidadeDTO permissoesDTO)
        {
            var lista = new List<PermissaoPorFuncionalidadeBO>();
            foreach (var permissoesDaFuncionalidadeDTO in permissoesDTO.Permissoes)
            {
                foreach (var permissaoDTO in permissoesDaFuncionalidadeDTO.PermissoesDeUltimoNivel().Where(p => p.IsPermitido.GetValueOrDefault()))
                {
                    var permissao = new PermissaoPorFuncionalidadeBO()
                    {
                        IdElementoDeInterface = permissaoDTO.IdElemento,
                        IdPerfil = permissaoDTO.IdPerfil,
                        IdVersao = versao.Id,
                        Repositorio = versao.Repositorio
                    };
                    lista.Add(permissao);
                }
            }

            return lista;
        }
    }
}
