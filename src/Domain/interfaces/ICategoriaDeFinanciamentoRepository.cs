/*
 * Declares fetch, save and delete for CategoriaDeFinanciamentoBO, with fetch and delete keyed by
 * integer id.
 */
namespace Domain.interfaces
{
    using Domain.Financeiro;

    public interface ICategoriaDeFinanciamentoRepository
    {
        CategoriaDeFinanciamentoBO ConsultaCategoria(int idCategoria);
        void SalvaCategoria(CategoriaDeFinanciamentoBO categoria);
        void ExcluiCategoria(int idCategoria);
    }
}
