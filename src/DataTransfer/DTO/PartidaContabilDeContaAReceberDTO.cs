
namespace DataTransfer.DTO
{
	public class PartidaContabilDeContaAReceberDTO
	{
		public object /*TODO */ IdContaAReceber { get; set; }
		public bool IsDebito { get; set; }
	}
}
