namespace DataTransfer.DTO
{
	public class EncerramentoDeOrdemDeServicoDTO
	{
		public decimal? Medicao { get; set; }
	}
}
