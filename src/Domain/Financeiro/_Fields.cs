/*
 * Five string constants equal to their identifiers; NumeroInicial and NumeroFinal are distinct
 * names to be matched exactly.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class _Fields
    {
        public const string Cheques = "Cheques";
        public const string DataDeRegistro = "DataDeRegistro";
        public const string IdContaCorrente = "IdContaCorrente";
        public const string NumeroFinal = "NumeroFinal";
        public const string NumeroInicial = "NumeroInicial";
    }
}
