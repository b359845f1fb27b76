/*
 * The string of each constant matches its identifier, so callers pass these constants instead of
 * literals and a property rename must update both the name and the string.
 */
namespace Constants.Campos.Vendas
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class NotaFiscalDeSaidaRetencaoProps
    {
        public const string IdContaDebito = "IdContaDebito";
        public const string IdNota = "IdNota";
        public const string NomeDaRetencao = "NomeDaRetencao";
        public const string Percentagem = "Percentagem";
        public const string Valor = "Valor";
    }
}
