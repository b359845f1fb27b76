/*
 * One fixed asset movement type, depreciation with Id 1, created only by the private constructor.
 */
namespace Constants.VO
{
    public sealed class TipoDeMovimentoDeImobilizadoVO
    {
        public static readonly TipoDeMovimentoDeImobilizadoVO Depreciacao = new TipoDeMovimentoDeImobilizadoVO(1);

        public int Id { get; }

        private TipoDeMovimentoDeImobilizadoVO(int id)
        {
            Id = id;
        }
    }
}
