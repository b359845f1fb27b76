/*
 * Forty-eight string constants, each equal to its own identifier, listed in ordinal order, where
 * uppercase sorts before lowercase, which is why CNPJDoSacado and CPFDoSacado come before
 * CepDoSacado. As consts they can be used as switch case labels and are inlined into callers at
 * compile time.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class V_PropertyName
    {
        public const string Aceite = "Aceite";
        public const string AsBoletoBancarioDTO = "AsBoletoBancarioDTO";
        public const string BairroDoSacado = "BairroDoSacado";
        public const string BeneficiarioFinal = "BeneficiarioFinal";
        /// <summary>
        /// CNPJDoSacado and CPFDoSacado keep uppercase acronyms while CepDoSacado does not;
        /// matching is case-sensitive, so the spelling must be copied exactly.
        /// </summary>
        public const string CNPJDoSacado = "CNPJDoSacado";
        public const string CPFDoSacado = "CPFDoSacado";
        public const string CepDoSacado = "CepDoSacado";
        public const string CidadeDoSacado = "CidadeDoSacado";
        public const string CodigoDaAgencia = "CodigoDaAgencia";
        public const string CodigoDaCarteiraDeCobranca = "CodigoDaCarteiraDeCobranca";
        public const string CodigoDoBanco = "CodigoDoBanco";
        public const string CodigoDoCedente = "CodigoDoCedente";
        public const string ComplementoDoEnderecoDoSacado = "ComplementoDoEnderecoDoSacado";
        /// <summary>
        /// ContaCorrente and IdContaCorrente (below) also exist with identical values in other
        /// classes of this namespace; equal const strings are interned, so they compare equal by
        /// value and by reference.
        /// </summary>
        public const string ContaCorrente = "ContaCorrente";
        public const string DataDeVencimento = "DataDeVencimento";
        public const string DataDoDocumento = "DataDoDocumento";
        public const string Demonstrativo = "Demonstrativo";
        public const string DiasProtesto = "DiasProtesto";
        public const string EmailDoSacado = "EmailDoSacado";
        public const string EnderecoDoSacado = "EnderecoDoSacado";
        public const string EstadoDoSacado = "EstadoDoSacado";
        public const string IdBeneficiarioFinal = "IdBeneficiarioFinal";
        public const string IdContaAReceber = "IdContaAReceber";
        public const string IdContaCorrente = "IdContaCorrente";
        public const string IdEmpresa = "IdEmpresa";
        public const string IdFatura = "IdFatura";
        public const string InstrucoesCaixa = "InstrucoesCaixa";
        public const string IsProtestar = "IsProtestar";
        public const string LogradouroDoSacado = "LogradouroDoSacado";
        public const string NomeDoMunicipioDoSacado = "NomeDoMunicipioDoSacado";
        public const string NomeDoSacado = "NomeDoSacado";
        public const string NomeLogotipo = "NomeLogotipo";
        /// <summary>
        /// NossoNumero and NossoNumeroCompleto share a prefix; only a whole-string comparison tells
        /// them apart.
        /// </summary>
        public const string NossoNumero = "NossoNumero";
        public const string NossoNumeroCompleto = "NossoNumeroCompleto";
        public const string NumeroDaContaCorrente = "NumeroDaContaCorrente";
        public const string NumeroDoEnderecoDoSacado = "NumeroDoEnderecoDoSacado";
        public const string NumeroDocumento = "NumeroDocumento";
        public const string NumeroParcela = "NumeroParcela";
        public const string SiglaDoEstadoDoSacado = "SiglaDoEstadoDoSacado";
        public const string SituacaoDeRegistro = "SituacaoDeRegistro";
        public const string TipoDeDocumento = "TipoDeDocumento";
        /// <summary>
        /// Valor is followed by six Valor-prefixed names; each is a separate string, so a change
        /// reported under one says nothing about Valor or the others.
        /// </summary>
        public const string Valor = "Valor";
        public const string ValorAbatimento = "ValorAbatimento";
        public const string ValorDesconto = "ValorDesconto";
        public const string ValorFinal = "ValorFinal";
        public const string ValorJuros = "ValorJuros";
        public const string ValorMulta = "ValorMulta";
        public const string ValorOutrosAcrescimos = "ValorOutrosAcrescimos";
    }
}
