/*
 * Contract that lists active recurring ObrigacaoBO records, with lookup and delete by int id.
 */
using Domain.Obrigacoes;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IObrigacaoRepository
    {
        List<ObrigacaoBO> ListaObrigacoesRecorrentesAtivas();
        ObrigacaoBO Consulta(int idObrigacao);
        void Exclui(int idObrigacao);
    }
}
