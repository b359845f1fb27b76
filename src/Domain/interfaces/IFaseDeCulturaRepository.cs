/*
 * Contract with a CriaPool call that takes no arguments and a FaseDeCulturaBO lookup by id.
 */
using Domain.PlanejamentoAgricola;

namespace Domain.interfaces
{
  public interface IFaseDeCulturaRepository
  {
    void CriaPool();

    FaseDeCulturaBO ConsultaFase(int idFase);
  }
}
