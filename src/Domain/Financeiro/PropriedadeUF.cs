/*
 * Six string constants mirroring their identifiers; the Id-prefixed and plain CsrtNFe pairs are
 * distinct texts, so each must be referenced through its own constant.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class PropriedadeUF
    {
        public const string CsrtNFeHomologacao = "CsrtNFeHomologacao";
        public const string CsrtNFeProducao = "CsrtNFeProducao";
        public const string IdCsrtNFeHomologacao = "IdCsrtNFeHomologacao";
        public const string IdCsrtNFeProducao = "IdCsrtNFeProducao";
        public const string Nome = "Nome";
        public const string Sigla = "Sigla";
    }
}
