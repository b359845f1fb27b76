/*
 * Caches one PropertyChangedEventArgs per name so a change notification can pass a ready-made
 * object instead of allocating a new one on every raise. The 46 instances are built by static
 * field initializers when the class is initialized and are then shared by all callers for the life
 * of the application domain. Sharing works because PropertyChangedEventArgs exposes PropertyName
 * only through a getter, so no receiver can rewrite the name another caller sends.
 */
using System.ComponentModel;

namespace Domain.Financeiro
{
    /// <summary>Argumentos de PropertyChanged, um por propriedade, para <c>RaisePropertyChanged(PropertyChangedEventArgs)</c>.</summary>
    public static class RaisePropertyChangedArgsSingletons
    {
        /// <summary>
        /// Worked case: raising AnoAgricola 1,000 times passes this same object 1,000 times, where
        /// constructing args inline would allocate 1,000 objects carrying identical text.
        /// </summary>
        public static readonly PropertyChangedEventArgs AnoAgricola = new PropertyChangedEventArgs("AnoAgricola");
        public static readonly PropertyChangedEventArgs Carencia = new PropertyChangedEventArgs("Carencia");
        public static readonly PropertyChangedEventArgs DataDaContratacao = new PropertyChangedEventArgs("DataDaContratacao");
        public static readonly PropertyChangedEventArgs DataDeVencimento = new PropertyChangedEventArgs("DataDeVencimento");
        /// <summary>
        /// DataDoPrimeiroVencimento and DataDoPrimeiroVencimentoJuros (next field) are separate
        /// instances with separate names; passing the wrong one reports a change to the other
        /// property.
        /// </summary>
        public static readonly PropertyChangedEventArgs DataDoPrimeiroVencimento = new PropertyChangedEventArgs("DataDoPrimeiroVencimento");
        public static readonly PropertyChangedEventArgs DataDoPrimeiroVencimentoJuros = new PropertyChangedEventArgs("DataDoPrimeiroVencimentoJuros");
        public static readonly PropertyChangedEventArgs DiasTranscorridos = new PropertyChangedEventArgs("DiasTranscorridos");
        public static readonly PropertyChangedEventArgs FormaDeCobranca = new PropertyChangedEventArgs("FormaDeCobranca");
        /// <summary>
        /// Fornecedor and IdFornecedor (below) each have their own instance; a notification for one
        /// carries no news of the other.
        /// </summary>
        public static readonly PropertyChangedEventArgs Fornecedor = new PropertyChangedEventArgs("Fornecedor");
        public static readonly PropertyChangedEventArgs FrequenciaAmortizacoes = new PropertyChangedEventArgs("FrequenciaAmortizacoes");
        public static readonly PropertyChangedEventArgs FrequenciaPgtoJuros = new PropertyChangedEventArgs("FrequenciaPgtoJuros");
        public static readonly PropertyChangedEventArgs Garantia = new PropertyChangedEventArgs("Garantia");
        public static readonly PropertyChangedEventArgs IdCategoria = new PropertyChangedEventArgs("IdCategoria");
        public static readonly PropertyChangedEventArgs IdContaCredito = new PropertyChangedEventArgs("IdContaCredito");
        public static readonly PropertyChangedEventArgs IdContaDebitoCapital = new PropertyChangedEventArgs("IdContaDebitoCapital");
        public static readonly PropertyChangedEventArgs IdContaDebitoProvisaoJuros = new PropertyChangedEventArgs("IdContaDebitoProvisaoJuros");
        public static readonly PropertyChangedEventArgs IdContrato = new PropertyChangedEventArgs("IdContrato");
        /// <summary>
        /// Because these are static readonly fields rather than constants, they cannot serve as
        /// switch case labels; compare a received PropertyName with the field's PropertyName, since
        /// reference equality holds only when the raiser passed this very instance.
        /// </summary>
        public static readonly PropertyChangedEventArgs IdEmpresa = new PropertyChangedEventArgs("IdEmpresa");
        public static readonly PropertyChangedEventArgs IdFornecedor = new PropertyChangedEventArgs("IdFornecedor");
        public static readonly PropertyChangedEventArgs IdImovelRural = new PropertyChangedEventArgs("IdImovelRural");
        public static readonly PropertyChangedEventArgs IdMoeda = new PropertyChangedEventArgs("IdMoeda");
        public static readonly PropertyChangedEventArgs IdTaxaReferencial = new PropertyChangedEventArgs("IdTaxaReferencial");
        public static readonly PropertyChangedEventArgs IdUnidadeDeNegocio = new PropertyChangedEventArgs("IdUnidadeDeNegocio");
        /// <summary>
        /// Moeda and IdMoeda are distinct names; the args carry only the name, never the property's
        /// value, so receivers read the current value from the sender.
        /// </summary>
        public static readonly PropertyChangedEventArgs Moeda = new PropertyChangedEventArgs("Moeda");
        public static readonly PropertyChangedEventArgs NumeroDeParcelas = new PropertyChangedEventArgs("NumeroDeParcelas");
        public static readonly PropertyChangedEventArgs NumeroDoContrato = new PropertyChangedEventArgs("NumeroDoContrato");
        public static readonly PropertyChangedEventArgs Objeto = new PropertyChangedEventArgs("Objeto");
        public static readonly PropertyChangedEventArgs PagaJurosNaCarencia = new PropertyChangedEventArgs("PagaJurosNaCarencia");
        public static readonly PropertyChangedEventArgs PercentagemDeJuros = new PropertyChangedEventArgs("PercentagemDeJuros");
        public static readonly PropertyChangedEventArgs Sequencia = new PropertyChangedEventArgs("Sequencia");
        public static readonly PropertyChangedEventArgs SistemaDeAmortizacao = new PropertyChangedEventArgs("SistemaDeAmortizacao");
        public static readonly PropertyChangedEventArgs TaxaAnualDeJuros = new PropertyChangedEventArgs("TaxaAnualDeJuros");
        /// <summary>
        /// TaxaAnualDeJuros (above), TaxaDeCambioInicial, TaxaEfetivaDeJuros and
        /// TaxaReferencialDeJuros (below) are four distinct names, matched by exact text.
        /// </summary>
        public static readonly PropertyChangedEventArgs TaxaDeCambioInicial = new PropertyChangedEventArgs("TaxaDeCambioInicial");
        public static readonly PropertyChangedEventArgs TaxaEfetivaDeJuros = new PropertyChangedEventArgs("TaxaEfetivaDeJuros");
        public static readonly PropertyChangedEventArgs TaxaReferencialDeJuros = new PropertyChangedEventArgs("TaxaReferencialDeJuros");
        public static readonly PropertyChangedEventArgs TipoDeRecurso = new PropertyChangedEventArgs("TipoDeRecurso");
        public static readonly PropertyChangedEventArgs ValorDaAmortizacao = new PropertyChangedEventArgs("ValorDaAmortizacao");
        public static readonly PropertyChangedEventArgs ValorDaPrestacao = new PropertyChangedEventArgs("ValorDaPrestacao");
        public static readonly PropertyChangedEventArgs ValorDoSaldoDevedor = new PropertyChangedEventArgs("ValorDoSaldoDevedor");
        public static readonly PropertyChangedEventArgs ValorDosJuros = new PropertyChangedEventArgs("ValorDosJuros");
        /// <summary>
        /// ValorDosJurosAPagar and ValorDosJurosAPagarEmMoedaCorrente share a prefix, so
        /// comparisons must be on the whole string, not a StartsWith test.
        /// </summary>
        public static readonly PropertyChangedEventArgs ValorDosJurosAPagar = new PropertyChangedEventArgs("ValorDosJurosAPagar");
        public static readonly PropertyChangedEventArgs ValorDosJurosAPagarEmMoedaCorrente = new PropertyChangedEventArgs("ValorDosJurosAPagarEmMoedaCorrente");
        public static readonly PropertyChangedEventArgs ValorPago = new PropertyChangedEventArgs("ValorPago");
        public static readonly PropertyChangedEventArgs ValorTomado = new PropertyChangedEventArgs("ValorTomado");
        public static readonly PropertyChangedEventArgs ValorTomadoEmMoedaCorrente = new PropertyChangedEventArgs("ValorTomadoEmMoedaCorrente");
        /// <summary>
        /// ValorTotalDoInvestimento is the last of the 46 instances; a new entry needs its own
        /// field whose constructor argument matches the property name exactly.
        /// </summary>
        public static readonly PropertyChangedEventArgs ValorTotalDoInvestimento = new PropertyChangedEventArgs("ValorTotalDoInvestimento");
    }
}
