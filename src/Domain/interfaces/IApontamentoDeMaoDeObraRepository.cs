/*
 * Declares the contract for ApontamentoDeMaoDeObraBO: fetch one by id, save one, and delete a
 * group by their ids in one call.
 */
namespace Domain.interfaces
{
    using Domain.ControleAgricola;
    using System.Collections.Generic;

    public interface IApontamentoDeMaoDeObraRepository
    {
        ApontamentoDeMaoDeObraBO ConsultaApontamento(int idApontamento);
        void SalvaApontamento(ApontamentoDeMaoDeObraBO apontamento);
        void ExcluiApontamentos(IEnumerable<int> idsApontamentos);
    }
}
