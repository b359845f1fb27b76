/*
 * Declares saving a BudgetBO and deleting one by idBudget, with no read method.
 */
namespace Domain.interfaces
{
    using Domain.ContabilidadeGerencial;

    public interface IBudgetRepository
    {
        void SalvaBudget(BudgetBO budget);
        void ExcluiBudget(int idBudget);
    }
}
