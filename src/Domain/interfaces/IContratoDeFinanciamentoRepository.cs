/*
 * Storage for ContratoDeFinanciamentoBO: look up one or list several by id, save one or a batch,
 * and delete by id.
 */
using System.Collections.Generic;
using Domain.Financeiro;

namespace Domain.interfaces
{
  public interface IContratoDeFinanciamentoRepository
  {
    ContratoDeFinanciamentoBO ConsultaContrato(int idContrato);

    List<ContratoDeFinanciamentoBO> ListaContratos(IEnumerable<int> idsContratos);

    void SalvaContrato(ContratoDeFinanciamentoBO contrato);

    void SalvaContratos(IEnumerable<ContratoDeFinanciamentoBO> contratos);

    void ExcluiContrato(int idContrato);
  }
}
