/*
 * Declares CriaPool, which takes no arguments, and lookup of BancoBO by id.
 */
namespace Domain.interfaces
{
    using Domain.Financeiro;

    public interface IBancoRepository
    {
        void CriaPool();
        BancoBO Consulta(int idBanco);
    }
}
