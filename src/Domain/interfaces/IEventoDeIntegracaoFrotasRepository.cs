/*
 * Contract to save one EventoDeIntegracaoFrotasBO and to list the events not yet processed.
 */
using System.Collections.Generic;
using Domain.Frotas;
using DataTransfer.DTO;

namespace Domain.interfaces
{
  public interface IEventoDeIntegracaoFrotasRepository
  {    
    void SalvaEvento(EventoDeIntegracaoFrotasBO evento);

    List<EventoDeIntegracaoFrotasBO> ListaEventosNaoProcessados();
  }
}
