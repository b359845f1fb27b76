/*
 * Declares the contract for CentroDeCustoBO, addressable by its own id or by an origem string with
 * an idOrigem. CriaPool comes with and without an id set, like Lista, and Exclui takes either key
 * form.
 */
namespace Domain.interfaces
{
    using Domain.ContabilidadeGerencial;
    using System.Collections.Generic;

    public interface ICentroDeCustoRepository
    {
        void CriaPool();
        void CriaPool(IEnumerable<int> idsCentros);
        List<CentroDeCustoBO> Lista();
        List<CentroDeCustoBO> Lista(IEnumerable<int> idsCentrosDeCustos);
        List<CentroDeCustoBO> Lista(string origem);
        CentroDeCustoBO Consulta(int idCentro);
        CentroDeCustoBO Consulta(string origem, int idOrigem);
        void Salva(CentroDeCustoBO centro);
        void Exclui(string origem, int idOrigem);
        void Exclui(int idCentroDeCusto);
    }
}
