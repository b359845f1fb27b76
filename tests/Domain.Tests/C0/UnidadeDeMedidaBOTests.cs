/*
 * Checks that Atualiza copies each filled DTO property onto the unit of measure, with Id left out
 * of the comparison.
 */
using DataTransfer.DTO;
using Domain.Estoques;
using Xunit;

namespace Domain.Tests.C0
{
	public class UnidadeDeMedidaBOTests
	{
		[Fact]
		public void C0_52_atualiza_a_unidade_de_medida()
		{
			var dto = Fakes.Preenchido<UnidadeDeMedidaDTO>();
			var bo = new UnidadeDeMedidaBO();
			bo.Atualiza(dto);
			Fakes.Copiou(dto, bo, "Id");
		}
	}
}
