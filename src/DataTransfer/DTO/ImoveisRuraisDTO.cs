/*
 * The outer class only scopes the nested Item, which is an Id and Nome pair.
 */
namespace DataTransfer.DTO
{
	public class ImoveisRuraisDTO
	{
		public class Item
		{
			public int Id { get; set; }
			public string Nome { get; set; }
		}
	}
}
