/*
 * A business unit with an optional IdUnidadeMae, so units can nest under a parent.
 */
namespace DataTransfer.DTO
{
	public class UnidadeDeNegocioDTO
	{
		public int Id { get; set; }
		public string Nome { get; set; }
		public int? IdUnidadeMae { get; set; }
		public bool Ativa { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
