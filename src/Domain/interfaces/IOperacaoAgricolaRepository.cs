/*
 * Contract for OperacaoAgricolaBO records: CriaPool, a listing, and lookup, save and delete by int
 * id.
 */
using Domain.ControleAgricola;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IOperacaoAgricolaRepository
    {
        void CriaPool();
        List<OperacaoAgricolaBO> Lista();
        OperacaoAgricolaBO Consulta(int idOperacao);
        void SalvaOperacao(OperacaoAgricolaBO operacao);
        void ExcluiOperacao(int idOperacao);
    }
}
