/*
 * Declares an empty business object that adds nothing to BasicBO.
 */
namespace Domain.Racoes
{
    public class ConferenciaDePesagemDeIngredientesParaRacaoBO : BasicBO
    {
    }
}
