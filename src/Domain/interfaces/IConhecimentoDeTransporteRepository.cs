/*
 * Declares the contract for ConhecimentoDeTransporteBO, addressable by its own id, by an origem
 * string with one or many idOrigem values, or by an autorização de pagamento. Reads and saves come
 * in single and batch forms, while deletion takes one id only.
 */
namespace Domain.interfaces
{
    using Domain.Compras;
    using System.Collections.Generic;

    public interface IConhecimentoDeTransporteRepository
    {
        ConhecimentoDeTransporteBO ConsultaConhecimento(int idConhecimento);
        ConhecimentoDeTransporteBO ConsultaConhecimento(string origem, int idOrigem);
        List<ConhecimentoDeTransporteBO> ListaConhecimentos(IEnumerable<int> idsConhecimentos);
        List<ConhecimentoDeTransporteBO> ListaConhecimentos(string origem, IEnumerable<int> idsOrigens);
        List<ConhecimentoDeTransporteBO> ListaConhecimentosVinculadosAAutorizacaoDePagamento(int idAutorizacao);
        void SalvaConhecimento(ConhecimentoDeTransporteBO conhecimento);
        void SalvaConhecimentos(IEnumerable<ConhecimentoDeTransporteBO> conhecimentos);
        void ExcluiConhecimento(int idConhecimento);
    }
}
