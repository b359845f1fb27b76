/*
 * Declares the contract for AtivacaoDeCustosBO: list by ano agrícola and cultura ids or by
 * explicit ids, save one, and delete a batch passed as loaded objects rather than ids.
 */
namespace Domain.interfaces
{
    using Domain.ContabilidadeGerencial;
    using System.Collections.Generic;

    public interface IAtivacaoDeCustosRepository
    {
        List<AtivacaoDeCustosBO> ListaAtivacoes(int idAnoAgricola, int idCultura);
        List<AtivacaoDeCustosBO> ListaAtivacoes(IEnumerable<int> idsAtivacoes);
        void SalvaAtivacao(AtivacaoDeCustosBO ativacao);
        void ExcluiAtivacoes(IEnumerable<AtivacaoDeCustosBO> ativacoes);
    }
}
