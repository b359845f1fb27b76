/*
 * Contract with a CriaPool call that takes no arguments, GranjaBO lookup and listing, and the
 * CentroDeCustoBO list of one granja.
 */
using System.Collections.Generic;
using Domain.Racoes;
using Domain.ContabilidadeGerencial;

namespace Domain.interfaces
{
  public interface IGranjaRepository
  {
    void CriaPool();

    GranjaBO ConsultaGranja(int idGranja);

    List<GranjaBO> ListaGranjas();

    List<GranjaBO> ListaGranjas(IEnumerable<int> idsGranjas);
    
    List<CentroDeCustoBO> ListaCentrosDeCustos(int idGranja);
  }
}
