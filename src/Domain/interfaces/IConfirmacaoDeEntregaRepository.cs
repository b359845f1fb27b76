/*
 * Declares the contract for ConfirmacaoDeEntregaBO: list by a set of nota ids, fetch by its own id
 * or by one nota, save one, and delete by id.
 */
namespace Domain.interfaces
{
    using Domain.Vendas;
    using System.Collections.Generic;

    public interface IConfirmacaoDeEntregaRepository
    {
        List<ConfirmacaoDeEntregaBO> ListaConfirmacoesDasNotas(IEnumerable<int> idsNotas);
        ConfirmacaoDeEntregaBO ConsultaConfirmacao(int idConfirmacao);
        ConfirmacaoDeEntregaBO ConsultaConfirmacaoDaNota(int idNota);
        void SalvaConfirmacao(ConfirmacaoDeEntregaBO confirmacao);
        void ExcluiConfirmacao(int id);
    }
}
