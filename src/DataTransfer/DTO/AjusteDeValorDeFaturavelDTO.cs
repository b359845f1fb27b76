/*
 * Carries an adjustment amount, its justification and TimeStamp bytes; no logic.
 */
namespace DataTransfer.DTO
{
	public class AjusteDeValorDeFaturavelDTO
	{
		public string Justificativa { get; set; }
		public byte[] TimeStamp { get; set; }
		public decimal ValorAjuste { get; set; }
	}
}
