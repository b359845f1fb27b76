/*
 * Declares fetch, save and delete for BeneficiamentoBO, with fetch and delete keyed by integer id.
 */
namespace Domain.interfaces
{
    using Domain.Estoques;
    public interface IBeneficiamentoRepository
    {
        BeneficiamentoBO ConsultaBeneficiamento(int idBeneficiamento);
        void SalvaBeneficiamento(BeneficiamentoBO beneficiamento);
        void ExcluiBeneficiamento(int idBeneficiamento);
    }
}
