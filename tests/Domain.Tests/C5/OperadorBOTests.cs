/*
 * Checks that OperadorBO.Atualiza copies each shown field of an OperadorDTO, with the nullable
 * IdFuncionario and CodigoNuntec holding the given values.
 */
using DataTransfer.DTO;
using Domain.ControleAgricola;
using Xunit;

namespace Domain.Tests.C5
{
	public class OperadorBOTests
	{
		[Fact]
		public void C5_60_Atualiza_copia_o_operador()
		{
			var operador = new OperadorBO();
			operador.Atualiza(new OperadorDTO { Nome = "Ivo", Funcao = "Tratorista", IdFazenda = 3, IdFuncionario = 8, IsAtivo = true, CodigoNuntec = 21 });

			Assert.Equal(("Ivo", "Tratorista", 3, 8, true, 21), (operador.Nome, operador.Funcao, operador.IdFazenda, operador.IdFuncionario.Value, operador.IsAtivo, operador.CodigoNuntec.Value));
		}
	}
}
