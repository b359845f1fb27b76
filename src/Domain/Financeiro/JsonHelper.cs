/*
 * Holds four string constants used as property names for change notification, each value equal to
 * its identifier.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class JsonHelper
    {
        public const string Codigo = "Codigo";
        public const string ContaDebito = "ContaDebito";
        public const string Descricao = "Descricao";
        public const string IdContaDebito = "IdContaDebito";
    }
}
