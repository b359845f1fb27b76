/*
 * Lists CreditoDeContaAReceberDTO records for one or several ids; CarregaPool takes no arguments
 * and returns nothing, so it only has side effects.
 */
using System.Collections.Generic;
using DataTransfer.DTO;

namespace Domain.interfaces
{
  public interface ICreditoDeContaAReceberRepository
  {
    void CarregaPool();

    List<CreditoDeContaAReceberDTO> ListaCreditosDeContasAReceber(IEnumerable<int> idsContasAReceber);

    List<CreditoDeContaAReceberDTO> ListaCreditosDeContaAReceber(int idContaAReceber);
  }
}
