/*
 * Contract to save EventoBO records one at a time or in a batch, and to list the unprocessed ones.
 */
using System.Collections.Generic;
using Domain.Evento;
using DataTransfer.DTO;

namespace Domain.interfaces
{
  public interface IEventoRepository
  {
    void SalvaEvento(EventoBO evento);

    void SalvaEventos(IEnumerable<EventoBO> eventos);

    List<EventoBO> ListaEventosNaoProcessados();
  }
}
