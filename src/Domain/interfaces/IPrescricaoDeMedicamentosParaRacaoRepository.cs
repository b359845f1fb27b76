/*
 * Declares the storage contract for PrescricaoDeMedicamentosParaRacaoBO: lookup by id, listing by
 * production date, save and deletion.
 */
using System;
using System.Collections.Generic;

using Domain.Racoes;

namespace Domain.interfaces
{
    public interface IPrescricaoDeMedicamentosParaRacaoRepository
    {
        PrescricaoDeMedicamentosParaRacaoBO ConsultaPrescricao(int idPrescricao);
        /// <summary>
        /// Filters only by a non-nullable production DateTime and returns a list.
        /// </summary>
        List<PrescricaoDeMedicamentosParaRacaoBO> ListaPrescricoesDisponiveis(DateTime dataDeProducao);
        void SalvaPrescricao(PrescricaoDeMedicamentosParaRacaoBO prescricao);
        void ExcluiPrescricao(int idPrescricao);
    }
}
