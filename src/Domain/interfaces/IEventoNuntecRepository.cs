/*
 * Contract to save an EventoNuntecBO and to fetch the latest one for an origem string.
 */
using System;
using Domain.Nuntec;

namespace Domain.interfaces
{
  public interface IEventoNuntecRepository
  {
    EventoNuntecBO ConsultaUltimoEvento(String origem);

    void SalvaEvento(EventoNuntecBO evento);
  }
}
