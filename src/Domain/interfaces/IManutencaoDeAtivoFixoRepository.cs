/*
 * Contract for ManutencaoDeAtivoFixoBO. Lookup and save work on one record, while delete takes a
 * set of ids.
 */
using Domain.Imobilizado;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IManutencaoDeAtivoFixoRepository
    {
        ManutencaoDeAtivoFixoBO ConsultaManutencao(int idManutencao);
        void SalvaManutencao(ManutencaoDeAtivoFixoBO manutencao);
        void ExcluiManutencoes(IEnumerable<int> idsManutencoes);
    }
}
