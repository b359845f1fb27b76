/*
 * Checks that EquivalenciaFornecedorBO.Atualiza copies the supplier, class, supplier-side value
 * and equivalent Id from an EquivalenciasFornecedorDTO.Item, field for field.
 */
using DataTransfer.DTO;
using Domain.Estoques;
using Xunit;

namespace Domain.Tests.C5
{
	public class EquivalenciaFornecedorBOTests
	{
		[Fact]
		public void C5_17_Atualiza_copia_a_equivalencia()
		{
			var equivalencia = new EquivalenciaFornecedorBO();
			equivalencia.Atualiza(new EquivalenciasFornecedorDTO.Item { IdFornecedor = 3, Classe = "ItemDeEstoque", Valor = "ABC-01", IdEquivalente = 55 });

			Assert.Equal(3, equivalencia.IdFornecedor);
			Assert.Equal("ItemDeEstoque", equivalencia.Classe);
			Assert.Equal("ABC-01", equivalencia.Valor);
			Assert.Equal(55, equivalencia.IdEquivalente);
		}
	}
}
