/*
 * Record with a name, a culture id, an integer Ciclo, a string Cor, an Ativo flag and a TimeStamp.
 * It has no Id.
 */
namespace DataTransfer.DTO
{
	public class VariedadeDTO
	{
		public string Nome { get; set; }
		public int IdCultura { get; set; }
		public int Ciclo { get; set; }
		public string Cor { get; set; }
		public bool Ativo { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
