namespace Constants.VO
{
    /// <summary>CST do ICMS: 10 - tributada e com cobrança do ICMS por substituição tributária.</summary>
    public sealed class CstIcmsVO
    {
        public static readonly CstIcmsVO SubstituicaoTributaria10 = new CstIcmsVO("10");

        public string Codigo { get; }

        private CstIcmsVO(string codigo)
        {
            Codigo = codigo;
        }
    }
}
