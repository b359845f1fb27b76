/*
 * Per-account debit and credit values with the account code and name; both are non-nullable
 * decimals, so an unset side reads 0.
 */
namespace DataTransfer.DTO
{
	public class MovimentoContabilDTO
	{
		public int CodigoReduzidoDaConta { get; set; }
		public int IdConta { get; set; }
		public string NomeDaConta { get; set; }
		public decimal ValorCredito { get; set; }
		public decimal ValorDebito { get; set; }
	}
}
