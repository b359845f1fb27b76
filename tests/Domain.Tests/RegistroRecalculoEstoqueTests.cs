/*
 * Checks that the static registry matches database names after trimming and ignoring case, and
 * that null is reported absent.
 */
using Domain.singleton;
using Xunit;

namespace Domain.Tests
{
	public class RegistroRecalculoEstoqueTests
	{
		[Fact]
		public void C3_39_registra_consulta_e_remove_banco_sem_distinguir_caixa_e_espacos()
		{
			RegistroRecalculoEstoque.Registra(" erp_teste ");
			Assert.True(RegistroRecalculoEstoque.Contem("ERP_TESTE"));

			// Removal also clears this name from state shared with other tests.
			RegistroRecalculoEstoque.Remove("Erp_Teste");
			Assert.False(RegistroRecalculoEstoque.Contem("erp_teste"));
			Assert.False(RegistroRecalculoEstoque.Contem(null));
		}
	}
}
