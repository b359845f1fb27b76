/*
 * The outer class only scopes CustoDTO, a cost value per IdGranja for a given month and year.
 */
namespace DataTransfer.DTO
{
	public class CustosFabrisRacoesDTO
	{
		public class CustoDTO
		{
			public int Ano { get; set; }
			public int IdGranja { get; set; }
			public int Mes { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
