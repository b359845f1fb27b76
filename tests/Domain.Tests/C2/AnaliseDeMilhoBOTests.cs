/*
 * Checks that AnaliseDeMilhoBO.Atualiza copies the pesagem id, the sample weights, the percentages
 * and the vehicle plate unchanged from the DTO.
 */
using DataTransfer.DTO;
using Domain.Graos;
using Domain.Racoes;
using Xunit;

namespace Domain.Tests.C2
{
	public class AnaliseDeMilhoBOTests
	{
		[Fact]
		public void C2_21_analise_de_milho_copia_pesos_e_percentuais()
		{
			var analise = new AnaliseDeMilhoBO();
			analise.Atualiza(new AnaliseDeMilhoDTO { IdPesagem = 4, PesoAmostraLimpa = 250.5m, PesoArdidos = 3.2m, PercentualArdidos = 1.28m, PercentualUmidade = 14.5m, PlacaDoVeiculo = "ABC1D23" });
			Assert.Equal((4, 250.5m, 3.2m, 1.28m, 14.5m, "ABC1D23"), (analise.IdPesagem.Value, analise.PesoAmostraLimpa, analise.PesoArdidos, analise.PercentualArdidos, analise.PercentualUmidade, analise.PlacaDoVeiculo));
		}
	}
}
