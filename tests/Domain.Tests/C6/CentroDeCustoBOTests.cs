/*
 * Checks that CentroDeCustoBO.Atualiza builds a cost center from a livestock location.
 */
using System;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Pecuaria;
using Domain.Vendas;
using Xunit;

namespace Domain.Tests.C6
{
	public class CentroDeCustoBOTests
	{
		[Fact]
		public void C6_17_CentroDeCusto_Atualiza_a_partir_do_local_de_pecuaria()
		{
			var local = new LocalDePecuariaBO { Id = 12, Ativo = true, Capacidade = 300, IdItemDeEstoque = 5, IdUnidadeDeMedidaDaCapacidade = 2, IdUnidadeDeNegocio = 3, Nome = "Piquete 1" };
			var centro = new CentroDeCustoBO();
			centro.Atualiza(local);
			// The integer capacity 300 comes back as 300m and the location's Id becomes IdOrigem.
			// Origem and Tipo are fixed texts for this kind of source.
			Assert.Equal(new object[] { true, 300m, 5, 12, 2, 3, "Piquete 1", "Local de pecuária", "Produtivo" },
				new object[] { centro.Ativo, centro.Capacidade, centro.IdItemDeEstoque, centro.IdOrigem, centro.IdUnidadeDeMedida, centro.IdUnidade, centro.Nome, centro.Origem, centro.Tipo });
		}
	}
}
