/*
 * Two fixed exchange situations, open with Id 1 and fixed with Id 2, created only inside the
 * class.
 */
namespace Constants.VO
{
    public sealed class SituacaoDeCambioVO
    {
        public static readonly SituacaoDeCambioVO EmAberto = new SituacaoDeCambioVO(1);
        public static readonly SituacaoDeCambioVO Fixado = new SituacaoDeCambioVO(2);

        public int Id { get; }

        private SituacaoDeCambioVO(int id)
        {
            Id = id;
        }
    }
}
