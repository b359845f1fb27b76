/*
 * Four fixed situations with codes 1 to 4: pending, approved, rejected and cancelled. The private
 * constructor allows no other instances, and the class has no lookup by code.
 */
namespace Constants.VO
{
    /// <summary>Situações de uma solicitação de aprovação (código gravado em CodigoDaSituacao).</summary>
    public sealed class SituacaoDeAprovacaoVO
    {
        public static readonly SituacaoDeAprovacaoVO Pendente = new SituacaoDeAprovacaoVO(1);
        public static readonly SituacaoDeAprovacaoVO Aprovada = new SituacaoDeAprovacaoVO(2);
        public static readonly SituacaoDeAprovacaoVO Indeferida = new SituacaoDeAprovacaoVO(3);
        public static readonly SituacaoDeAprovacaoVO Cancelada = new SituacaoDeAprovacaoVO(4);

        public int Codigo { get; }

        private SituacaoDeAprovacaoVO(int codigo)
        {
            Codigo = codigo;
        }
    }
}
