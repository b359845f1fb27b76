/*
 * Checks that OperacaoAgricolaBO.Atualiza copies name, unit, active flag and CodigoNuntec from the
 * DTO, with IsAtiva landing in Ativa.
 */
using DataTransfer.DTO;
using Domain.ControleAgricola;
using Xunit;

namespace Domain.Tests.C5
{
	public class OperacaoAgricolaBOTests
	{
		[Fact]
		public void C5_59_Atualiza_copia_a_operacao()
		{
			var operacao = new OperacaoAgricolaBO();
			operacao.Atualiza(new OperacaoAgricolaDTO { Nome = "Plantio", IdUnidadeDeMedida = 4, IsAtiva = true, CodigoNuntec = 12 });

			Assert.Equal(("Plantio", 4, true, 12), (operacao.Nome, operacao.IdUnidadeDeMedida, operacao.Ativa, operacao.CodigoNuntec.Value));
		}
	}
}
