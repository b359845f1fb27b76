/*
 * Gives access to units of measure by id or abbreviation, and saves and deletes them. It exposes a
 * cache object holding units both as a list and as a dictionary keyed by id.
 * ConsultaUnidadeSemUsarCache is the id lookup named as bypassing that cache.
 */
using System.Collections.Generic;
using Domain.Estoques;


namespace Domain.interfaces
{
    /// <summary>
    /// Two get-only views: a list of units and a dictionary keyed by integer id.
    /// </summary>
    public interface IUnidadeDeMedidaCache
    {
        List<UnidadeDeMedidaBO> Unidades { get; }
        Dictionary<int, UnidadeDeMedidaBO> UnidadesPorId { get; }
    }

    public interface IUnidadeDeMedidaRepository
    {
        IUnidadeDeMedidaCache Cache { get; }

        List<UnidadeDeMedidaBO> ListaUnidades();

        UnidadeDeMedidaBO ConsultaUnidade(int idUnidade);
        UnidadeDeMedidaBO ConsultaUnidadeSemUsarCache(int idUnidade);

        /// <summary>
        /// Overload chosen by a string argument, looking the unit up by abbreviation instead of id.
        /// </summary>
        UnidadeDeMedidaBO ConsultaUnidade(string abreviatura);

        void SalvaUnidade(UnidadeDeMedidaBO unidade);

        void ExcluiUnidade(int idUnidade);
    }
}
