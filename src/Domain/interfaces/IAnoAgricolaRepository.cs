/*
 * Declares the contract for AnoAgricolaBO: list all years or chosen ones, look one up by id, by
 * date, by anoInicial or as the current one, and save or delete. ConsultaAnoSemUsarCache and
 * LimpaCache sit alongside the plain lookups.
 */
namespace Domain.interfaces
{
    using Domain.ContabilidadeGerencial;
    using System;
    using System.Collections.Generic;

    public interface IAnoAgricolaRepository
    {
        List<AnoAgricolaBO> ListaAnos();
        List<AnoAgricolaBO> ListaAnos(IEnumerable<int> idsAnosAgricolas);
        AnoAgricolaBO ConsultaAno(int idAnoAgricola);
        AnoAgricolaBO ConsultaAno(DateTime data);
        AnoAgricolaBO ConsultaAnoSemUsarCache(int idAnoAgricola);
        AnoAgricolaBO ConsultaAnoAtual();
        AnoAgricolaBO ConsultaAnoInicial(int anoInicial);
        AnoAgricolaBO ConsultaOuCriaAno(DateTime data);
        void SalvaAno(AnoAgricolaBO ano);
        void ExcluiAno(int idAnoAgricola);
        void LimpaCache();
    }
}
