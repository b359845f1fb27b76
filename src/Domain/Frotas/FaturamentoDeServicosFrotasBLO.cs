/*
 * Two plain property bags that share the same four members (order id, client id, OS number and
 * situation) and have no behaviour.
 */
namespace Domain.Frotas
{
    public class OrdemDeServicoFrotasFaturadaSemCustos
    {
        public int IdOrdemDeServico { get; set; }
        public int IdCliente { get; set; }
        public int NumeroDaOS { get; set; }
        public string Situacao { get; set; }
    }

    /// <summary>
    /// Has the same shape as the class above but is a separate type.
    /// </summary>
    public class OrdemDeServicoFrotasFaturada
    {
        public int IdOrdemDeServico { get; set; }
        public int IdCliente { get; set; }
        public int NumeroDaOS { get; set; }
        public string Situacao { get; set; }
    }
}
