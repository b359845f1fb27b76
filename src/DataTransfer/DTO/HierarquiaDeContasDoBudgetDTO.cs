/*
 * The outer class only scopes the nested Conta, which is an Id and Nome pair.
 */
namespace DataTransfer.DTO
{
	public class HierarquiaDeContasDoBudgetDTO
	{
		public class Conta
		{
			public int Id { get; set; }
			public string Nome { get; set; }
		}
	}
}
