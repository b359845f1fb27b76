/*
 * Holds an estimated unit cost for a product in an agricultural year and harvest label, with
 * timestamp bytes.
 */
namespace DataTransfer.DTO
{
	public class CustoEstimadoDeProdutoAgricolaDTO
	{
		public decimal CustoUnitario { get; set; }
		public int Id { get; set; }
		public int IdAnoAgricola { get; set; }
		public int IdProduto { get; set; }
		public string Safra { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
