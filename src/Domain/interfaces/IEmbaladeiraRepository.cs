/*
 * Storage for EmbaladeiraBO: a CriaPool call with no arguments, list all or by ids, look up, save,
 * and delete by one id.
 */
using System.Collections.Generic;
using Domain.Packing;

namespace Domain.interfaces
{
  public interface IEmbaladeiraRepository
  {
    void CriaPool();

    List<EmbaladeiraBO> ListaEmbaladeiras();

    List<EmbaladeiraBO> ListaEmbaladeiras(IEnumerable<int> idsEmbaladeiras);

    EmbaladeiraBO ConsultaEmbaladeira(int idEmbaladeira);

    void SalvaEmbaladeira(EmbaladeiraBO embaladeira);

    void ExcluiEmbaladeira(int idsEmbaladeiras);
  }
}
