/*
 * Checks that FindOrCreate returns the existing order for a repeated id and that QuantidadeTotal
 * sums QuantidadeAjustada over every item of every listed order.
 */
using System.Collections.Generic;
using Domain.dto;
using Domain.entity;
using Xunit;

namespace Domain.Tests
{
	public class PedidosComSaldoAEmbarcarDTOTests
	{
		[Fact]
		public void C0_44_agrupa_pedidos_por_id_e_soma_a_quantidade_ajustada()
		{
			var dto = new PedidosComSaldoAEmbarcarDTO { Pedidos = new List<PedidoDeRacao>() };

			var pedido = dto.FindOrCreate(10, 3, "Granja Sul");
			pedido.Itens.Add(new ItemDePedidoDeRacao { QuantidadeAjustada = 1500m });
			// Id 10 again yields the first order, so this item joins it and the list stays at two
			// orders.
			dto.FindOrCreate(10, 3, "Granja Sul").Itens.Add(new ItemDePedidoDeRacao { QuantidadeAjustada = 250.5m });
			var outro = dto.FindOrCreate(11, 4, "Granja Norte");
			outro.Itens.Add(new ItemDePedidoDeRacao { QuantidadeAjustada = 700m });

			Assert.Equal(2, dto.Pedidos.Count);
			Assert.Equal("Granja Sul", pedido.NomeDaGranja);
			Assert.Equal(3, pedido.IdGranja);
			// 1500 + 250.5 + 700 = 2450.5, and removing the Norte order leaves 1750.5.
			Assert.Equal(2450.5m, dto.QuantidadeTotal);

			dto.Remove(outro);
			Assert.Equal(1750.5m, dto.QuantidadeTotal);
		}
	}
}
