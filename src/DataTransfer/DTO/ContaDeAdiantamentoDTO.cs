/*
 * Links a ledger account to a company, with an optional holder, an active flag and timestamp
 * bytes.
 */
namespace DataTransfer.DTO
{
	public class ContaDeAdiantamentoDTO
	{
		public bool Ativa { get; set; }
		public int IdContaContabil { get; set; }
		public int IdEmpresa { get; set; }
		public int? IdTitular { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
