/*
 * Declares one lookup, ConsultaUltimoValor, returning a ValorDeMoedaBO by integer id.
 */
using Domain.Financeiro;

namespace Domain.interfaces
{
    public interface IValorDeMoedaRepository
    {
        ValorDeMoedaBO ConsultaUltimoValor(int idMoeda);
    }
}
