/*
 * Storage for IbsCbsBO in which lookup and delete work either by its own id or by an origem string
 * plus an origin id.
 */
using Domain.Vendas;
using System;

namespace Domain.interfaces
{
  public interface IIbsCbsRepository
  {
    IbsCbsBO ConsultaIbsCbs(int idIbsCbs);

    IbsCbsBO ConsultaIbsCbs(String origem, int idOrigem);

    void SalvaIbsCbs(IbsCbsBO ibsCbs);

    void ExcluiIbsCbs(int idIbsCbs);

    void ExcluiIbsCbs(String origem, int idOrigem);
  }
}
