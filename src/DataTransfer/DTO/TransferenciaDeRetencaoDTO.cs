/*
 * Groups IdAnoAgricola with full origin and destination storage DTOs, a credit account and a
 * business unit, held as object references rather than ids.
 */
namespace DataTransfer.DTO
{
	public class TransferenciaDeRetencaoDTO
	{
		public int IdAnoAgricola { get; set; }
		public LocalDeArmazenagemDTO LocalDeOrigem { get; set; }
		public LocalDeArmazenagemDTO LocalDeDestino { get; set; }
		public ContaContabilDTO ContaCredito { get; set; }
		public UnidadeDeNegocioDTO UnidadeDeNegocio { get; set; }
	}
}
