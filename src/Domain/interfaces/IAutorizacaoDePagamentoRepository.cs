/*
 * Declares the contract for AutorizacaoDePagamentoBO. They can be listed by ids or by
 * idContaCorrente with a reference date, and fetched by id or by a contained idContaAPagar. Saving
 * takes one or many, and deletion takes many ids.
 */
namespace Domain.interfaces
{
    using Domain.Financeiro;
    using System;
    using System.Collections.Generic;

    public interface IAutorizacaoDePagamentoRepository
    {
        List<AutorizacaoDePagamentoBO> Lista(IEnumerable<int> idsAutorizacoes);
        List<AutorizacaoDePagamentoBO> Lista(int idContaCorrente, DateTime dataDeReferencia);
        AutorizacaoDePagamentoBO Consulta(int idAutorizacao);
        AutorizacaoDePagamentoBO ConsultaAutorizacaoQueContemContaAPagar(int idContaAPagar);
        void Salva(AutorizacaoDePagamentoBO autorizacao);
        void Salva(IEnumerable<AutorizacaoDePagamentoBO> autorizacoes);
        void Exclui(IEnumerable<int> idsAutorizacoes);
    }
}
