/*
 * Storage for EntradaDeMateriaPrimaPackingBO: list all or by ids, look up and save one, and delete
 * either one id or a collection of ids.
 */
using System.Collections.Generic;
using Domain.Packing;

namespace Domain.interfaces
{
  public interface IEntradaDeMateriaPrimaPackingRepository
  {
    List<EntradaDeMateriaPrimaPackingBO> ListaEntradas();

    List<EntradaDeMateriaPrimaPackingBO> ListaEntradas(IEnumerable<int> idsEntradas);

    EntradaDeMateriaPrimaPackingBO ConsultaEntrada(int idEntrada);

    void SalvaEntrada(EntradaDeMateriaPrimaPackingBO entrada);

    void ExcluiEntradas(IEnumerable<int> idsEntradas);

    void ExcluiEntrada(int idEntrada);
  }
}
