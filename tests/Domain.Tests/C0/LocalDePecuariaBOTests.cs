/*
 * Checks that a livestock place BO copies its DTO fields and exposes as CentroDeCusto the cost
 * centre the repository returns for the key "Local de pecuária" and the place's own Id 6.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Pecuaria;
using Xunit;

namespace Domain.Tests.C0
{
	public class LocalDePecuariaBOTests
	{
		[Fact]
		public void C0_16_atualiza_o_local_e_carrega_o_centro_de_custo()
		{
			var repo = Fakes.Repo();
			var cc = new CentroDeCustoBO { Nome = "Piquete" };
			repo.Setup(r => r.CentrosDeCustos.Consulta("Local de pecuária", 6)).Returns(cc);
			var bo = new LocalDePecuariaBO { Id = 6 }.Com(repo);
			bo.Atualiza(new LocalDePecuariaDTO { Ativo = true, Capacidade = 120, IdEmpresa = 2, IdItemDeEstoque = 8, IdUnidadeDeMedidaDaCapacidade = 3, IdUnidadeDeNegocio = 5, Nome = "Piquete" });
			Assert.Equal(new object[] { true, 120, 2, 8, 3, 5, "Piquete" }, new object[] { bo.Ativo, bo.Capacidade, bo.IdEmpresa, bo.IdItemDeEstoque, bo.IdUnidadeDeMedidaDaCapacidade, bo.IdUnidadeDeNegocio, bo.Nome });
			Assert.Same(cc, bo.CentroDeCusto);
		}
	}
}
