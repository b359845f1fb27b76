/*
 * Contract for ManutencaoAgendadaBO records. It covers future listings overall or per regra,
 * lookup, the last id, single and bulk save, and bulk delete by ids.
 */
using Domain.Frota;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IManutencaoAgendadaRepository
    {
        List<ManutencaoAgendadaBO> ListaManutencoesFuturas();
        List<ManutencaoAgendadaBO> ListaManutencoesFuturas(int idRegra);
        ManutencaoAgendadaBO ConsultaManutencao(int idManutencao);
        int ConsultaUltimoId();
        
        void SalvaManutencoes(IEnumerable<ManutencaoAgendadaBO> manutencoes);
        void SalvaManutencao(ManutencaoAgendadaBO manutencao);

        void ExcluiManutencoes(IEnumerable<int> idsManutencoes);
    }
}
