/*
 * Contract for MedicaoDeServicoBO records, listed by an id set or by ordem de compra id. It also
 * offers lookup, save, and delete by one id or many.
 */
using Domain.Compras;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IMedicaoDeServicoRepository
    {
        MedicaoDeServicoBO ConsultaMedicao(int idMedicao);
        List<MedicaoDeServicoBO> ListaMedicoes(IEnumerable<int> idsMedicoes);
        List<MedicaoDeServicoBO> ListaMedicoesDeOrdemDeCompra(int idOrdem);
        void SalvaMedicao(MedicaoDeServicoBO medicao);
        void ExcluiMedicao(int idMedicao);
        void ExcluiMedicoes(IEnumerable<int> idsMedicoes);
    }
}
