/*
 * Declares the contract for AlteracaoParticipanteSpedBO records: list them for a date range given
 * as dataInicial and dataFinal, and save any number in one call.
 */
namespace Domain.interfaces
{
    using Domain.Financeiro;
    using System;
    using System.Collections.Generic;

    public interface IAlteracaoParticipanteSpedRepository
    {
        List<AlteracaoParticipanteSpedBO> ListaAlteracoes(DateTime dataInicial, DateTime dataFinal);
        void Salva(IEnumerable<AlteracaoParticipanteSpedBO> alteracoes);
    }
}
