/*
 * Contract to save one ExportacaoContabilBO and to delete exportations only as a collection of
 * ids.
 */
using System.Collections.Generic;
using Domain.ContabilidadeGerencial;

namespace Domain.interfaces
{
  public interface IExportacaoContabilRepository
  {
    void SalvaExportacao(ExportacaoContabilBO exportacao);

    void ExcluiExportacoes(IEnumerable<int> idsExportacoes);
  }
}
