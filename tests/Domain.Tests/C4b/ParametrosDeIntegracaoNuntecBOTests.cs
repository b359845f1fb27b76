/*
 * Checks the integration-parameters business object. Atualiza stores the scalar settings and the
 * ids of the nested consumption account and cost centre, and GeraDTO resolves those ids through
 * the repository to fill the nested DTOs. Setting either id raises a change notification for the
 * resolved object, which a listener reads straight away.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Domain.Nuntec;
using Moq;
using Xunit;

namespace Domain.Tests.C4b
{
	public class ParametrosDeIntegracaoNuntecBOTests
	{
		[Fact]
		public void C4_64_atualiza_e_gera_dto_dos_parametros_nuntec()
		{
			var repo = new Mock<IRepositorio>();
			repo.Em(r => r.ContasContabeis).Setup(c => c.ConsultaConta(4)).Returns(new ContaContabilBO { Id = 4, Nome = "Combustíveis", Classificacao = "3.1.2", CodigoReduzido = 412, GrupoDoDRE = "DESPESAS" });
			repo.Em(r => r.CentrosDeCustos).Setup(c => c.Consulta(5)).Returns(new CentroDeCustoBO { Id = 5, Nome = "Frota" });
			var parametros = new ParametrosDeIntegracaoNuntecBO { Repositorio = repo.Object };

			parametros.Atualiza(new ParametrosDeIntegracaoNuntecDTO
			{
				EnderecoDoServidor = "http://nuntec", NomeDoUsuario = "u", Senha = "s", IsIntegracaoAtiva = true,
				ContaContabilConsumo = new ParametrosDeIntegracaoNuntecDTO.ContaContabilDTO { Id = 4 },
				CentroDeCustosConsumo = new ParametrosDeIntegracaoNuntecDTO.CentroDeCustoDTO { Id = 5 },
			});
			var dto = parametros.GeraDTO();

			Assert.Equal(("http://nuntec", "u", "s", true), (dto.EnderecoDoServidor, dto.NomeDoUsuario, dto.Senha, dto.IsIntegracaoAtiva));
			// The resolved account also reports that it requires a cost centre; in this setup its
			// DRE group is DESPESAS.
			Assert.Equal((4, "Combustíveis", "3.1.2", 412, true), (dto.ContaContabilConsumo.Id, dto.ContaContabilConsumo.Nome, dto.ContaContabilConsumo.Classificacao, dto.ContaContabilConsumo.CodigoReduzido, dto.ContaContabilConsumo.IsExigeCentroDeCustos));
			Assert.Equal((5, "Frota"), (dto.CentroDeCustosConsumo.Id, dto.CentroDeCustosConsumo.Nome));

			// An empty DTO clears both references, so the generated DTO has null for both nested
			// objects.
			parametros.Atualiza(new ParametrosDeIntegracaoNuntecDTO());
			dto = parametros.GeraDTO();
			Assert.Null(dto.ContaContabilConsumo);
			Assert.Null(dto.CentroDeCustosConsumo);
		}

		[Fact]
		public void C4_64_ouvinte_le_a_conta_e_o_centro_novos()
		{
			var repo = new Mock<IRepositorio>();
			// Each lookup returns an object carrying the requested id, so every read shows which
			// id was current when it ran.
			repo.Em(r => r.ContasContabeis).Setup(c => c.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id });
			repo.Em(r => r.CentrosDeCustos).Setup(c => c.Consulta(It.IsAny<int>())).Returns((int id) => new CentroDeCustoBO { Id = id });
			var parametros = new ParametrosDeIntegracaoNuntecBO { Repositorio = repo.Object, IdContaContabilConsumo = 1, IdCentroDeCustosConsumo = 3 };
			Assert.Equal((1, 3), (parametros.ContaContabilConsumo.Id, parametros.CentroDeCustosConsumo.Id));
			var lidos = new List<int>();
			parametros.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == "ContaContabilConsumo") lidos.Add(parametros.ContaContabilConsumo.Id);
				if (e.PropertyName == "CentroDeCustosConsumo") lidos.Add(parametros.CentroDeCustosConsumo.Id);
			};
			parametros.IdContaContabilConsumo = 2;
			parametros.IdCentroDeCustosConsumo = 4;
			// Two assignments yield three reads, and the middle one reports cost centre 3, so the
			// test fixes the count and order of notifications and not only the final values.
			Assert.Equal(new[] { 2, 3, 4 }, lidos);
		}
	}
}
