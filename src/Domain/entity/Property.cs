/*
 * Collects string constants whose values spell their own identifiers, one per property name, so
 * callers can pass a checked constant instead of a typed literal. A misspelled constant does not
 * compile, while a misspelled literal would still compile and simply name no member.
 */
namespace Domain.entity
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Property
    {
        /// <summary>
        /// The entries are sorted alphabetically and each value repeats its constant's name
        /// character for character; new entries should keep both rules so the names line up and the
        /// list stays easy to search.
        /// </summary>
        public const string AbreviaturaDaUnidadeDeMedida = "AbreviaturaDaUnidadeDeMedida";
        public const string Aliquota = "Aliquota";
        public const string AliquotaFormacaoDePreco = "AliquotaFormacaoDePreco";
        public const string Ativo = "Ativo";
        public const string CaptionAtivo = "CaptionAtivo";
        public const string CaptionContaContabilCredito = "CaptionContaContabilCredito";
        public const string CaptionContaContabilDebito = "CaptionContaContabilDebito";
        public const string CaptionContaContabilRetencao = "CaptionContaContabilRetencao";
        public const string CodigoReduzidoContaContabilDebito = "CodigoReduzidoContaContabilDebito";
        public const string DataRecebimento = "DataRecebimento";
        public const string DataVencimento = "DataVencimento";
        public const string Descricao = "Descricao";
        public const string DescricaoDaContaCorrente = "DescricaoDaContaCorrente";
        /// <summary>
        /// Id is also the prefix of ten other values, from IdAnoAgricola to IdUnidadeDeMedida, so a
        /// substring search for this value finds all of them; search for whole words instead.
        /// </summary>
        public const string Id = "Id";
        public const string IdAnoAgricola = "IdAnoAgricola";
        public const string IdCliente = "IdCliente";
        public const string IdContaAReceber = "IdContaAReceber";
        public const string IdContaContabilCredito = "IdContaContabilCredito";
        public const string IdContaContabilDebito = "IdContaContabilDebito";
        public const string IdContaContabilRetencao = "IdContaContabilRetencao";
        public const string IdContaCorrente = "IdContaCorrente";
        public const string IdEmpresa = "IdEmpresa";
        public const string IdMovimentacaoFinanceira = "IdMovimentacaoFinanceira";
        public const string IdUnidadeDeMedida = "IdUnidadeDeMedida";
        public const string IsRecebidoPorAdiantamento = "IsRecebidoPorAdiantamento";
        public const string Nome = "Nome";
        public const string NomeContaContabilDebito = "NomeContaContabilDebito";
        public const string NomeDoCliente = "NomeDoCliente";
        public const string NomeEUnidade = "NomeEUnidade";
        public const string NumeroDoCheque = "NumeroDoCheque";
        public const string NumeroDocumento = "NumeroDocumento";
        public const string NumeroParcela = "NumeroParcela";
        public const string Protegido = "Protegido";
        public const string Retencao = "Retencao";
        public const string SituacaoDaMovimentacaoFinanceira = "SituacaoDaMovimentacaoFinanceira";
        /// <summary>
        /// Each value keeps the exact casing of its constant, as the capital S in TimeStamp shows;
        /// an ordinal comparison against a member name fails on any casing change.
        /// </summary>
        public const string TimeStamp = "TimeStamp";
        public const string ValorDaMulta = "ValorDaMulta";
        public const string ValorDaVariacaoCambial = "ValorDaVariacaoCambial";
        public const string ValorDeOutrosAcrescimos = "ValorDeOutrosAcrescimos";
        public const string ValorDosDescontos = "ValorDosDescontos";
        public const string ValorDosJuros = "ValorDosJuros";
        public const string ValorMinimoRetencao = "ValorMinimoRetencao";
        public const string ValorParaRecebimento = "ValorParaRecebimento";
        public const string ValorPrincipal = "ValorPrincipal";
        public const string ValorRecebido = "ValorRecebido";
        /// <summary>
        /// Because these are const, the compiler copies each value into the calling code, so
        /// changing a value requires rebuilding every assembly that uses it.
        /// </summary>
        public const string ValorUnitario = "ValorUnitario";
    }
}
