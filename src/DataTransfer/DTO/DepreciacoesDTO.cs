/*
 * Packs depreciation rows together with lookup lists of categories, cost centers, ledger accounts,
 * companies and business units, the same kinds of records those rows refer to by id.
 */
using System.Collections.Generic;
using Constants.VO;

namespace DataTransfer.DTO
{
	public class DepreciacoesDTO
	{
		public List<GenericoVO> Categorias { get; set; }
		public List<GenericoVO> CentrosDeCustos { get; set; }
		public List<ContaContabilVO> ContasContabeis { get; set; }
		public List<GenericoVO> Empresas { get; set; }
		public List<DepreciacaoDTO> Itens { get; set; }
		public List<GenericoVO> UnidadesDeNegocio { get; set; }
	}
}
