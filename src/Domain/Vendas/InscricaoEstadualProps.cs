/*
 * Names the settings of a state registration as string constants spelled like their constants,
 * grouped by document type through suffixes: CTe, MDFe and NFe each have their own environment
 * name, and CTe and MDFe their own series and automatic-numbering names.
 */
namespace Domain.Vendas
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class InscricaoEstadualProps
    {
        public const string AmbienteCTe = "AmbienteCTe";
        public const string AmbienteMDFe = "AmbienteMDFe";
        public const string AmbienteNFe = "AmbienteNFe";
        public const string Ativa = "Ativa";
        public const string DataEHoraContingencia = "DataEHoraContingencia";
        public const string Endereco = "Endereco";
        public const string IdContabilista = "IdContabilista";
        public const string IdEmpresa = "IdEmpresa";
        public const string IdEndereco = "IdEndereco";
        public const string IndicadorAtividadeSped = "IndicadorAtividadeSped";
        public const string IsEmissaoDeNFeHabilitada = "IsEmissaoDeNFeHabilitada";
        /// <summary>
        /// Has no document suffix, unlike the CTe and MDFe forms that follow, so it is a separate
        /// name that must be used exactly as written.
        /// </summary>
        public const string IsNumeracaoAutomatica = "IsNumeracaoAutomatica";
        public const string IsNumeracaoAutomaticaCTe = "IsNumeracaoAutomaticaCTe";
        public const string IsNumeracaoAutomaticaMDFe = "IsNumeracaoAutomaticaMDFe";
        public const string ModoCTe = "ModoCTe";
        /// <summary>
        /// ModoDeProcessamentoNFe and ModoNFe are two distinct names.
        /// </summary>
        public const string ModoDeProcessamentoNFe = "ModoDeProcessamentoNFe";
        public const string ModoNFe = "ModoNFe";
        public const string Nome = "Nome";
        public const string Numero = "Numero";
        public const string PerfilEFD = "PerfilEFD";
        public const string PossuiDireitoCreditoIcms = "PossuiDireitoCreditoIcms";
        public const string SerieCTe = "SerieCTe";
        public const string SerieMDFe = "SerieMDFe";
        public const string SerieNF = "SerieNF";
    }
}
