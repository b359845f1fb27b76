/*
 * Contract for LancamentoIRPFBO records. It offers lookups by id, by company and date range or by
 * an id set, a partida listing, single and bulk saves, and deletes keyed by lancamento, origem,
 * date or financing contract.
 */
using Domain.IRPF;

namespace Domain.interfaces
{
    using System;
    using System.Collections.Generic;

    public interface ILancamentoIRPFRepository
    {
        LancamentoIRPFBO ConsultaLancamentoBO(int idLancamento);
        List<LancamentoIRPFBO> Lista(int idEmpresa, DateTime dataInicial, DateTime dataFinal);
        List<LancamentoIRPFBO> Lista(IEnumerable<int> idsLancamentos);

        /// <summary>
        /// Returns the nested Partida objects directly, without their parent lancamentos.
        /// </summary>
        List<LancamentoIRPFBO.Partida> ListaPartidasDosLancamentos(IEnumerable<int> idsLancamentos);
        
        void Salva(LancamentoIRPFBO lancamento);
        void Salva(IEnumerable<LancamentoIRPFBO> lancamentos);
        /// <summary>
        /// Like the contabil repository's method of the same name, this takes partidas rather than
        /// whole lancamentos.
        /// </summary>
        void AtualizaImovelRural(IEnumerable<LancamentoIRPFBO.Partida> partidas);

        void Exclui(int idLancamento);
        void ExcluiLancamentoDaOrigem(int idOrigem);
        void ExcluiLancamentosDasOrigens(List<int> idsOrigens);
        void ExcluiLancamentosAPartirDe(DateTime dataInicial);
        void ExcluiLancamentosDoFinanciamento(int idContratoDeFinanciamento);
    }
}
