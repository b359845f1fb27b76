/*
 * Declares the storage contract for PalletDaProducaoPackingBO and its nested CaixaPackingBO, with
 * separate header and detailed saves.
 */
using System.Collections.Generic;

using Domain.Packing;

namespace Domain.interfaces
{
    public interface IPalletDaProducaoPackingRepository
    {
        PalletDaProducaoPackingBO ConsultaPalletDaProducao(int idPallet);

        void SalvaPalletDaProducaoCabecalho(PalletDaProducaoPackingBO pallet);
        void SalvaPalletDaProducaoDetalhado(PalletDaProducaoPackingBO pallet);
        /// <summary>
        /// Returns a List&lt;int&gt;, sized by the count passed as numeroDeIds.
        /// </summary>
        List<int> GeraIdsDeNovasCaixas(int numeroDeIds);
        void ExcluiCaixasDoPallet(int idPallet);

        /// <summary>
        /// Takes a List&lt;int&gt; of caixa ids rather than an IEnumerable.
        /// </summary>
        List<PalletDaProducaoPackingBO.CaixaPackingBO> ListaCaixas(List<int> idsCaixas);
        List<PalletDaProducaoPackingBO.CaixaPackingBO> ListaCaixasDeEmbaladeira(int idEmbaladeira);
    }
}
