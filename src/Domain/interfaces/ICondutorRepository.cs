/*
 * Declares the contract for CondutorBO: list all, fetch by id, save one, and delete one or several
 * by id.
 */
namespace Domain.interfaces
{
    using Domain.Vendas;
    using System.Collections.Generic;

    public interface ICondutorRepository
    {
        List<CondutorBO> ListaCondutores();
        CondutorBO ConsultaCondutor(int idCondutor);
        void SalvaCondutor(CondutorBO condutor);
        void ExcluiCondutor(int idCondutor);
        void ExcluiCondutores(IEnumerable<int> idsCondutores);
    }
}
