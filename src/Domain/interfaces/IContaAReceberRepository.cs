/*
 * Declares the contract for ContaAReceberBO. Items can be reached by id, by origem with one
 * idOrigem or an idOrigem range inside a business unit, by NFS-e or fatura ids, by cliente with
 * documento and parcela, by open câmbio in a moeda, or from a cobrança return file. CarregaPool
 * takes an id set and returns nothing, while saves and deletes take one item or a collection.
 */
namespace Domain.interfaces
{
    using DataTransfer.DTO;
    using Domain.Financeiro;
    using System.Collections.Generic;

    public interface IContaAReceberRepository
    {
        void CarregaPool(IEnumerable<int> idsContasAReceber);
        List<ContaAReceberBO> Lista(string origem, int idOrigem);
        List<ContaAReceberBO> Lista(IEnumerable<int> idsContasAReceber);
        List<ContaAReceberBO> ListaContasAReceberComCambioEmAberto(int idMoeda);
        List<ContaAReceberBO> ListaContasAReceberPorOrigem(int idUnidadeDeNegocio, string origem, int menorIdOrigem, int maiorIdOrigem);
        List<ContaAReceberBO> ListaContasAReceberDeNotasFiscaisDeServicos(IEnumerable<int> idsNotasFiscais);
        List<ContaAReceberBO> ListaContasAReceberDeFaturas(IEnumerable<int> idsFaturas);
        List<ContaAReceberBO> ListaContasAReceber(ArquivoDeRetornoDeCobrancaDTO arquivo);
        List<ContaAReceberBO> ListaContasAReceber(int idCliente, string numeroDocumento, string numeroParcela);
        /// <summary>
        /// Returns PartidaContabilDeContaAReceberDTO objects for the given ids, not BO objects.
        /// </summary>
        List<PartidaContabilDeContaAReceberDTO> ListaPartidasContabeis(IEnumerable<int> idsContasAReceber);
        ContaAReceberBO Consulta(int idContaAReceber);
        ContaAReceberBO Consulta(string origem, int idOrigem);
        void Salva(ContaAReceberBO contaAReceber);
        void Salva(IEnumerable<ContaAReceberBO> contasAReceber);
        void Exclui(int idContaAReceber);
        void Exclui(IEnumerable<ContaAReceberBO> contasAReceber);
        void Exclui(IEnumerable<int> idsContasAReceber);
    }
}
