/*
 * Declares the storage contract for AdiantamentoAFornecedorBO objects. They can be reached by
 * their own id, by a linked movimentação financeira or abastecimento id, or through a baixa.
 * CarregaPool takes only a start date and returns nothing, while saving works on one item or a
 * collection and deletion on a single id.
 */
namespace Domain.interfaces
{
    using Domain.Financeiro;
    using System;
    using System.Collections.Generic;

    public interface IAdiantamentoAFornecedorRepository
    {
        void CarregaPool(DateTime dataInicial);
        AdiantamentoAFornecedorBO Consulta(int idAdiantamento);
        AdiantamentoAFornecedorBO ConsultaAdiantamentoVinculadoAMovimentacaoFinanceira(int idMovimentacaoFinanceira);
        AdiantamentoAFornecedorBO ConsultaAdiantamentoVinculadoAAbastecimentoDeCombustivel(int idAbastecimento);
        /// <summary>
        /// Takes a list of movimentação ids and returns a list, so one call covers many links.
        /// </summary>
        List<AdiantamentoAFornecedorBO> ListaAdiantamentosVinculadosAMovimentacoesFinanceiras(List<int> idsMovimentacoesFinanceiras);
        /// <summary>
        /// ConsultaBaixa keys on the pair origem and idOrigem, a string tag plus an integer id,
        /// while ConsultaUltimaBaixa keys on idConta alone.
        /// </summary>
        AdiantamentoAFornecedorBO ConsultaBaixa(string origem, int idOrigem);
        AdiantamentoAFornecedorBO ConsultaUltimaBaixa(int idConta);
        void Salva(AdiantamentoAFornecedorBO adiantamento);
        void Salva(IEnumerable<AdiantamentoAFornecedorBO> adiantamentos);
        void Exclui(int idAdiantamento);
    }
}
