/*
 * Declares the storage contract for OrdemDeServicoFrotasBO and its nested Orcamento type, mixing
 * BO lookups with members that take DTOs. The two Registra methods share one parameter shape: an
 * Origem type nested in ParametrosDeIntegracaoFrotasDTO, a client CNPJ string, a sequence of
 * RetornoClienteFrotasDTO and an int field number.
 */
using Domain.Compras;
using DataTransfer.DTO;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IOrdemDeServicoFrotasRepository
    {
        /// <summary>
        /// Takes a sequence of order ids and returns nothing.
        /// </summary>
        void CriaPool(IEnumerable<int> idsOrdens);
        /// <summary>
        /// Takes no parameters, whereas ListaOrdensIdentificadas is narrowed by a sequence of ids.
        /// </summary>
        List<OrdemDeServicoFrotasBO> ListaOrdensAImportar();
        List<OrdemDeServicoFrotasBO> ListaOrdensIdentificadas(IEnumerable<int> idsOrdens);
        OrdemDeServicoFrotasBO ConsultaOrdem(int idOrdem);
        OrdemDeServicoFrotasBO ConsultaOrdem(string uidOrdem);
        OrdemDeServicoFrotasBO ConsultaOrdemDoOrcamento(int idOrcamento);
        void SalvaOrdem(OrdemDeServicoFrotasBO ordem);
        void IncluiOrdens(IEnumerable<OrdemDeServicoFrotasBO> ordens);
        void RegistraNotasFiscaisDeServicos(ParametrosDeIntegracaoFrotasDTO.Origem origem, string cnpjDoCliente, IEnumerable<RetornoClienteFrotasDTO> notas, int numeroDoCampo);
        void RegistraRecebimentosDeNotasFiscais(ParametrosDeIntegracaoFrotasDTO.Origem origem, string cnpjDoCliente, IEnumerable<RetornoClienteFrotasDTO> recebimentos, int numeroDoCampo);
        /// <summary>
        /// Takes an OrigemDeIntegracaoBO here, not the ParametrosDeIntegracaoFrotasDTO.Origem type
        /// used by the Registra methods.
        /// </summary>
        void AtualizaSituacaoDeOrdemDeServico(OrigemDeIntegracaoBO origem, int numeroDaOS, string situacao);

        void AtualizaOrcamentos(IEnumerable<OrdemDeServicoFrotasBO.Orcamento> orcamentos);
    }
}
