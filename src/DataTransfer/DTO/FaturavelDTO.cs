/*
 * Holds a billable record's total and advance-billing balance, with the company, payer and revenue
 * account ids and an optional business unit.
 */
namespace DataTransfer.DTO
{
	public class FaturavelDTO
	{
		public int Id { get; set; }
		public int IdContaDeReceita { get; set; }
		public int IdEmpresa { get; set; }
		public int IdSacado { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public decimal SaldoFaturamentoAntecipado { get; set; }
		public decimal ValorTotal { get; set; }
	}
}
