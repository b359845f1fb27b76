/*
 * Declares the storage contract for ParametroDeFolhaDePagamentoBO: lookup by its own id or by a
 * conta contábil id, a save, and deletion by id.
 */
using Domain.Financeiro;

namespace Domain.interfaces
{
    public interface IParametroDeFolhaDePagamentoRepository
    {
        ParametroDeFolhaDePagamentoBO ConsultaParametro(int id);
        ParametroDeFolhaDePagamentoBO ConsultaParametroDeContaContabil(int idContaContabil);

        void SalvaParametro(ParametroDeFolhaDePagamentoBO parametro);
        void ExcluiParametro(int id);
    }
}
