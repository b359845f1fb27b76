// ColunaDTO e ItemDTO são importados com "using static DataTransfer.DTO.CustosVariaveisDTO;"
// (CustoVariavelDeLavouraBO a importava como namespace DataTransfer.DTO.CustosVariaveisDTO).
namespace DataTransfer.DTO
{
	public class CustosVariaveisDTO
	{
		public class ColunaDTO
		{
			public int? IdItemDeEstoque { get; set; }
			public decimal Preco { get; set; }
		}

		public class ItemDTO
		{
			public decimal AreaDaLavoura { get; set; }
			public int IdLavoura { get; set; }
		}
	}
}
