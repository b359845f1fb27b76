/*
 * Contract for MDFeBO records, plus the last manifest number for an inscricao estadual, returned
 * as an int.
 */
using System.Collections.Generic;
using Domain.Vendas;

namespace Domain.interfaces
{
    public interface IMDFeRepository
    {
        MDFeBO ConsultaMDFe(int idMDFe);
        List<MDFeBO> ListaMDFes(IEnumerable<int> idsMDFes);
        int ConsultaNumeroDoUltimoManifesto(int idInscricaoEstadual);

        void SalvaMDFe(MDFeBO mdfe);

        void ExcluiMDFe(int idMDFe);
    }
}
