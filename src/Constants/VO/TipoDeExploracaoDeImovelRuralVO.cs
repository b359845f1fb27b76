namespace Constants.VO
{
    /// <summary>Tipos de exploração do imóvel rural do LCDPR (registro 0040, campo TIPO_EXPLORACAO).</summary>
    public sealed class TipoDeExploracaoDeImovelRuralVO
    {
        public static readonly TipoDeExploracaoDeImovelRuralVO Condominio = new TipoDeExploracaoDeImovelRuralVO(2);
        public static readonly TipoDeExploracaoDeImovelRuralVO Parceria = new TipoDeExploracaoDeImovelRuralVO(4);

        public int Codigo { get; }

        private TipoDeExploracaoDeImovelRuralVO(int codigo)
        {
            Codigo = codigo;
        }
    }
}
