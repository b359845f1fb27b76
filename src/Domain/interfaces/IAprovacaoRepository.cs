/*
 * Declares the contract for AprovacaoBO: list pending approvals for an operation code with one or
 * many origin ids, and fetch one by id. Inclusion comes in single and batch forms, separate from
 * SalvaAprovacao, which takes one object.
 */
namespace Domain.interfaces
{
    using Domain.Administracao;
    using System.Collections.Generic;

    public interface IAprovacaoRepository
    {
        List<AprovacaoBO> ListaAprovacoesPendentes(int codigoDaOperacao, int idOrigem);
        List<AprovacaoBO> ListaAprovacoesPendentes(int codigoDaOperacao, IEnumerable<int> idsOrigens);
        AprovacaoBO ConsultaAprovacao(int idAprovacao);
        void IncluiAprovacao(AprovacaoBO aprovacao);
        void IncluiAprovacoes(IEnumerable<AprovacaoBO> aprovacoes);
        void SalvaAprovacao(AprovacaoBO aprovacao);
    }
}
