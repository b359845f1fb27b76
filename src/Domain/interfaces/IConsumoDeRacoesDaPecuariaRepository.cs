/*
 * Declares the contract for ConsumoDeRacoesDaPecuariaBO: list by ids, fetch one, save one, and
 * delete several by ids.
 */
namespace Domain.interfaces
{
    using Domain.Pecuaria;
    using System.Collections.Generic;

    public interface IConsumoDeRacoesDaPecuariaRepository
    {
        List<ConsumoDeRacoesDaPecuariaBO> ListaConsumos(IEnumerable<int> idsConsumos);
        ConsumoDeRacoesDaPecuariaBO ConsultaConsumo(int idConsumo);
        void SalvaConsumo(ConsumoDeRacoesDaPecuariaBO consumo);
        void ExcluiConsumos(IEnumerable<int> idsConsumos);
    }
}
