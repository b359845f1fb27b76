/*
 * Storage for EntregaDeCompraBO, reachable from order items, a whole order or a purchase invoice.
 * Deletes are scoped to an invoice or a transport document. ListaTotaisEntreguesPorItemDeOrdem
 * returns per-item totals as DTOs rather than full entregas.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Compras;

namespace Domain.interfaces
{
  public interface IEntregaDeCompraRepository
  {
    List<TotalEntreguePorItemDeOrdemDeCompraDTO> ListaTotaisEntreguesPorItemDeOrdem(IEnumerable<int> idsItensDeOrdens);

    List<EntregaDeCompraBO> ListaEntregasDeItensDeOrdensDeCompras(IEnumerable<int> idsItensDeOrdens);

    List<EntregaDeCompraBO> ListaEntregasDeOrdemDeCompra(int idOrdem);    

    List<EntregaDeCompraBO> ListaEntregasDeNotaFiscalDeCompra(int idNota);
    
    void ExcluiEntregasDaNota(int idNota);

    void ExcluiEntregasDoConhecimentoDeTransporte(int idConhecimento);

    void Salva(EntregaDeCompraBO entrega);

    void Salva(IEnumerable<EntregaDeCompraBO> entregas);
  }
}
