/*
 * The outer class only scopes Item, which pairs an id with a description.
 */
namespace DataTransfer.DTO
{
	public class DocumentosVinculadosDTO
	{
		public class Item
		{
			public string Descricao { get; set; }
			public int Id { get; set; }
		}
	}
}
