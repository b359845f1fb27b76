/*
 * Declares ConsultaVariedade, which returns a VariedadeBO for an integer id.
 */
using Domain.PlanejamentoAgricola;

namespace Domain.interfaces
{
    public interface IVariedadeRepository
    {
        VariedadeBO ConsultaVariedade(int idVariedade);
    }
}
