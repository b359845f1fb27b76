/*
 * Contract for a JustificativaDeDiferencaDePesagemBO keyed by pesagem id. It is looked up and
 * deleted by that same pesagem id, not by its own id.
 */
using Domain.Estoques;

namespace Domain.interfaces
{
    public interface IJustificativaDeDiferencaDePesagemRepository
    {
        JustificativaDeDiferencaDePesagemBO ConsultaJustificativaDaPesagem(int idPesagem);
        void SalvaJustificativa(JustificativaDeDiferencaDePesagemBO justificativa);
        void ExcluiJustificativa(int idPesagem);
    }
}
