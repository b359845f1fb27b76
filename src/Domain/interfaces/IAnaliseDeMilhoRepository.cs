/*
 * Declares the contract for AnaliseDeMilhoBO: fetch one by id, save one, and delete several by
 * passing their ids together.
 */
namespace Domain.interfaces
{
    using Domain.Graos;
    using System.Collections.Generic;

    public interface IAnaliseDeMilhoRepository
    {
        AnaliseDeMilhoBO ConsultaAnalise(int idAnalise);
        void SalvaAnalise(AnaliseDeMilhoBO analise);
        void ExcluiAnalises(IEnumerable<int> idsAnalises);
    }
}
