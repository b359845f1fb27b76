/*
 * Returns HistoricoDeHorimetroOdometroBO records for a list of fixed-asset item ids, or the record
 * of one item.
 */
using System.Collections.Generic;
using Domain.Imobilizado;

namespace Domain.interfaces
{
  public interface IHistoricoDeHorimetroOdometroRepository
  {
    List<HistoricoDeHorimetroOdometroBO> ListaHistoricos(List<int> idsItensDeImobilizado);

    HistoricoDeHorimetroOdometroBO ConsultaHistorico(int idItemDeImobilizado);
  }  
}
