/*
 * Records three optional discard amounts for a production order's raw material (harvest,
 * pre-cleaning and packing), with timestamp bytes.
 */
namespace DataTransfer.DTO
{
	public class DescarteDeMateriaPrimaPackingDTO
	{
		public decimal? DescarteDeColheita { get; set; }
		public decimal? DescarteDeEmbalamento { get; set; }
		public decimal? DescartePreLimpeza { get; set; }
		public int Id { get; set; }
		public int IdOrdemDeProducao { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
