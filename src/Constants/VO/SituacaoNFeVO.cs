namespace Constants.VO
{
    /// <summary>Situação da NF-e no resumo da distribuição DF-e (cSitNFe).</summary>
    public sealed class SituacaoNFeVO
    {
        public static readonly SituacaoNFeVO Cancelada = new SituacaoNFeVO(3);

        public int Codigo { get; }

        private SituacaoNFeVO(int codigo)
        {
            Codigo = codigo;
        }
    }
}
