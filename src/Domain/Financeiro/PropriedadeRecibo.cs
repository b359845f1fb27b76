/*
 * Six string constants, each equal to its own identifier, giving one shared spelling per name; as
 * consts they are baked into callers at compile time.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class PropriedadeRecibo
    {
        public const string DataDeEmissao = "DataDeEmissao";
        public const string IdFornecedor = "IdFornecedor";
        public const string IdOrigem = "IdOrigem";
        public const string Origem = "Origem";
        public const string Texto = "Texto";
        public const string Valor = "Valor";
    }
}
