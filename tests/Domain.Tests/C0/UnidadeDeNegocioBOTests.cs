/*
 * Updating a business unit copies its active flag, parent id and name, and loads the parent unit
 * through the repository.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Xunit;

namespace Domain.Tests.C0
{
	public class UnidadeDeNegocioBOTests
	{
		[Fact]
		public void C0_58_atualiza_a_unidade_e_carrega_a_unidade_mae()
		{
			var repo = Fakes.Repo();
			var mae = new UnidadeDeNegocioBO { Id = 1 };
			repo.Setup(r => r.UnidadesDeNegocio.ConsultaUnidade(1)).Returns(mae);
			var bo = new UnidadeDeNegocioBO().Com(repo);
			bo.Atualiza(new UnidadeDeNegocioDTO { Ativa = true, IdUnidadeMae = 1, Nome = "SOJA" });
			Assert.Equal(new object[] { true, (int?)1, "SOJA" }, new object[] { bo.Ativa, bo.IdUnidadeMae, bo.Nome });
			Assert.Same(mae, bo.UnidadeMae);
			// The loaded parent must carry the same repository instance as the child that loaded
			// it.
			Assert.Same(repo.Object, mae.Repositorio);
		}
	}
}
