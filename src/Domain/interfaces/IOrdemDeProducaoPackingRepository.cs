/*
 * Declares the storage contract for OrdemDeProducaoPackingBO: listing by ids, by packing house
 * plus year and month, or by ficha id, single lookup, saving and bulk deletion.
 */
using System.Collections.Generic;

using Domain.Packing;

namespace Domain.interfaces
{
    public interface IOrdemDeProducaoPackingRepository
    {
        List<OrdemDeProducaoPackingBO> ListaOrdens(IEnumerable<int> idsOrdens);
        List<OrdemDeProducaoPackingBO> ListaOrdens(int idPackingHouse, int ano, int mes);
        List<OrdemDeProducaoPackingBO> OrdensDeFicha(int idFichaTecnica);
        OrdemDeProducaoPackingBO ConsultaOrdem(int idOrdem);

        void SalvaOrdem(OrdemDeProducaoPackingBO ordem);
        /// <summary>
        /// Separate from SalvaOrdem, though it takes the same whole order object and returns
        /// nothing.
        /// </summary>
        void SalvaRelacaoNotasFiscaisDeSaida(OrdemDeProducaoPackingBO ordem);
        void ExcluiOrdens(IEnumerable<int> idsOrdens);
    }
}
