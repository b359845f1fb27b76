/*
 * Groups PedidoDeRacao orders in a list and offers pass-through Add, Insert and Remove, a summed
 * total and FindOrCreate. Pedidos has no initializer, so it must be assigned before any member is
 * used.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace Domain.dto
{
    public class PedidosComSaldoAEmbarcarDTO
    {
        public List<PedidoDeRacao> Pedidos { get; set; }
        public decimal QuantidadeTotal
        {
            get
            {
                // Recomputed on every read: one order with item quantities 2 and 3 plus another
                // with 5 gives 10, and an empty list gives 0.
                decimal quantidade = 0;
                foreach (var p in Pedidos)
                {
                    quantidade += p.Itens.Sum(i => i.QuantidadeAjustada);
                }
                return quantidade;
            }
        }
        public void Add(PedidoDeRacao pedido)
        {
            Pedidos.Add(pedido);
        }
        public void Insert(int index, PedidoDeRacao pedido)
        {
            Pedidos.Insert(index, pedido);
        }
        public void Remove(PedidoDeRacao pedido)
        {
            Pedidos.Remove(pedido);
        }
        /// <summary>
        /// Returns the first order with that Id. Otherwise it appends a new order with an empty
        /// item list, so a repeat call returns that same object.
        /// </summary>
        public PedidoDeRacao FindOrCreate(int idPedido, int idGranja, string nomeDaGranja)
        {
            var pedido = Pedidos.FirstOrDefault(p => p.Id == idPedido);
            if (pedido != null)
            {
                return pedido;
            }
            pedido = new PedidoDeRacao
            {
                Id = idPedido,
                IdGranja = idGranja,
                NomeDaGranja = nomeDaGranja
            };
            pedido.Itens = new System.ComponentModel.BindingList<ItemDePedidoDeRacao>();
            Pedidos.Add(pedido);
            return pedido;
        }
    }
}
