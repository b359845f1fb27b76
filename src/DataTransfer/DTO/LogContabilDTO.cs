/*
 * Bundles a list of Items with six GenericoVO lookup lists: CentrosDeCustos, Classificacoes,
 * Empresas, NomesDeContas, Origens and UnidadesDeNegocios. Each Item stores both ids and display
 * names. NomeDaContaKey and OrigemKey are nullable ints beside the NomeDaConta and Origem strings.
 * Nothing here checks Items against the lookup lists.
 */
using System.Collections.Generic;
using Constants.VO;

namespace DataTransfer.DTO
{
	public class LogContabilDTO
	{
		public List<GenericoVO> CentrosDeCustos { get; set; }
		public List<GenericoVO> Classificacoes { get; set; }
		public List<GenericoVO> Empresas { get; set; }
		public List<Item> Itens { get; set; }
		public List<GenericoVO> NomesDeContas { get; set; }
		public List<GenericoVO> Origens { get; set; }
		public List<GenericoVO> UnidadesDeNegocios { get; set; }

		public class Item
		{
			public string Classificacao { get; set; }
			public int? IdCentroDeCusto { get; set; }
			public int IdContaContabil { get; set; }
			public int IdEmpresa { get; set; }
			public int? IdUnidadeDeNegocio { get; set; }
			public string NomeDaConta { get; set; }
			/// <summary>
			/// Nullable, so an Item can carry a NomeDaConta string with no key.
			/// </summary>
			public int? NomeDaContaKey { get; set; }
			public string NomeDaEmpresa { get; set; }
			public string NomeDaUnidadeDeNegocio { get; set; }
			public string NomeDoCentroDeCusto { get; set; }
			public string Origem { get; set; }
			public int? OrigemKey { get; set; }
		}
	}
}
