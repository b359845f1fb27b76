/*
 * Names ten properties as string constants: supplier and federation-unit ids, Cnpj and Cpf, state
 * registration, active flag, nature, name, Rntrc and owner type.
 */
namespace Domain.Vendas
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Labels
    {
        public const string Cnpj = "Cnpj";
        public const string Cpf = "Cpf";
        public const string IdFornecedor = "IdFornecedor";
        public const string IdUnidadeDaFederacao = "IdUnidadeDaFederacao";
        public const string InscricaoEstadual = "InscricaoEstadual";
        public const string IsAtivo = "IsAtivo";
        public const string Natureza = "Natureza";
        public const string Nome = "Nome";
        public const string Rntrc = "Rntrc";
        public const string TipoDeProprietario = "TipoDeProprietario";
    }
}
