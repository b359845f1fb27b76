/*
 * Carries a cheque's new situation text with TimeStamp bytes; no logic.
 */
namespace DataTransfer.DTO
{
	public class AlteracaoDeSituacaoDeChequeDTO
	{
		public string Situacao { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
