/*
 * The outer class only scopes Item, which pairs a storage location and lot with a loss given both
 * as a percentage and as a quantity.
 */
namespace DataTransfer.DTO
{
	public class LancamentoDeQuebrasTecnicasDTO
	{
		public class Item
		{
			public int IdLocalDeArmazenagem { get; set; }
			public LoteDeEstoqueDTO Lote { get; set; }
			/// <summary>
			/// Both values are stored; neither is derived from the other here.
			/// </summary>
			public decimal PercentagemQuebra { get; set; }
			public decimal QuantidadeQuebra { get; set; }
		}
	}
}
