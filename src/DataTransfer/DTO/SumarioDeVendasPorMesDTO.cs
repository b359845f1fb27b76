/*
 * Holds one decimal quantity keyed by Ano, Mes and an optional IdUnidadeDeNegocio, which is null
 * when left unset.
 */
namespace DataTransfer.DTO
{
	public class SumarioDeVendasPorMesDTO
	{
		public int Ano { get; set; }
		public int Mes { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public decimal Quantidade { get; set; }
	}
}
