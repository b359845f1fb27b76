/*
 * Contract for IntegracaoDeNotaFiscalDeFornecedor records, queried by nota, conta a pagar,
 * adiantamento or integration id. Some reads return the BO and others return the Domain.entity
 * type, and saves and deletes come in single and bulk forms.
 */
using System.Collections.Generic;
using Domain.Compras;
using Domain.entity;

namespace Domain.interfaces
{
    public interface IIntegracaoDeNotaFiscalDeFornecedorRepository
    {
        List<IntegracaoDeNotaFiscalDeFornecedorBO> ListaIntegracoesDaNota(int idNota);
        
        /// <summary>
        /// Takes the same key as ListaIntegracoesDaContaAPagar below but returns the Domain.entity
        /// type rather than the BO, so pick the one matching the model the caller works with.
        /// </summary>
        List<IntegracaoDeNotaFiscalDeFornecedor> ListaIntegracoesDaContaAPagarEntity(int idContaAPagar);
        List<IntegracaoDeNotaFiscalDeFornecedorBO> ListaIntegracoesDaContaAPagar(int idContaAPagar);
        /// <summary>
        /// Batch variant that takes a List of conta a pagar ids and returns entity objects, not
        /// BOs.
        /// </summary>
        List<IntegracaoDeNotaFiscalDeFornecedor> ListaIntegracoesDasContasAPagar(List<int> idsContasAPagar);
        List<IntegracaoDeNotaFiscalDeFornecedor> ListaIntegracoesDoAdiantamento(int idAdiantamento);
        
        IntegracaoDeNotaFiscalDeFornecedorBO ConsultaIntegracao(int idIntegracao);

        void SalvaIntegracao(IntegracaoDeNotaFiscalDeFornecedorBO integracao);
        void SalvaIntegracoes(IEnumerable<IntegracaoDeNotaFiscalDeFornecedorBO> integracoes);

        void ExcluiIntegracao(int idIntegracao);
        void ExcluiIntegracoes(IEnumerable<int> idsIntegracoes);
    }
}
