
namespace DataTransfer.DTO
{
	public class PesoTransportadoDTO
	{

		public class Peso
		{
			public object /*TODO */ PesoBruto { get; set; }
			public object /*TODO */ PesoLiquido { get; set; }
			public object /*TODO */ Tara { get; set; }
		}
	}
}
