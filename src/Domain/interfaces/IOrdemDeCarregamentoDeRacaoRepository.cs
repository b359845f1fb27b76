/*
 * Declares the storage contract for OrdemDeCarregamentoDeRacaoBO: lookup by int id, listing by a
 * sequence of ids, saving and deletion by id.
 */
using Domain.Racoes;
using System;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IOrdemDeCarregamentoDeRacaoRepository
    {
        /// <summary>
        /// Both bounds are nullable DateTime, so a caller may pass null for either end; the method
        /// returns nothing.
        /// </summary>
        void CriaPool(DateTime? dataInicial, DateTime? dataFinal);
        OrdemDeCarregamentoDeRacaoBO ConsultaOrdem(int idOrdem);
        List<OrdemDeCarregamentoDeRacaoBO> ListaOrdens(IEnumerable<int> idsOrdens);
        void SalvaOrdem(OrdemDeCarregamentoDeRacaoBO ordem);
        void ExcluiOrdem(int idOrdem);
    }
}
