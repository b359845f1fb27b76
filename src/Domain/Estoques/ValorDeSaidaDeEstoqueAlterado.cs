/*
 * Carries a stock outflow movement's original and new values, its quantity, and the origin it
 * belongs to.
 */
namespace Domain.Estoques
{
    public class ValorDeSaidaDeEstoqueAlterado
    {
        public int IdMovimento { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValorOriginal { get; set; }
        public decimal NovoValor { get; set; }
        public string Origem { get; set; }
        public int IdOrigem { get; set; }
    }
}
