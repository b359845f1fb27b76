/*
 * Holds string constants used as property names for change notification, each value spelled like
 * its identifier. Renaming a property means updating the matching string here.
 */
namespace Domain.ControleAgricola
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class FichaDeAplicacaoDeInsumosProperties
    {
        /// <summary>
        /// AnoAgricola and IdAnoAgricola, ItemDeEstoque and IdItemDeEstoque, and Lavoura and
        /// IdLavoura are pairs of distinct names, so notifying one member of a pair does not cover
        /// the other.
        /// </summary>
        public const string AnoAgricola = "AnoAgricola";
        public const string Area = "Area";
        public const string DataAtualizacao = "DataAtualizacao";
        public const string DataDaAplicacao = "DataDaAplicacao";
        public const string Dose = "Dose";
        public const string IdAnoAgricola = "IdAnoAgricola";
        public const string IdFazenda = "IdFazenda";
        public const string IdFicha = "IdFicha";
        public const string IdItemDeEstoque = "IdItemDeEstoque";
        public const string IdLavoura = "IdLavoura";
        public const string IdLocalDeArmazenagem = "IdLocalDeArmazenagem";
        public const string ItemDeEstoque = "ItemDeEstoque";
        public const string Lavoura = "Lavoura";
        public const string NomeDoAutor = "NomeDoAutor";
        public const string QuantidadeTotal = "QuantidadeTotal";
        public const string ValorTotal = "ValorTotal";
    }
}
