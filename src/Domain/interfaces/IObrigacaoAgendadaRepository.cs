/*
 * Contract for ObrigacaoAgendadaBO records, listed up to a final date or by client, obrigacao and
 * date range. Salva accepts one DTO or a collection of BOs.
 */
using DataTransfer.DTO;
using Domain.Obrigacoes;
using System.Collections.Generic;

namespace Domain.interfaces
{
    using System;

    public interface IObrigacaoAgendadaRepository
    {
        List<ObrigacaoAgendadaBO> Lista(DateTime dataFinal);
        List<ObrigacaoAgendadaBO> Lista(int idCliente, int idObrigacao, DateTime dataInicial, DateTime dataFinal);
        void Salva(ObrigacaoAgendadaDTO obrigacaoAgendada);
        void Salva(IEnumerable<ObrigacaoAgendadaBO> obrigacoes);
    }
}
