/*
 * Storage for FolhaDePagamentoBO: list by companies and year-month or by ids, look up, save one or
 * many, and delete in batches. UpdateRootObjects is a separate batch write beside SalvaFolhas.
 */
using System.Collections.Generic;
using Domain.Financeiro;

namespace Domain.interfaces
{
  public interface IFolhaDePagamentoRepository
  {
    List<FolhaDePagamentoBO> ListaFolhas(IEnumerable<int> idsEmpresas, int ano, int mes);

    List<FolhaDePagamentoBO> ListaFolhas(IEnumerable<int> idsFolhas);

    FolhaDePagamentoBO ConsultaFolha(int idFolha);

    void SalvaFolha(FolhaDePagamentoBO folha);

    void SalvaFolhas(IEnumerable<FolhaDePagamentoBO> folhas);

    void UpdateRootObjects(IEnumerable<FolhaDePagamentoBO> folhas);

    void ExcluiFolhas(IEnumerable<int> idsFolhas);
  }
}
