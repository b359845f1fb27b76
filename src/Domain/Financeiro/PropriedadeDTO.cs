/*
 * Holds sixteen compile-time string constants, each spelling exactly its own identifier, so code
 * that needs one of these names has one fixed text instead of a literal typed at each use. Being
 * const, the values are copied into every compiled caller, so a changed value reaches other
 * assemblies only when they are rebuilt.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class PropriedadeDTO
    {
        public const string CodigoDoBancoRecebedor = "CodigoDoBancoRecebedor";
        public const string ContaAPagar = "ContaAPagar";
        public const string ContaCorrente = "ContaCorrente";
        public const string DataDeReferencia = "DataDeReferencia";
        public const string DepositosEmContaCorrenteDeOutrosBancos = "DepositosEmContaCorrenteDeOutrosBancos";
        public const string DepositosEmContaCorrenteDoProprioBanco = "DepositosEmContaCorrenteDoProprioBanco";
        public const string IdAutorizacao = "IdAutorizacao";
        public const string IdContaAPagar = "IdContaAPagar";
        public const string IdContaCorrente = "IdContaCorrente";
        /// <summary>
        /// IsDepositoEmContaCorrente, IsTituloEmCobranca and IsTransferenciaPix are three separate
        /// strings; a comparison against one never matches the others.
        /// </summary>
        public const string IsDepositoEmContaCorrente = "IsDepositoEmContaCorrente";
        public const string IsTituloEmCobranca = "IsTituloEmCobranca";
        public const string IsTransferenciaPix = "IsTransferenciaPix";
        public const string PagamentoAutorizado = "PagamentoAutorizado";
        public const string TitulosEmCobrancaEmOutrosBancos = "TitulosEmCobrancaEmOutrosBancos";
        public const string TitulosEmCobrancaNoProprioBanco = "TitulosEmCobrancaNoProprioBanco";
        public const string ValorAutorizado = "ValorAutorizado";
    }
}
