/*
 * Consults business units by id, with and without cache, saves and deletes them, and returns the
 * ids of units a given user is permitted.
 */
using System.Collections.Generic;
using Domain.ContabilidadeGerencial;

namespace Domain.interfaces
{
    public interface IUnidadeDeNegocioRepository
    {
        /// <summary>
        /// Returns only ids, not business objects; pair it with ConsultaUnidade to load each one.
        /// </summary>
        List<int> ListaIdsDasUnidadesPermitidas(int idUsuario);

        UnidadeDeNegocioBO ConsultaUnidade(int idUnidade);
        UnidadeDeNegocioBO ConsultaUnidadeSemUsarCache(int idUnidade);

        void SalvaUnidade(UnidadeDeNegocioBO unidade);

        void ExcluiUnidade(int idUnidade);
    }
}
