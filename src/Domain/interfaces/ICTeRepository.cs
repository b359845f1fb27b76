/*
 * Declares the contract for CTeBO: fetch or list by id, list those tied to an MDFe, read the last
 * number for an inscrição estadual, save, delete, and unlink from an MDFe.
 */
namespace Domain.interfaces
{
    using Domain.Vendas;
    using System.Collections.Generic;

    public interface ICTeRepository
    {
        CTeBO ConsultaCTe(int idMDFe);
        List<CTeBO> ListaCTes(IEnumerable<int> idsCTes);
        List<CTeBO> ListaCTesDeMDFe(int idMDFe);
        int ConsultaNumeroDoUltimoCTe(int idInscricaoEstadual);
        void SalvaCTe(CTeBO cte);
        void ExcluiCTe(int idCTe);
        void DesvinculaCTesDeMDFe(int idMDFe);
    }
}
