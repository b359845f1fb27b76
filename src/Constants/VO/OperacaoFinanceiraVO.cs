/*
 * Four fixed operations with Ids 1 to 4: receipt, payment, customer advance and financing release.
 * The private constructor allows no other instances.
 */
namespace Constants.VO
{
    /// <summary>Operações das movimentações financeiras (IdOperacao).</summary>
    public sealed class OperacaoFinanceiraVO
    {
        public static readonly OperacaoFinanceiraVO Recebimento = new OperacaoFinanceiraVO(1);
        public static readonly OperacaoFinanceiraVO Pagamento = new OperacaoFinanceiraVO(2);
        public static readonly OperacaoFinanceiraVO AdiantamentoDeCliente = new OperacaoFinanceiraVO(3);
        public static readonly OperacaoFinanceiraVO LiberacaoDeFinanciamento = new OperacaoFinanceiraVO(4);

        public int Id { get; }

        private OperacaoFinanceiraVO(int id)
        {
            Id = id;
        }
    }
}
