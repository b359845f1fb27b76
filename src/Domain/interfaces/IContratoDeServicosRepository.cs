/*
 * Exposes service contracts in three shapes: a proxy list for an id list, a DTO by id, and a
 * ContratoDeServicosBO by id, plus delete.
 */
using System.Collections.Generic;
using Domain.Servicos;
using DataTransfer.DTO;
using DataTransfer.Proxy;

namespace Domain.interfaces
{
  public interface IContratoDeServicosRepository
  {
    List<ContratoDeServicosProxy> ListaContratosAtivosProxy(List<int> ids);

    ContratoDeServicosDTO Consulta(int id);

    ContratoDeServicosBO ConsultaContrato(int idContrato);

    void Exclui(int idContrato);
  }
}
