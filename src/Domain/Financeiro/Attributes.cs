/*
 * Holds string constants used as property names for change notification, each value equal to its
 * identifier. Data, DataVencimento, Descricao, IdTipoDeTransferencia, NumeroDoDocumento, Valor and
 * TimeStamp share their spelling with properties of TransferenciaEntreContasDTO.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Attributes
    {
        public const string AnoAgricola = "AnoAgricola";
        /// <summary>
        /// Origin and destination come in parallel sets (ContaDe…, IdContaDe…,
        /// LancamentoContabilDe… and MovimentacaoFinanceiraDe…), each with an Origem name and a
        /// Destino name.
        /// </summary>
        public const string ContaDeDestino = "ContaDeDestino";
        public const string ContaDeOrigem = "ContaDeOrigem";
        public const string ContratoDeMutuo = "ContratoDeMutuo";
        public const string Data = "Data";
        public const string DataVencimento = "DataVencimento";
        public const string Descricao = "Descricao";
        public const string Id = "Id";
        public const string IdContaDeDestino = "IdContaDeDestino";
        public const string IdContaDeOrigem = "IdContaDeOrigem";
        public const string IdTipoDeTransferencia = "IdTipoDeTransferencia";
        public const string IsPagamentoDeCartao = "IsPagamentoDeCartao";
        public const string LancamentoContabilDeDestino = "LancamentoContabilDeDestino";
        public const string LancamentoContabilDeOrigem = "LancamentoContabilDeOrigem";
        public const string MovimentacaoFinanceiraDeDestino = "MovimentacaoFinanceiraDeDestino";
        public const string MovimentacaoFinanceiraDeOrigem = "MovimentacaoFinanceiraDeOrigem";
        public const string NumeroDoDocumento = "NumeroDoDocumento";
        public const string TimeStamp = "TimeStamp";
        /// <summary>
        /// TipoDeTransferencia and IdTipoDeTransferencia are separate names, one for the object and
        /// one for its id.
        /// </summary>
        public const string TipoDeTransferencia = "TipoDeTransferencia";
        public const string Valor = "Valor";
    }
}
