/*
 * Contract for LoteDeEstoqueBO records. CarregaPool has a parameterless form and a form taking
 * stock item ids, the same argument ListaLotes takes.
 */
using System.Collections.Generic;
using Domain.ContabilidadeGerencial;

namespace Domain.interfaces
{
    public interface ILoteDeEstoqueRepository
    {
        void CarregaPool();
        void CarregaPool(IEnumerable<int> idsItensDeEstoque);
        LoteDeEstoqueBO ConsultaLote(int idLote);
        List<LoteDeEstoqueBO> ListaLotes(IEnumerable<int> idsItensDeEstoque);
        void SalvaLote(LoteDeEstoqueBO lote);
        void ExcluiLote(int idLote);
    }
}
