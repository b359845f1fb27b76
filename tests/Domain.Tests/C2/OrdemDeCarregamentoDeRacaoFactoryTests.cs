/*
 * Checks that the loading-order factory copies farm and issuing user from a feed order and splits
 * each order item across its destined batches. An item without batches becomes a single line with
 * no batch.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Racoes;
using Xunit;
using Pedidos = DataTransfer.DTO.PedidosDeRacaoACarregarDTO;

namespace Domain.Tests.C2
{
	public class OrdemDeCarregamentoDeRacaoFactoryTests
	{
		[Fact]
		public void C2_53_ordem_reparte_cada_item_pelas_bateladas_destinadas()
		{
			var pedido = new Pedidos.Pedido
			{
				IdGranja = 2,
				Itens = new List<Pedidos.Item>
				{
					new Pedidos.Item { Id = 1, Quantidade = 10000 },
					new Pedidos.Item { Id = 2, Quantidade = 7000, BateladasDestinadas = new List<Pedidos.Item.BateladaDestinada>
					{
						new Pedidos.Item.BateladaDestinada { IdBatelada = 31, Quantidade = 4000 }, new Pedidos.Item.BateladaDestinada { IdBatelada = 32, Quantidade = 4000 }, new Pedidos.Item.BateladaDestinada { IdBatelada = 33, Quantidade = 4000 }
					} }
				}
			};

			// The second argument, 9, is expected back as the issuing user.
			var ordem = new OrdemDeCarregamentoDeRacaoFactory().CriaOrdem(pedido, 9);

			Assert.Equal((2, 9), (ordem.IdGranja, ordem.IdUsuarioDeEmissao));
			// Item 1 has no batches, so it stays whole as 10000 with a null batch. Item 2 holds
			// 7000, but each batch takes up to 4000: batch 31 gets 4000, batch 32 gets the
			// remaining 3000, and batch 33 gets no line.
			Assert.Equal(new[] { (1, (int?)null, 10000m), (2, 31, 4000m), (2, 32, 3000m) }, ordem.Itens.Select(i => (i.IdItemDePedido, i.IdBatelada, i.Quantidade)));
		}
	}
}
