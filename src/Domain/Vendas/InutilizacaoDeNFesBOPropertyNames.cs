/*
 * Names the nine properties of an InutilizacaoDeNFes record as string constants spelled like their
 * constants, covering the number range, series, model, justification, date, status and XML file.
 */
namespace Domain.Vendas
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class InutilizacaoDeNFesBOPropertyNames
    {
        public const string ArquivoXml = "ArquivoXml";
        public const string Data = "Data";
        public const string IdInscricaoEstadual = "IdInscricaoEstadual";
        public const string Justificativa = "Justificativa";
        public const string ModeloNFe = "ModeloNFe";
        /// <summary>
        /// NumeroFinalNFe and NumeroInicialNFe are separate names for the two ends of the range.
        /// </summary>
        public const string NumeroFinalNFe = "NumeroFinalNFe";
        public const string NumeroInicialNFe = "NumeroInicialNFe";
        public const string SerieNFe = "SerieNFe";
        public const string Situacao = "Situacao";
    }
}
