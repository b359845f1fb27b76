/*
 * Checks that Atualiza derives the per-area cost and the total cost from the coefficient, price
 * and crop area, and copies the ids.
 */
using Domain.PlanejamentoAgricola;
using Xunit;
using static DataTransfer.DTO.CustosVariaveisDTO;

namespace Domain.Tests.C2
{
	public class CustoVariavelDeLavouraBOTests
	{
		[Fact]
		public void C2_45_custo_por_area_e_total_pelo_coeficiente_e_preco()
		{
			var custo = new CustoVariavelDeLavouraBO();
			// 2.5×3.333 = 8.3325, so the cost per area is 8.33. The total uses the unrounded
			// figure: 8.3325×120.5 = 1004.06625, which gives 1004.07, not 8.33×120.5 = 1003.77.
			custo.Atualiza(new ItemDTO { IdLavoura = 8, AreaDaLavoura = 120.5m }, new ColunaDTO { IdItemDeEstoque = 30, Preco = 3.333m }, 2.5m, 610, 4);
			Assert.Equal((8.33m, 1004.07m, 3.333m, 1, 30, 8, 610, 4), (custo.CustoPorUnidadeDeArea, custo.CustoVariavelTotal, custo.PrecoDeCompra, custo.NumeroDeAplicacoes, custo.IdItemDeEstoque.Value, custo.IdLavoura, custo.IdContaContabil, custo.IdVersao));
		}
	}
}
