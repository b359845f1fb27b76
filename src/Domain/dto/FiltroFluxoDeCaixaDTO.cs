/*
 * Holds filter choices for a cash flow query: an interval, selectable lists of companies, business
 * units and accounts, a flag for any business unit, and a preferred filter name that starts empty.
 */
using DataTransfer.Interfaces;
using Domain.selectable;

namespace Domain.dto
{
	public class FiltroFluxoDeCaixaDTO : IFiltroDoFluxoDeCaixaProjetadoDTO
	{
		public string Intervalo { get; set; }
		
		public SelectableList Empresas { get; set; }
		
		public SelectableList UnidadesDeNegocio { get; set; }
		
		public SelectableList Contas { get; set; }

		public bool QualquerUnidadeDeNegocio { get; set; }

		public string NomeDoFiltroPreferido { get; set; }

		public FiltroFluxoDeCaixaDTO()
        {
            NomeDoFiltroPreferido = string.Empty;
        }
	}
}
