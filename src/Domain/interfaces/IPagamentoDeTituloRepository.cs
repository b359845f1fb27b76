/*
 * Declares the storage contract for PagamentoDeTituloBO: two pool-loading methods keyed by a start
 * date, listings by title, movement or adiantamento, and saves and deletions. Single-id and
 * IEnumerable forms run in parallel for titles, movements, saves and deletions.
 */
using System.Collections.Generic;
using Domain.Financeiro;
using System;
using DataTransfer;

namespace Domain.interfaces
{
    public interface IPagamentoDeTituloRepository
    {
        /// <summary>
        /// Takes only a non-nullable start DateTime and returns nothing; no end bound is part of
        /// the signature.
        /// </summary>
        void CarregaPoolPorMovimentacaoFinanceira(DateTime dataInicial);
        void CarregaPoolPorAdiantamentoCompensado(DateTime dataInicial);
        PagamentoDeTituloBO ConsultaPagamento(int idPagamento);
        List<PagamentoDeTituloBO> ListaPagamentosDoTitulo(int idContaAPagar);
        List<PagamentoDeTituloBO> ListaPagamentosDosTitulos(IEnumerable<int> idsContasAPagar);
        List<PagamentoDeTituloBO> ListaPagamentosDaMovimentacao(int idMovimentacaoFinanceira);
        List<PagamentoDeTituloBO> ListaPagamentosDasMovimentacoes(IEnumerable<int> idsMovimentacoesFinanceiras);
        /// <summary>
        /// Keyed by an adiantamento id rather than a title or movement id.
        /// </summary>
        List<PagamentoDeTituloBO> ListaCompensacoesDoAdiantamento(int idAdiantamento);
        void SalvaPagamento(PagamentoDeTituloBO pagamento);
        void SalvaPagamentos(IEnumerable<PagamentoDeTituloBO> pagamentos);
        void ExcluiPagamento(int idPagamento);
        void ExcluiPagamentos(IEnumerable<int> idsPagamentos);

    }
}
