/*
 * The outer class only groups Peso, which holds gross, net and tare weights as ints.
 */
namespace DataTransfer.DTO
{
	public class PesoTransportadoDTO
	{
		public class Peso
		{
			public int PesoBruto { get; set; }
			public int PesoLiquido { get; set; }
			public int Tara { get; set; }
		}
	}
}
