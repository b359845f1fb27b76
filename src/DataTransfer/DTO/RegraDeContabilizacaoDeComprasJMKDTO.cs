/*
 * Every account, cost center and business unit id here is nullable, so any part of the rule may be
 * left unset.
 */
namespace DataTransfer.DTO
{
	public class RegraDeContabilizacaoDeComprasJMKDTO
	{
		public int? IdContaDebito { get; set; }
		public int? IdCentroDeCustos { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public int? IdContaDebitoValorNaoReembolsavel { get; set; }
		public int? IdCentroDeCustoValorNaoReembolsavel { get; set; }
		public int? IdContaCreditoFornecedores { get; set; }
		public int? IdContaCreditoRebates { get; set; }
	}
}
