namespace DataTransfer.DTO
{
	public class MoedaDTO
	{
		public string Nome { get; set; }
		public string Simbolo { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
