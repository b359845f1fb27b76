/*
 * Eight string constants whose values equal their identifiers, compiled into callers; Origem and
 * IdOrigem, like Item and IdItemDeImobilizado, are separate texts matched exactly.
 */
namespace Domain.Imobilizado
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class HistoricoDeHorimetroOdometroBOChangesProperty
    {
        public const string DataDeReferencia = "DataDeReferencia";
        public const string Detalhes = "Detalhes";
        public const string IdItemDeImobilizado = "IdItemDeImobilizado";
        public const string IdOrigem = "IdOrigem";
        public const string Item = "Item";
        public const string Leituras = "Leituras";
        public const string Origem = "Origem";
        public const string Valor = "Valor";
    }
}
