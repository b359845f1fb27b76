/*
 * Declares the storage contract for PedidoDeVendaBO: a single lookup by id, listing and deletion
 * by id sequences, and a save.
 */
using Domain.Vendas;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IPedidoDeVendaRepository
    {
        PedidoDeVendaBO ConsultaPedido(int idPedido);
        List<PedidoDeVendaBO> ListaPedidos(IEnumerable<int> idsPedidos);
        void SalvaPedido(PedidoDeVendaBO pedido);
        void ExcluiPedidos(IEnumerable<int> idsPedidos);
    }
}
