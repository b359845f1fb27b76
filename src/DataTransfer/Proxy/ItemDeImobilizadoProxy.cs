/*
 * Holds an Id and a Descricao, plus a CodigoDeFrota string.
 */
namespace DataTransfer.Proxy
{
	public class ItemDeImobilizadoProxy
	{
		public int Id { get; set; }
		public string Descricao { get; set; }
		public string CodigoDeFrota { get; set; }
	}
}
