/*
 * Contract for ImpostoBO data: CriaPool and ListaImpostos take a company id, while ConsultaImposto
 * takes a single tax id.
 */
using System.Collections.Generic;
using Domain.ContabilidadeGerencial;

namespace Domain.interfaces
{
    public interface IImpostoRepository
    {
        void CriaPool(int idEmpresa);
        List<ImpostoBO> ListaImpostos(int idEmpresa);
        ImpostoBO ConsultaImposto(int idImposto);
    }
}
