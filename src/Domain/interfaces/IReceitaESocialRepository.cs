/*
 * Declares the storage contract for ReceitaESocialBO: a parameterless pool step, a full listing,
 * lookup by id, a save, and bulk deletion by ids.
 */
using Domain.Financeiro;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IReceitaESocialRepository
    {
        void CriaPool();
        List<ReceitaESocialBO> ListaReceitas();
        ReceitaESocialBO ConsultaReceita(int idReceita);
        void SalvaReceita(ReceitaESocialBO receita);
        void ExcluiReceitas(IEnumerable<int> idsReceitas);
    }
}
