/*
 * Storage for ContaDoBudgetBO: list all, look up and save one, and delete either one id or a batch
 * of ids.
 */
using System.Collections.Generic;
using Domain.ContabilidadeGerencial;

namespace Domain.interfaces
{
  public interface IContaDoBudgetRepository
  {
    List<ContaDoBudgetBO> ListaContas();

    ContaDoBudgetBO ConsultaConta(int idConta);

    void SalvaConta(ContaDoBudgetBO conta);

    void ExcluiConta(int idConta);

    void ExcluiContas(IEnumerable<int> idsContas);
  }
}
