/*
 * Contract for LancamentoContabilBO records. Most reads and deletes are keyed by an origem string
 * with one or more origin ids. Others use lancamento ids, a company and date range, or a fatura or
 * financing contract id. AtualizaImovelRural takes only partidas.
 */
using System;
using System.Collections.Generic;
using Domain.ContabilidadeGerencial;
using Domain.entity;

namespace Domain.interfaces
{
    public interface ILancamentoContabilRepository
    {
        List<LancamentoContabilBO> Lista(IEnumerable<int> idsLancamentos);
        List<LancamentoContabilBO> Lista(string origem, IEnumerable<int> idsOrigens);
        List<LancamentoContabilBO> Lista(string origem, int idOrigem);
        /// <summary>
        /// Takes several origem strings and only a lower date bound; no end date is passed.
        /// </summary>
        List<LancamentoContabilBO> Lista(List<string> origens, DateTime dataInicial);
        List<LancamentoContabilBO> Lista(int idEmpresa, DateTime dataInicial, DateTime dataFinal);
        List<LancamentoContabilBO> ListaLancamentosDeVariacaoCambialARealizar(string tipoDeDocumento, string origem,
            int idMoeda);

        /// <summary>
        /// Same result type as the overload above, but selected from ContaAReceber entities instead
        /// of documento type, origem and moeda id.
        /// </summary>
        List<LancamentoContabilBO> ListaLancamentosDeVariacaoCambialARealizar(IEnumerable<ContaAReceber> contasAReceber);
        List<LancamentoContabilBO> ListaLancamentosDeBateladasDeRacao(int idLocalDeArmazenagem, int idItemDeEstoque, DateTime? dataInicial, DateTime? dataFinal);
        /// <summary>
        /// The fatura id is int? on this method and the next few, so callers may pass null.
        /// </summary>
        List<LancamentoContabilBO> ListaLancamentosDeContaAReceberVinculadasANotasFiscaisDeServicos(int? idFatura);
        List<LancamentoContabilBO> ListaLancamentosDeContaAReceberVinculadasARecibosDeServicos(int? idFatura);
        List<LancamentoContabilBO> ListaLancamentosDeNotaDeDebito(int? idFatura);
        List<LancamentoContabilBO> ListaProvisoesDoFinanciamento(int idContratoDeFinanciamento);
        List<LancamentoContabilBO> ListaLiberacoesDoFinanciamento(int idContratoDeFinanciamento);
        List<LancamentoContabilBO> ListaLancamentosDeContaAReceberOriginadosEmFaturaEContabilizadosPelasNFsDeVenda(int? idFatura);
        
        /// <summary>
        /// Returns only int ids, for callers that need the keys without whole lancamentos.
        /// </summary>
        List<int> ListaIds(string origem, IEnumerable<int> idsOrigens);
        
        LancamentoContabilBO Consulta(int id);
        LancamentoContabilBO Consulta(string origem, int idOrigem);

        void Salva(LancamentoContabilBO lancamento);
        void Salva(IEnumerable<LancamentoContabilBO> lancamentos);
        void AtualizaImovelRural(IEnumerable<LancamentoContabilBO.Partida> partidas);
        
        /// <summary>
        /// There are five Exclui overloads: by origem with one origin id or many, by BO collection,
        /// by id collection, or by a single id.
        /// </summary>
        void Exclui(string origem, int idOrigem);
        void Exclui(string origem, IEnumerable<int> idsOrigens);
        void Exclui(IEnumerable<LancamentoContabilBO> lancamentos);
        void Exclui(IEnumerable<int> idsLancamentos);
        void Exclui(int idLancamento);
    }
}
