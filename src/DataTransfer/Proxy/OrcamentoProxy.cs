/*
 * Holds an Id plus an integer Numero.
 */
namespace DataTransfer.Proxy
{
	public class OrcamentoProxy
	{
		public int Id { get; set; }
		public int Numero { get; set; }
	}
}
