/*
 * Saves an ExportacaoEFDDTO, which is a DTO rather than a BO, and deletes exportations in batches
 * of ids.
 */
using DataTransfer.DTO;
using System.Collections.Generic;

namespace Domain.interfaces
{
  public interface IExportacaoEFDRepository
  {
    void SalvaExportacao(ExportacaoEFDDTO exportacao);

    void ExcluiExportacoes(IEnumerable<int> idsExportacoes);
  }
}
