/*
 * A single fixed instance, Devolucao, with Codigo 4. The private constructor allows no other
 * values.
 */
namespace Constants.VO
{
    /// <summary>Finalidade de emissão da NF-e (finNFe).</summary>
    public sealed class FinalidadeDeNFeVO
    {
        public static readonly FinalidadeDeNFeVO Devolucao = new FinalidadeDeNFeVO(4);

        public int Codigo { get; }

        private FinalidadeDeNFeVO(int codigo)
        {
            Codigo = codigo;
        }
    }
}
