/*
 * Declares fetch, save and delete for ConferenciaDePesagemDeIngredientesParaRacaoBO, with fetch
 * and delete keyed by integer id.
 */
namespace Domain.interfaces
{
    using Domain.Racoes;

    public interface IConferenciaDePesagemDeIngredientesParaRacaoRepository
    {
        ConferenciaDePesagemDeIngredientesParaRacaoBO ConsultaConferencia(int idConferencia);
        void SalvaConferencia(ConferenciaDePesagemDeIngredientesParaRacaoBO conferencia);
        void ExcluiConferencia(int idConferencia);
    }
}
