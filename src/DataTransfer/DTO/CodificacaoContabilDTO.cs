/*
 * Carries a required IdContaContabil and three nullable ids that may be left unset.
 */
namespace DataTransfer.DTO
{
	public class CodificacaoContabilDTO
	{
		public int? IdCentroDeCusto { get; set; }
		public int IdContaContabil { get; set; }
		public int? IdImovelRural { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
	}
}
