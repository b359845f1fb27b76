/*
 * Checks that CategoriaDeFinanciamentoBO.Atualiza copies the name and timestamp from a DTO onto a
 * new business object.
 */
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;

namespace Domain.Tests.C5
{
	public class CategoriaDeFinanciamentoBOTests
	{
		[Fact]
		public void C5_40_Atualiza_copia_nome_e_timestamp()
		{
			var categoria = new CategoriaDeFinanciamentoBO();
			categoria.Atualiza(new CategoriaDeFinanciamentoDTO { Nome = "Custeio", TimeStamp = new byte[] { 1, 2 } });

			Assert.Equal("Custeio", categoria.Nome);
			// xUnit compares the arrays by content, so either a copy or the same instance passes.
			Assert.Equal(new byte[] { 1, 2 }, categoria.TimeStamp);
		}
	}
}
