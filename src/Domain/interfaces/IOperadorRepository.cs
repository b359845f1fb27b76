/*
 * Contract for OperadorBO records: CriaPool, a listing, lookup by id, save, and deletion of a set
 * of ids.
 */
using Domain.ControleAgricola;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IOperadorRepository
    {
        void CriaPool();
        List<OperadorBO> ListaOperadores();
        OperadorBO ConsultaOperador(int idOperador);
        void SalvaOperador(OperadorBO operador);
        void ExcluiOperadores(IEnumerable<int> idsOperadores);
    }
}
