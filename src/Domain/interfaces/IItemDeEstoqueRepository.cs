/*
 * Declares the stock item repository contract and the shape of the cache it exposes. The cache
 * holds a list of ItemDeEstoqueBO and a separate dictionary of items keyed by int id.
 */
using System.Collections.Generic;
using Domain.Estoques;

namespace Domain.interfaces
{
    public interface IItemDeEstoqueCache
    {
        List<ItemDeEstoqueBO> Itens { get; }
        Dictionary<int, ItemDeEstoqueBO> ItensPorId { get; }
    }

    public interface IItemDeEstoqueRepository
    {
        IItemDeEstoqueCache Cache { get; }

        List<ItemDeEstoqueBO> Lista();
        List<ItemDeEstoqueBO> Lista(IEnumerable<int> idsItens);
        List<ItemDeEstoqueBO> ListaItensDosGrupos(IEnumerable<int> idsGrupos);
        ItemDeEstoqueBO Consulta(int idItem);
        /// <summary>
        /// Declared apart from Consulta and takes the same int id, so callers choose between the
        /// two lookups by name.
        /// </summary>
        ItemDeEstoqueBO ConsultaSemUsarCache(int idItem);

        void Salva(ItemDeEstoqueBO item);
        /// <summary>
        /// Overload that saves many items in one call.
        /// </summary>
        void Salva(IEnumerable<ItemDeEstoqueBO> itens);
        void Exclui(int idItem);
    }
}
