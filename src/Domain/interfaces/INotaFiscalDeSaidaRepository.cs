/*
 * Contract for NotaFiscalDeSaidaBO records. Notas are listed by ids, by access keys, or by
 * inscricao estadual with an issue date range and NFe situations. Saves cover the nota, an event
 * or a receipt number, and there are methods for the entrega confirmation flags and the last note
 * number.
 */
using System.Collections.Generic;
using Domain.Vendas;

namespace Domain.interfaces
{
    using System;

    public interface INotaFiscalDeSaidaRepository
    {
        List<NotaFiscalDeSaidaBO> Lista(IEnumerable<int> idsNotas);
        List<NotaFiscalDeSaidaBO> Lista(IEnumerable<string> chavesDeAcesso);
        List<NotaFiscalDeSaidaBO> Lista(int idInscricaoEstadual, DateTime dataDeEmissaoInicial,
            DateTime dataDeEmissaoFinal, IEnumerable<string> situacoesNFes);

        NotaFiscalDeSaidaBO Consulta(int idNota);
        NotaFiscalDeSaidaBO ConsultaNotaRelacionadaAClassificacaoDeProduto(int idClassificacao);


        void Salva(NotaFiscalDeSaidaBO nota);
        void SalvaEvento(NotaFiscalDeSaidaBO.Evento evento);
        void SalvaReciboNFe(int idNota, string numeroReciboSefaz);
        
        void Exclui(int idNota);
        /// <summary>
        /// DispensaConfirmacaoDeEntrega takes many ids at once, but the cancel method takes a
        /// single id.
        /// </summary>
        void DispensaConfirmacaoDeEntrega(IEnumerable<int> ids);
        void CancelaDispensaDeConfirmacaoDeEntrega(int id);
        int ConsultaNumeroDaUltimaNota(int idInscricaoEstadual);
    }
}
