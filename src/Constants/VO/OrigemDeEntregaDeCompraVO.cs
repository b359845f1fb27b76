/*
 * Two fixed origins: item of an incoming invoice with code 1, and transport document with code 2.
 * The private constructor allows no other values.
 */
namespace Constants.VO
{
    /// <summary>Origem de uma entrega de compra (EntregaDeCompraBO.Origem).</summary>
    public sealed class OrigemDeEntregaDeCompraVO
    {
        public static readonly OrigemDeEntregaDeCompraVO ItemDeNotaFiscalDeEntrada = new OrigemDeEntregaDeCompraVO(1);
        public static readonly OrigemDeEntregaDeCompraVO ConhecimentoDeTransporte = new OrigemDeEntregaDeCompraVO(2);

        public int Codigo { get; }

        private OrigemDeEntregaDeCompraVO(int codigo)
        {
            Codigo = codigo;
        }
    }
}
