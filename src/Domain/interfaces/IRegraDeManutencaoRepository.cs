/*
 * Declares the storage contract for RegraDeManutencaoBO: a listing of active rules, lookup by id,
 * a save, and bulk deletion by an id sequence.
 */
using Domain.Frota;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IRegraDeManutencaoRepository
    {
        List<RegraDeManutencaoBO> ListaRegrasAtivas();
        RegraDeManutencaoBO Consulta(int idRegra);

        void Salva(RegraDeManutencaoBO regraDeManutencao);
        void Exclui(IEnumerable<int> idsManutencoes);
    }
}
