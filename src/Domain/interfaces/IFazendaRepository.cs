/*
 * Contract with a CriaPool call that takes no arguments, a FazendaBO lookup by id, and a full
 * list.
 */
using System.Collections.Generic;
using Domain.PlanejamentoAgricola;

namespace Domain.interfaces
{
  public interface IFazendaRepository
  {
    void CriaPool();

    FazendaBO ConsultaFazenda(int idFazenda);

    List<FazendaBO> ListaFazendas();
  }
}
