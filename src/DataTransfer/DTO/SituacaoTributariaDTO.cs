/*
 * Describes a tax situation by Cst code and description, with boolean flags and a TimeStamp.
 */
namespace DataTransfer.DTO
{
	public class SituacaoTributariaDTO
	{
		public int Id { get; set; }
		public string Cst { get; set; }
		public string Descricao { get; set; }
		public bool IsIbsCbs { get; set; }
		public bool IsIbsCbsMono { get; set; }
		public bool IsRed { get; set; }
		public bool IsDif { get; set; }
		public bool IsTransfCred { get; set; }
		public bool IsCredPresIBSZFM { get; set; }
		public bool IsAjusteCompet { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
