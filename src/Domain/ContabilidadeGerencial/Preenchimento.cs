/*
 * Holds string constants used as property names for change notification, each value equal to its
 * identifier. Renaming a property means updating the matching string here.
 */
namespace Domain.ContabilidadeGerencial
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Preenchimento
    {
        public const string CreditoIcms = "CreditoIcms";
        public const string CreditoIcmsST = "CreditoIcmsST";
        public const string CreditoIpi = "CreditoIpi";
        public const string ForaDoEstado = "ForaDoEstado";
        public const string IdContaCorrente = "IdContaCorrente";
        /// <summary>
        /// IdEmpresa, IdUsuario and Nome have the same values as the same-named constants in Att,
        /// but they are separate declarations.
        /// </summary>
        public const string IdEmpresa = "IdEmpresa";
        public const string IdLocalDeArmazenagem = "IdLocalDeArmazenagem";
        public const string IdUsuario = "IdUsuario";
        public const string Natureza = "Natureza";
        public const string Nome = "Nome";
        public const string UtilizavelEmCTe = "UtilizavelEmCTe";
        public const string UtilizavelEmNFSe = "UtilizavelEmNFSe";
    }
}
