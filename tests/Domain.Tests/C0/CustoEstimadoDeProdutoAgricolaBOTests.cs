using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Graos;
using Xunit;

namespace Domain.Tests.C0
{
	public class CustoEstimadoDeProdutoAgricolaBOTests
	{
		[Fact]
		public void C0_17_atualiza_o_custo_estimado_e_carrega_o_ano()
		{
			var repo = Fakes.Repo();
			var ano = new AnoAgricolaBO { Id = 4 };
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(4)).Returns(ano);
			var bo = new CustoEstimadoDeProdutoAgricolaBO().Com(repo);
			bo.Atualiza(new CustoEstimadoDeProdutoAgricolaDTO { Id = 1, IdAnoAgricola = 4, IdProduto = 9, Safra = "23/24", CustoUnitario = 61.5m });
			Assert.Equal(new object[] { 1, 4, 9, "23/24", 61.5m }, new object[] { bo.Id, bo.IdAnoAgricola, bo.IdProduto, bo.Safra, bo.CustoUnitario });
			// The same instance shows AnoAgricola is the object the repository returns for
			// IdAnoAgricola 4.
			Assert.Same(ano, bo.AnoAgricola);
		}
	}
}
