/*
 * Storage for ContratoDeVendaDeGraosBO: look up, save and delete, plus lists of the nested
 * CargaExpedida and CargaConfirmada records for one contract id.
 */
using System.Collections.Generic;
using Domain.Vendas;

namespace Domain.interfaces
{
  public interface IContratoDeVendaDeGraosRepository
  {
    ContratoDeVendaDeGraosBO Consulta(int idContrato);

    List<ContratoDeVendaDeGraosBO.CargaExpedida> ListaCargasExpedidas(int idContrato);

    List<ContratoDeVendaDeGraosBO.CargaConfirmada> ListaCargasConfirmadas(int idContrato);

    void Salva(ContratoDeVendaDeGraosBO contrato);

    void Exclui(int idContrato);
  }
}
