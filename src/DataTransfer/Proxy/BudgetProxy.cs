/*
 * Holds only an Id and a Nome.
 */
namespace DataTransfer.Proxy
{
	public class BudgetProxy
	{
		public int Id { get; set; }
		public string Nome { get; set; }
	}
}
