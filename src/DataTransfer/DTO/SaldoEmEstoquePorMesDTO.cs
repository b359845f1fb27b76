/*
 * Holds one month's stock balance for an item at a location: year, month, unit, account, quantity
 * and value.
 */
namespace DataTransfer.DTO
{
	public class SaldoEmEstoquePorMesDTO
	{
		public int Ano { get; set; }
		public int Mes { get; set; }
		public int IdItem { get; set; }
		public int IdLocal { get; set; }
		public int IdUnidadeDeMedida { get; set; }
		public int IdContaContabil { get; set; }
		public decimal QuantidadeSaldo { get; set; }
		public decimal ValorSaldo { get; set; }
	}
}
