/*
 * Declares the contract for ApropriacaoDoBudgetBO, keyed by an origem string plus one or many
 * idOrigem values. Delete works either on a loaded object or on origem with an id set.
 */
namespace Domain.interfaces
{
    using Domain.ContabilidadeGerencial;
    using System.Collections.Generic;

    public interface IApropriacaoDoBudgetRepository
    {
        List<ApropriacaoDoBudgetBO> Lista(string origem, IEnumerable<int> idsOrigens);
        ApropriacaoDoBudgetBO Consulta(string origem, int idOrigem);
        void Salva(ApropriacaoDoBudgetBO apropriacao);
        void Exclui(ApropriacaoDoBudgetBO apropriacao);
        void Exclui(string origem, IEnumerable<int> idsOrigens);
    }
}
