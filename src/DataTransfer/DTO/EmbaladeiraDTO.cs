/*
 * Holds a packer's name, optional employee and packing house ids, an active flag and timestamp
 * bytes.
 */
namespace DataTransfer.DTO
{
	public class EmbaladeiraDTO
	{
		public int? IdFuncionario { get; set; }
		public int? IdPackingHouse { get; set; }
		public bool IsAtivo { get; set; }
		public string Nome { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
