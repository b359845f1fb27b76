/*
 * Declares the contract for contas a pagar, which mixes two models. ContaAPagarBO serves most
 * reads and saves, while the ContaAPagar entity serves the multi-origem lookup, new-item saving
 * and some deletes. CarregaPool has overloads for an id set, for a business unit with a payment
 * period, and for grouped provisões contábeis, and returns nothing. Deletion works by entity, by
 * origem and ids, by ids, or on the provisions tied to a NotaFiscalDeCompraDTO.
 */
namespace Domain.interfaces
{
    using DataTransfer.DTO;
    using Domain.entity;
    using Domain.Financeiro;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public interface IContaAPagarRepository
    {
        void CarregaPool(IEnumerable<int> idsContasAPagar);
        void CarregaPool(int idUnidadeDeNegocio, BasicPeriodoDTO periodoDePagamento);
        /// <summary>
        /// Receives provisions already grouped in an ILookup by an integer key, so the caller
        /// builds the groups, while ListaProvisoesContabeis returns the same DTO type as a flat
        /// List.
        /// </summary>
        void CarregaPoolDeProvisoesContabeis(ILookup<int, ProvisaoContabilDeContaAPagarDTO> poolDeProvisoesContabeis);
        List<ContaAPagar> ListaContasAPagarPorOrigem(List<string> origens, int idOrigem);
        ContaAPagarBO Consulta(int idContaAPagar);
        ContaAPagarBO Consulta(string origem, int idOrigem);
        List<ContaAPagarBO> Lista(IEnumerable<int> idsContasAPagar);
        List<ContaAPagarBO> ListaContasAPagar(int idFornecedor, string numeroDocumento, string numeroParcela);
        List<ContaAPagarBO> ListaContasAPagarDeFolhaDePagamento(int idFolha);
        List<ContaAPagarBO> ListaContasAPagarDaFolhaDePagamento(int idEmpresa, IEnumerable<int> idsFornecedores, DateTime dataVencimentoInicial, int? idUnidadeMae);
        List<ContaAPagarBO> ListaContasAPagarDeContratoDeFinanciamento(int idContrato);
        List<ContaAPagarBO> ListaContasAPagarDeContratosDeFinanciamento(IEnumerable<int> idsContratos);
        List<ContaAPagarBO> ListaContasAPagarComCambioEmAberto(int idMoeda);
        List<ContaAPagarBO> ListaContasAPagarPorOrigem(int idUnidadeDeNegocio, string origem, int menorIdOrigem, int maiorIdOrigem);
        /// <summary>
        /// The submitChanges flag here and on ExcluiContaAPagar(ContaAPagar, bool) lets a caller
        /// choose per call; the BO-based methods carry no such flag.
        /// </summary>
        void SalvaNovaContaAPagar(ContaAPagar contaAPagar, bool submitChanges);
        void Salva(ContaAPagarBO contaAPagar);
        void Salva(IEnumerable<ContaAPagarBO> contasAPagar);
        void Salva(HistoricoLCDPRDTO historicoLCDPR);
        void ExcluiProvisoesDeImpostosRetidos(NotaFiscalDeCompraDTO nota);
        void ExcluiContasAPagar(IEnumerable<ContaAPagar> contasAPagar);
        void ExcluiContasAPagar(string origem, List<int> idsOrigens);
        void ExcluiContasAPagar(IEnumerable<int> idsContasAPagar);
        void ExcluiContaAPagar(ContaAPagar contaAPagar, bool submitChanges);
        void ExcluiContaAPagar(int idContaAPagar);
        void ExcluiIntegracoesDeContasAPagarComNotasFiscaisDeFornecedores(IEnumerable<int> idsContasAPagar);
        /// <summary>
        /// Linking and DesvinculaContratoDeFinanciamento both act on a whole set of conta ids at
        /// once, and unlinking needs no contract id.
        /// </summary>
        void VinculaContratoDeFinanciamento(IEnumerable<int> idsContasAPagar, int idContratoDeFinanciamento);
        void DesvinculaContratoDeFinanciamento(IEnumerable<int> idsContasAPagar);
        List<ProvisaoContabilDeContaAPagarDTO> ListaProvisoesContabeis(IEnumerable<int> idsContasAPagar);
        List<ProvisaoContabilDeContaAPagarDTO> ListaProvisoesContabeis(int idContaAPagar);
    }
}
