/*
 * Carries a code, a description, an optional debit account and a TimeStamp.
 */
namespace DataTransfer.DTO
{
	public class ReceitaESocialDTO
	{
		public string Codigo { get; set; }
		public string Descricao { get; set; }
		public int? IdContaDebito { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
