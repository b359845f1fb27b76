/*
 * Pairs a business unit id with a BasicPeriodoDTO period.
 */
namespace DataTransfer.DTO
{
	public class ParametrosDeExportacaoDeDadosDTO
	{
		public int IdUnidadeDeNegocio { get; set; }
		public BasicPeriodoDTO Periodo { get; set; }
	}
}
