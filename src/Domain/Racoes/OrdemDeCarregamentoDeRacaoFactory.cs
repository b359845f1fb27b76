/*
 * Turns one pending feed order into a loading order dated today, for the order's farm and the
 * issuing user. Each order item without assigned batches becomes a single line for its whole
 * quantity. An item with batches is split across them in their given order, and each line takes
 * the smaller of the remaining quantity and the batch's quantity.
 */
using DataTransfer.DTO;
using System;
using System.Linq;

namespace Domain.Racoes
{
    public class OrdemDeCarregamentoDeRacaoFactory
    {
        public OrdemDeCarregamentoDeRacaoBO CriaOrdem(PedidosDeRacaoACarregarDTO.Pedido pedido, int idUsuario)
        {
            OrdemDeCarregamentoDeRacaoBO nova = new OrdemDeCarregamentoDeRacaoBO()
            {
                DataDeEmissao = DateTime.Today,
                IdGranja = pedido.IdGranja,
                IdUsuarioDeEmissao = idUsuario
            };
            foreach (PedidosDeRacaoACarregarDTO.Item  item in pedido.Itens)
            {
                if ((item.BateladasDestinadas == null || !item.BateladasDestinadas.Any()))
                {
                    var novoItem = new OrdemDeCarregamentoDeRacaoBO.Item()
                    {
                        IdItemDePedido = item.Id,
                        Quantidade = item.Quantidade
                    };
                    nova.AdicionaItem(novoItem);
                }
                else
                {
                    foreach (var batelada in item.BateladasDestinadas)
                    {
                        var novoItem = new OrdemDeCarregamentoDeRacaoBO.Item()
                        {
                            IdBatelada = batelada.IdBatelada,
                            IdItemDePedido = item.Id,
                            Quantidade =Math.Min(item.Quantidade, batelada.Quantidade)
                        };
                        nova.AdicionaItem(novoItem);
                        // The DTO item's Quantidade is reduced in place, so after the call it
                        // holds the part not covered by batches. Example: 30 against batches of 20
                        // and 15 gives lines of 20 and 10, leaves 0 and stops before any further
                        // batch.
                        item.Quantidade -= novoItem.Quantidade;
                        if (item.Quantidade <= 0)
                            break;
                    }
                }
            }

            return nova;
        }
    }
}
