/*
 * Contract to save an OrcamentoBO or delete one by its int id.
 */
using Domain.ContabilidadeGerencial;

namespace Domain.interfaces
{
    public interface IOrcamentoRepository
    {
        void SalvaOrcamento(OrcamentoBO orcamento);
        void ExcluiOrcamento(int idOrcamento);
    }
}
