namespace DataTransfer.DTO
{
	public class DocumentosVinculadosDTO
	{
		public class Item
		{
		}
	}
}
