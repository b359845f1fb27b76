/*
 * Contract for MoedaBO records: CriaPool, a full listing, and lookup, save and delete by int id.
 */
using Domain.Financeiro;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IMoedaRepository
    {
        void CriaPool();
        List<MoedaBO> ListaMoedas();
        MoedaBO ConsultaMoeda(int id);
        void SalvaMoeda(MoedaBO moeda);
        void ExcluiMoeda(int id);
    }
}
