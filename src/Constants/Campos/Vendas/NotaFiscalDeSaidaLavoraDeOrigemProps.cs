/*
 * Each constant's value is exactly its own identifier, so renaming a property means changing both
 * the constant's name and its string to keep them equal.
 */
namespace Constants.Campos.Vendas
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class NotaFiscalDeSaidaLavoraDeOrigemProps
    {
        public const string IdItemDeNota = "IdItemDeNota";
        public const string IdLavoura = "IdLavoura";
        public const string IdNota = "IdNota";
        public const string Lavoura = "Lavoura";
        public const string Percentagem = "Percentagem";
        public const string Quantidade = "Quantidade";
    }
}
