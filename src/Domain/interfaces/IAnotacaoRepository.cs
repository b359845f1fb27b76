/*
 * Declares fetch, save and delete for AnotacaoBO, with fetch and delete keyed by integer id.
 */
namespace Domain.interfaces
{
    using Domain.Anotacoes;

    public interface IAnotacaoRepository
    {
        AnotacaoBO ConsultaAnotacao(int idAnotacao);
        void SalvaAnotacao(AnotacaoBO anotacao);
        void ExcluiAnotacao(int idAnotacao);
    }
}
