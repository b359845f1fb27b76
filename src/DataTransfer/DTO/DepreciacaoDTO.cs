/*
 * Flattens one depreciation setup row. It holds a category, a company and an optional business
 * unit. It also holds the fixed-asset account and an optional depreciation account and cost
 * center, each given as an id plus a display name. The accounts also carry a classification string
 * and a reduced code.
 */
namespace DataTransfer.DTO
{
	public class DepreciacaoDTO
	{
		public string ClassificacaoDaContaContabilDepreciacao { get; set; }
		public string ClassificacaoDaContaContabilImobilizado { get; set; }
		/// <summary>
		/// The depreciation account fields are nullable, unlike the fixed-asset ones, so a row can
		/// exist before that account is set.
		/// </summary>
		public int? CodigoReduzidoDaContaContabilDepreciacao { get; set; }
		public int CodigoReduzidoDaContaContabilImobilizado { get; set; }
		public int IdCategoria { get; set; }
		public int? IdCentroDeCustoDepreciacao { get; set; }
		public int? IdContaContabilDepreciacao { get; set; }
		public int IdContaContabilImobilizado { get; set; }
		public int IdEmpresa { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public string NomeDaCategoria { get; set; }
		public string NomeDaContaContabilDepreciacao { get; set; }
		public string NomeDaContaContabilImobilizado { get; set; }
		public string NomeDaEmpresa { get; set; }
		public string NomeDaUnidadeDeNegocio { get; set; }
		public string NomeDoCentroDeCustoDepreciacao { get; set; }
	}
}
