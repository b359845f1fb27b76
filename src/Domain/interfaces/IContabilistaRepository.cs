/*
 * Storage for ContabilistaBO: list all, and look up, save or delete one by integer id.
 */
using Domain.IRPF;
using System.Collections.Generic;

namespace Domain.interfaces
{
  public interface IContabilistaRepository
  {
    List<ContabilistaBO> ListaContabilistas();

    ContabilistaBO ConsultaContabilista(int idContabilista);

    void SalvaContabilista(ContabilistaBO contabilista);

    void ExcluiContabilista(int idContabilista);
  }
}
