/*
 * Carries an observation text together with a TimeStamp byte array.
 */
namespace DataTransfer.DTO
{
	public class ObservacoesDeFaturavelDTO
	{
		public string Texto { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
