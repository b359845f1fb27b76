/*
 * Holds one observed percentage and a whole-number net weight per destination, stock item, year,
 * month and Quinzena. No field has an enforced range.
 */
namespace DataTransfer.DTO
{
	public class UmidadePorRomaneioDTO
	{
		public int IdLocalDestino { get; set; }
		public int IdItemDeEstoque { get; set; }
		public int Ano { get; set; }
		public int Mes { get; set; }
		public int Quinzena { get; set; }
		public decimal PercentagemObservada { get; set; }
		public int PesoLiquidoDestino { get; set; }
	}
}
