
namespace DataTransfer.DTO
{
	public class PedidosDeRacaoACarregarDTO
	{

		public class Item
		{
		}

		public class Pedido
		{
			public int IdGranja { get; set; }
			public object /*TODO */ Itens { get; set; }
		}
	}
}
