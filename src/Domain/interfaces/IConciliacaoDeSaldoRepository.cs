/*
 * Declares the contract for ConciliacaoDeSaldoBO: fetch by id or the latest of a conta corrente,
 * save one, and delete by id.
 */
namespace Domain.interfaces
{
    using Domain.Financeiro;

    public interface IConciliacaoDeSaldoRepository
    {
        ConciliacaoDeSaldoBO ConsultaConciliacao(int idConciliacao);
        ConciliacaoDeSaldoBO ConsultaUltimaConciliacaoDaConta(int idContaCorrente);
        void SalvaConciliacao(ConciliacaoDeSaldoBO conciliacao);
        void ExcluiConciliacao(int idConciliacao);
    }
}
