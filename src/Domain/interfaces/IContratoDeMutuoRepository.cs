/*
 * Contract to fetch a ContratoDeMutuoBO by two ids, cedente first and favorecido second.
 */
using Domain.Financeiro;

namespace Domain.interfaces
{
  public interface IContratoDeMutuoRepository
  {
    ContratoDeMutuoBO ConsultaContrato(int idCedente, int idFavorecido);
  }
}
