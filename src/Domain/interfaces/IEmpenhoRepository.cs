/*
 * Returns an EmpenhoBO and its SumarioDeComprasPorEmpenhoDTO, each for one empenho id.
 */
using Domain.Compras;
using DataTransfer.DTO;

namespace Domain.interfaces
{
  public interface IEmpenhoRepository
  {
    EmpenhoBO ConsultaEmpenho(int idEmpenho);

    SumarioDeComprasPorEmpenhoDTO ConsultaSumarioDeCompras(int idEmpenho);
  }
}
