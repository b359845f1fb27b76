/*
 * Five fixed forms with codes 1, 30, 31, 41 and 45. The example program picks 30 or 31 depending
 * on whether the payee bank is Itaú, and writes Codigo into the lot header's FormaDePagamento.
 */
namespace Constants.VO
{
    /// <summary>Formas de pagamento do lote do SISPAG Itaú (CNAB 240, header de lote, posições 12-13).</summary>
    public sealed class FormaDePagamentoItauVO
    {
        public static readonly FormaDePagamentoItauVO CreditoEmContaCorrenteProprioBanco = new FormaDePagamentoItauVO(1);
        public static readonly FormaDePagamentoItauVO TitulosProprioBanco = new FormaDePagamentoItauVO(30);
        public static readonly FormaDePagamentoItauVO TitulosOutrosBancos = new FormaDePagamentoItauVO(31);
        public static readonly FormaDePagamentoItauVO TedOutroTitular = new FormaDePagamentoItauVO(41);
        public static readonly FormaDePagamentoItauVO PixTransferencia = new FormaDePagamentoItauVO(45);

        public int Codigo { get; }

        private FormaDePagamentoItauVO(int codigo)
        {
            Codigo = codigo;
        }
    }
}
