/*
 * Declares the storage contract for OrdemDeCompraBO. Lookups are keyed by an int id, a string uid,
 * an origin name plus origin id, or an item id. Listing, single and bulk saving, and deletion by
 * id complete it.
 */
using System.Collections.Generic;

using Domain.Compras;

namespace Domain.interfaces
{
    public interface IOrdemDeCompraRepository
    {
        OrdemDeCompraBO Consulta(int idOrdem);
        /// <summary>
        /// Overload resolution tells this apart from the string uid overload by the extra int
        /// parameter.
        /// </summary>
        OrdemDeCompraBO Consulta(string origem, int idOrigem);
        OrdemDeCompraBO Consulta(string uidOrdem);
        OrdemDeCompraBO ConsultaOrdemPeloIdDoItem(int idItemDeOrdem);
        List<OrdemDeCompraBO> ListaOrdens(IEnumerable<int> idsOrdens);
        /// <summary>
        /// Takes a List of origin ids, where the id-based ListaOrdens overload accepts any
        /// IEnumerable.
        /// </summary>
        List<OrdemDeCompraBO> ListaOrdens(string origem, List<int> idsOrigens);
        List<OrdemDeCompraBO> ListaOrdensRelacionadasANotaFiscalDeCompra(int idNota);
        void Salva(OrdemDeCompraBO ordem);
        void Salva(IEnumerable<OrdemDeCompraBO> ordens);
        void ExcluiOrdem(int idOrdem);
    }
}
