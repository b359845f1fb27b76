/*
 * Checks that a stock-group BO copies its DTO except Id, and that a second group updated from the
 * first BO ends with the same values. It also checks that ContaDeMercadoriasAReceber is fetched
 * through the group's repository by IdContaMercadoriasAReceber when read.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Xunit;

namespace Domain.Tests.C0
{
	public class GrupoDeEstoqueBOTests
	{
		[Fact]
		public void C0_51_atualiza_o_grupo_e_as_contas_por_dto_ou_bo()
		{
			var repo = Fakes.Repo();
			var dto = Fakes.Preenchido<GrupoDeEstoqueDTO>();
			var grupo = new GrupoDeEstoqueBO().Com(repo);
			grupo.Atualiza(dto);
			Fakes.Copiou(dto, grupo, "Id");
			var copia = new GrupoDeEstoqueBO();
			copia.Atualiza(grupo);
			Fakes.Copiou(dto, copia, "Id");
			var conta = new ContaContabilBO();
			repo.Setup(r => r.ContasContabeis.ConsultaConta(dto.IdContaMercadoriasAReceber.Value)).Returns(conta);
			Assert.Same(conta, grupo.ContaDeMercadoriasAReceber);
		}
	}
}
