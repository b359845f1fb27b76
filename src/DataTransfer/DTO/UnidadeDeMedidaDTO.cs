/*
 * Unit record with a name, abbreviations, an optional base-unit id, a decimal Multiplo and an
 * optional conversion factor to kilograms.
 */
namespace DataTransfer.DTO
{
	public class UnidadeDeMedidaDTO
	{
		public int Id { get; set; }
		public string Nome { get; set; }
		public string Abreviatura { get; set; }
		public string AbreviaturaNF { get; set; }
		public int? IdUnidadeBasica { get; set; }
		public decimal Multiplo { get; set; }
		public decimal? FatorDeConversaoParaKg { get; set; }
		public bool IsAtiva { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
