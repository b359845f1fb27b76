/*
 * Declares save and lookup by id for BalancaBO.
 */
namespace Domain.interfaces
{
    using Domain.Estoques;

    public interface IBalancaRepository
    {
        void SalvaBalanca(BalancaBO balanca);
        BalancaBO ConsultaBalanca(int idBalanca);
    }
}
