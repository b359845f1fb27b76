/*
 * Checks that AnaliseDeSoloMacroBO.Atualiza copies the sample identification and the soil
 * chemistry values from the DTO. The values asserted include pH, H+Al, Al, P, CTC and V, each read
 * back unchanged.
 */
using DataTransfer.DTO;
using Domain.ControleAgricola;
using Xunit;

namespace Domain.Tests.C5
{
	public class AnaliseDeSoloMacroBOTests
	{
		[Fact]
		public void C5_11_Atualiza_copia_a_analise()
		{
			var analise = new AnaliseDeSoloMacroBO();
			analise.Atualiza(new AnaliseDeSoloMacroDTO { IdTalhao = 3, IdLaboratorio = 4, NumeroDaAmostra = "A-1", Profundidade = 20,
				PhCaCl2 = 5.2m, Hal = 3.1m, Al = 0.4m, PMehlich = 12m, K = 0.3m, Ca = 4m, Mg = 1.2m, Ctc = 9.5m, V = 58m });

			Assert.Equal(3, analise.IdTalhao);
			Assert.Equal("A-1", analise.NumeroDaAmostra);
			Assert.Equal(20, analise.Profundidade);
			Assert.Equal(5.2m, analise.PhCaCl2);
			Assert.Equal(3.1m, analise.Hal);
			Assert.Equal(0.4m, analise.Al);
			Assert.Equal(12m, analise.PMehlich);
			Assert.Equal(9.5m, analise.Ctc);
			Assert.Equal(58m, analise.V);
		}
	}
}
