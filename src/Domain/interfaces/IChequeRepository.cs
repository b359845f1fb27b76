/*
 * Declares the contract for ChequeBO per conta corrente: list its numbers, list quantidade cheques
 * starting at numeroInicial, fetch by id, and save one or many.
 */
namespace Domain.interfaces
{
    using Domain.Financeiro;
    using System.Collections.Generic;

    public interface IChequeRepository
    {
        List<int> ListaNumeros(int idContaCorrente);
        List<ChequeBO> Lista(int idContaCorrente, int numeroInicial, int quantidade);
        ChequeBO Consulta(int idCheque);
        void Salva(ChequeBO cheque);
        void Salva(IEnumerable<ChequeBO> cheques);
    }
}
