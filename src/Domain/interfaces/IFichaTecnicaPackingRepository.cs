/*
 * Storage for FichaTecnicaPackingBO: list all or by ids, look up, save and delete by id.
 */
using System.Collections.Generic;
using Domain.Packing;

namespace Domain.interfaces
{
  public interface IFichaTecnicaPackingRepository
  {
    List<FichaTecnicaPackingBO> ListaFichas();

    List<FichaTecnicaPackingBO> ListaFichas(IEnumerable<int> idsFichas);

    FichaTecnicaPackingBO ConsultaFicha(int idFicha);

    void SalvaFicha(FichaTecnicaPackingBO ficha);

    void ExcluiFicha(int idFicha);
  }
}
