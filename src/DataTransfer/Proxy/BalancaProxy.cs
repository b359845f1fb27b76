/*
 * Holds only an Id and a Nome.
 */
namespace DataTransfer.Proxy
{
	public class BalancaProxy
	{
		public int Id { get; set; }
		public string Nome { get; set; }
	}
}
