/*
 * Declares fetch, save and delete for ConfirmacaoDeEntregaPackingBO, with fetch and delete keyed
 * by integer id.
 */
namespace Domain.interfaces
{
    using Domain.Packing;

    public interface IConfirmacaoDeEntregaPackingRepository
    {
        ConfirmacaoDeEntregaPackingBO ConsultaConfirmacaoDeEntrega(int idConfirmacao);
        void SalvaConfirmacaoDeEntrega(ConfirmacaoDeEntregaPackingBO confirmacao);
        void ExcluiConfirmacao(int idConfirmacao);
    }
}
