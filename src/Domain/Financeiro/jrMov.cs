/*
 * Thirty-two string constants, each spelling its own identifier, giving fixed texts for
 * comparisons and case labels. Being const, the values are compiled into each caller, so editing
 * one here has no effect on an already-built assembly that uses it.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class jrMov
    {
        public const string CoeficienteDeRetencao = "CoeficienteDeRetencao";
        public const string ContaAReceber = "ContaAReceber";
        public const string DataPagamento = "DataPagamento";
        public const string DataRecebimento = "DataRecebimento";
        public const string DataVencimento = "DataVencimento";
        public const string FormaPagamento = "FormaPagamento";
        public const string Fornecedor = "Fornecedor";
        public const string IdAdiantamento = "IdAdiantamento";
        public const string IdContaAPagar = "IdContaAPagar";
        public const string IdContaAReceber = "IdContaAReceber";
        public const string IdContaCorrente = "IdContaCorrente";
        public const string IdContratoDeFinanciamento = "IdContratoDeFinanciamento";
        public const string IdFornecedor = "IdFornecedor";
        public const string IdMovimentacaoFinanceira = "IdMovimentacaoFinanceira";
        public const string IdNotificacao = "IdNotificacao";
        /// <summary>
        /// NumeroCheque and NumeroDoCheque (below) are two different strings; a comparison against
        /// one never matches the other, so the two cannot be substituted.
        /// </summary>
        public const string NumeroCheque = "NumeroCheque";
        public const string NumeroComprovante = "NumeroComprovante";
        public const string NumeroDoCheque = "NumeroDoCheque";
        public const string NumeroDocumento = "NumeroDocumento";
        public const string NumeroParcela = "NumeroParcela";
        public const string TaxaDeCambio = "TaxaDeCambio";
        /// <summary>
        /// ValorBaixaProvisaoJuros, ValorDosJuros and ValorDosJurosEmMoedaEstrangeira are three
        /// separate names; none equals another.
        /// </summary>
        public const string ValorBaixaProvisaoJuros = "ValorBaixaProvisaoJuros";
        public const string ValorDaMulta = "ValorDaMulta";
        public const string ValorDaVariacaoCambial = "ValorDaVariacaoCambial";
        public const string ValorDeOutrosAcrescimos = "ValorDeOutrosAcrescimos";
        public const string ValorDosDescontos = "ValorDosDescontos";
        public const string ValorDosJuros = "ValorDosJuros";
        public const string ValorDosJurosEmMoedaEstrangeira = "ValorDosJurosEmMoedaEstrangeira";
        public const string ValorPago = "ValorPago";
        /// <summary>
        /// ValorPrincipal and ValorPrincipalEmMoedaEstrangeira share a prefix, so only a
        /// whole-string test distinguishes them; ValorPago and ValorRecebido above are likewise
        /// separate.
        /// </summary>
        public const string ValorPrincipal = "ValorPrincipal";
        public const string ValorPrincipalEmMoedaEstrangeira = "ValorPrincipalEmMoedaEstrangeira";
        public const string ValorRecebido = "ValorRecebido";
    }
}
