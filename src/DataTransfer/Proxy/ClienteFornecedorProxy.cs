/*
 * Holds only an Id and a Nome.
 */
namespace DataTransfer.Proxy
{
	public class ClienteFornecedorProxy
	{
		public int Id { get; set; }
		public string Nome { get; set; }
	}
}
