/*
 * Declares listing of PrecoDeInsumoBO by conta contábil id, ano agrícola id and safra string, with
 * bulk save and bulk deletion of the same objects.
 */
using Domain.PlanejamentoAgricola;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IPrecoDeInsumoRepository
    {
        List<PrecoDeInsumoBO> ListaPrecos(int idContaContabil, int idAnoAgricola, string safra);

        void SalvaPrecos(IEnumerable<PrecoDeInsumoBO> precos);
        void ExcluiPrecos(IEnumerable<PrecoDeInsumoBO> precos);
    }
}
