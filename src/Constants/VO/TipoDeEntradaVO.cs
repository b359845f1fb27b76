/*
 * Fourteen fixed entry types with Ids 1 to 14, each carrying two flags. Tipo resolves a stored id
 * to its instance. The history text is produced by the note itself and does not depend on the
 * entry type.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Compras;

namespace Constants.VO
{
    /// <summary>Tipos de entrada de nota fiscal de fornecedor (NotaFiscalDeCompra.IdTipoDeEntrada).</summary>
    public sealed class TipoDeEntradaVO
    {
        /// <summary>
        /// Constructor arguments are the id, then whether items can be linked to purchase orders,
        /// then whether the debit is automatic. Nine types allow orders: 1, 2, 3, 5, 6, 11, 12, 13
        /// and 14. Six have automatic debit: 4, 5, 8, 12, 13 and 14. For example, DevolucaoDeVenda
        /// (8) allows no order but debits automatically. Bonificacao, RemessaOuTransferencia and
        /// OutrasEntradas (7, 9 and 10) have neither flag.
        /// </summary>
        public static readonly TipoDeEntradaVO Compra = new TipoDeEntradaVO(1, true, false);
        public static readonly TipoDeEntradaVO FaturamentoAntecipado = new TipoDeEntradaVO(2, true, false);
        public static readonly TipoDeEntradaVO RecebimentoDeCompraJaFaturada = new TipoDeEntradaVO(3, true, false);
        public static readonly TipoDeEntradaVO DespesasReembolsaveis = new TipoDeEntradaVO(4, false, true);
        public static readonly TipoDeEntradaVO AcobertamentoDeCF = new TipoDeEntradaVO(5, true, true);
        public static readonly TipoDeEntradaVO CompraComCFePosteriorEmissaoDeNF = new TipoDeEntradaVO(6, true, false);
        public static readonly TipoDeEntradaVO Bonificacao = new TipoDeEntradaVO(7, false, false);
        public static readonly TipoDeEntradaVO DevolucaoDeVenda = new TipoDeEntradaVO(8, false, true);
        public static readonly TipoDeEntradaVO RemessaOuTransferencia = new TipoDeEntradaVO(9, false, false);
        public static readonly TipoDeEntradaVO OutrasEntradas = new TipoDeEntradaVO(10, false, false);
        public static readonly TipoDeEntradaVO ServicosRecorrentes = new TipoDeEntradaVO(11, true, false);
        public static readonly TipoDeEntradaVO CompraGestaoDeFrotas = new TipoDeEntradaVO(12, true, true);
        public static readonly TipoDeEntradaVO DespesasReembolsaveisGestaoDeFrotas = new TipoDeEntradaVO(13, true, true);
        public static readonly TipoDeEntradaVO DespesasNaoReembolsaveisGestaoDeFrotas = new TipoDeEntradaVO(14, true, true);

        /// <summary>
        /// This list must come after the fourteen instances, because static initializers run in
        /// textual order. Every new type has to be added here too, or Tipo will not find it.
        /// </summary>
        private static readonly List<TipoDeEntradaVO> todos = new List<TipoDeEntradaVO>
        {
            Compra, FaturamentoAntecipado, RecebimentoDeCompraJaFaturada, DespesasReembolsaveis, AcobertamentoDeCF,
            CompraComCFePosteriorEmissaoDeNF, Bonificacao, DevolucaoDeVenda, RemessaOuTransferencia, OutrasEntradas,
            ServicosRecorrentes, CompraGestaoDeFrotas, DespesasReembolsaveisGestaoDeFrotas, DespesasNaoReembolsaveisGestaoDeFrotas
        };

        public int Id { get; }

        /// <summary>Verdadeiro se a nota deste tipo pode ter itens vinculados a ordens de compra.</summary>
        public bool IsCompativelComOrdemDeCompra { get; }

        /// <summary>Verdadeiro se o débito da nota deste tipo é gerado pelo próprio tipo (e não pela classificação dos itens feita pelo usuário).</summary>
        public bool IsDebitoAutomatico { get; }

        private TipoDeEntradaVO(int id, bool isCompativelComOrdemDeCompra, bool isDebitoAutomatico)
        {
            Id = id;
            IsCompativelComOrdemDeCompra = isCompativelComOrdemDeCompra;
            IsDebitoAutomatico = isDebitoAutomatico;
        }

        public static TipoDeEntradaVO Tipo(int id)
        {
            // Ids outside the list, such as 0 or 15, return null.
            return todos.FirstOrDefault(t => t.Id == id);
        }

        /// <summary>Histórico do lançamento contábil da nota (parâmetro HISTORICO_NOTAS_FISCAIS_DE_ENTRADA).</summary>
        public string RetornaHistoricoContabil(NotaFiscalDeCompraBO nota)
        {
            // The result comes only from the note. The instance's own id and flags play no part,
            // and a null note throws NullReferenceException.
            return nota.HistoricoDoLancamento();
        }
    }
}
