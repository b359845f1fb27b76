/*
 * Flat record holding an id, a description, notes, an IsAtivo flag and a TimeStamp byte array.
 */
namespace DataTransfer.DTO
{
	public class TipoDeManutencaoDTO
	{
		public int Id { get; set; }
		public string Descricao { get; set; }
		public string Observacoes { get; set; }
		public bool IsAtivo { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
