/*
 * Contract for MovimentacaoFinanceiraBO records. A transfer id resolves to an origin, a
 * destination or the whole set of movements. Other listings are keyed by financing contract,
 * conciliation, checking account or adiantamento ids. CarregaPool takes a start date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Financeiro;

namespace Domain.interfaces
{
    public interface IMovimentacaoFinanceiraRepository
    {
        void CarregaPool(DateTime dataInicial);
        MovimentacaoFinanceiraBO ConsultaMovimentacao(int idMovimentacao);
        MovimentacaoFinanceiraBO ConsultaOrigemDeTransferencia(int idTransferencia);
        MovimentacaoFinanceiraBO ConsultaDestinoDeTransferencia(int idTransferencia);

        List<MovimentacaoFinanceiraBO> ListaMovimentacoesIdentificadas(IEnumerable<int> idsMovimentacoes);
        List<MovimentacaoFinanceiraBO> ListaLiberacoesDoFinanciamento(int idContratoDeFinanciamento);
        /// <summary>
        /// Returns IQueryable rather than List, as ListaPagamentosDaContaEVencimento does. The
        /// query is deferred, so the caller can add filters before it runs.
        /// </summary>
        IQueryable<MovimentacaoFinanceiraBO> ListaMovimentacoesDaTransferencia(int idTransferencia);
        List<MovimentacaoFinanceiraBO> ListaMovimentacoesDaConciliacao(int idConciliacao);
        List<MovimentacaoFinanceiraBO> ListaMovimentacoesConciliadas(int idContaCorrente);
        List<MovimentacaoFinanceiraBO> ListaMovimentacoesDosAdiantamentosAFornecedores(IEnumerable<int> idsAdiantamentos);
        IQueryable<MovimentacaoFinanceiraBO> ListaPagamentosDaContaEVencimento(int idContaCorrente, DateTime dataDeVencimento);
        
        void SalvaMovimentacao(MovimentacaoFinanceiraBO movimentacao);
        void SalvaMovimentacoes(IEnumerable<MovimentacaoFinanceiraBO> movimentacoes);

        void ExcluiMovimentacao(int idMovimentacao);

        /// <summary>
        /// A lookup by checking account id alone, returning a single movement.
        /// </summary>
        MovimentacaoFinanceiraBO ConsultaMovimentacaoDeSaldoInicial(int idContaCorrente);
    }
}
