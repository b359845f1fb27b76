/*
 * Storage for EventoDeFolhaDePagamentoBO: list all, look up and save one, and delete only in
 * batches of ids.
 */
using System.Collections.Generic;
using Domain.Financeiro;

namespace Domain.interfaces
{
  public interface IEventoDeFolhaDePagamentoRepository
  {
    List<EventoDeFolhaDePagamentoBO> ListaEventos();

    EventoDeFolhaDePagamentoBO ConsultaEvento(int idEvento);

    void SalvaEvento(EventoDeFolhaDePagamentoBO evento);

    void ExcluiEventos(IEnumerable<int> idsEventos);
  }
}
