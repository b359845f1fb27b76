/*
 * Carries one accounting entry for a receivable: IsDebito chooses debit or credit, and the
 * nullable ids are links that may be left unset.
 */
namespace DataTransfer.DTO
{
	public class PartidaContabilDeContaAReceberDTO
	{
		public int IdContaAReceber { get; set; }
		public bool IsDebito { get; set; }
		public int? IdCentroDeCusto { get; set; }
		public int? IdClienteFornecedor { get; set; }
		public int IdContaContabil { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public decimal Valor { get; set; }
	}
}
