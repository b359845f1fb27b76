/*
 * Twenty-eight string constants in Domain.Imobilizado, each equal to its own identifier and fixed
 * at compile time, so callers share one spelling per name; values are inlined, so changing one
 * means rebuilding every assembly that reads it.
 */
namespace Domain.Imobilizado
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class ImovelRuralBOChangesProperty
    {
        public const string Bairro = "Bairro";
        public const string Caepf = "Caepf";
        public const string Cep = "Cep";
        /// <summary>
        /// Cnpj and Cpf use mixed case, unlike CNPJDoSacado in V_PropertyName; string matching is
        /// case-sensitive, so the two styles never match each other.
        /// </summary>
        public const string Cnpj = "Cnpj";
        public const string CodigoDoTipo = "CodigoDoTipo";
        public const string CodigoDoTipoDeExploracao = "CodigoDoTipoDeExploracao";
        public const string Complemento = "Complemento";
        public const string Cpf = "Cpf";
        /// <summary>
        /// DataFinal and DataInicial hold the same text as the Jr constants of those names, so
        /// either class's constant compares equal.
        /// </summary>
        public const string DataFinal = "DataFinal";
        public const string DataInicial = "DataInicial";
        public const string Empresa = "Empresa";
        public const string Endereco = "Endereco";
        public const string IdEmpresa = "IdEmpresa";
        public const string IdImovel = "IdImovel";
        public const string IdInscricaoEstadual = "IdInscricaoEstadual";
        public const string IdMunicipio = "IdMunicipio";
        public const string InscricaoEstadual = "InscricaoEstadual";
        public const string IsCondominio = "IsCondominio";
        public const string IsHabilitadoParaLancamentos = "IsHabilitadoParaLancamentos";
        public const string IsImovelPrincipalDaInscricao = "IsImovelPrincipalDaInscricao";
        public const string IsParceria = "IsParceria";
        public const string Matricula = "Matricula";
        public const string Municipio = "Municipio";
        public const string Natureza = "Natureza";
        public const string Nirf = "Nirf";
        public const string Nome = "Nome";
        public const string Numero = "Numero";
        public const string PercentagemDeParticipacao = "PercentagemDeParticipacao";
    }
}
