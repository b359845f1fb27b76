/*
 * Pairs an IdContaContabil with a decimal Valor to be activated.
 */
namespace DataTransfer.DTO
{
	public class CustoAAtivarDTO
	{
		public int IdContaContabil { get; set; }
		public decimal Valor { get; set; }
	}
}
