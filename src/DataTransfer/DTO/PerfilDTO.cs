/*
 * Carries a profile name with its byte-array TimeStamp.
 */
namespace DataTransfer.DTO
{
	public class PerfilDTO
	{
		public string Nome { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
