/*
 * Saves an ExportacaoIRPFDTO and deletes exportations in batches of ids; it offers no lookup.
 */
using Domain.IRPF;
using DataTransfer.DTO;
using System.Collections.Generic;

namespace Domain.interfaces
{
  public interface IExportacaoIRPFRepository
  {
    void SalvaExportacao(ExportacaoIRPFDTO exportacao);

    void ExcluiExportacoes(IEnumerable<int> idsExportacoes);
  }
}
