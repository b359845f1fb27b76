/*
 * Tests for the farm. Its cost centers come from the repository by farm id and carry the same
 * repository. The principal cost center is the one linked to a business unit, and IsAtiva reflects
 * Situacao.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Racoes;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class GranjaBOTests
	{
		readonly Mock<IRepositorio> repo = Repo();

		public GranjaBOTests()
		{
			// Of the two cost centers, only 41 is linked to business unit 4.
			repo.M(r => r.Granjas).Setup(g => g.ListaCentrosDeCustos(2)).Returns(new List<CentroDeCustoBO> { new CentroDeCustoBO { Id = 40 }, new CentroDeCustoBO { Id = 41, IdUnidade = 4 } });
			repo.M(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(3)).Returns(new LocalDeArmazenagemBO { Id = 3, IdEmpresa = 1, Nome = "Silo Granja" });
		}

		[Fact]
		public void C2_49_centros_de_custos_da_granja_e_o_principal_com_unidade()
		{
			var granja = new GranjaBO { Id = 2, Repositorio = repo.Object, Situacao = "Ativa", IdLocalDeArmazenagem = 3 };
			Assert.Equal(new[] { 40, 41 }, granja.CentrosDeCustos.Select(c => c.Id));
			Assert.Same(repo.Object, granja.CentrosDeCustos[0].Repositorio);
			// The principal cost center is the one with IdUnidade set.
			Assert.Equal(41, granja.CentroDeCustosPrincipal.Id);
			Assert.Equal(("Silo Granja", true), (granja.LocalDeArmazenagem.Nome, granja.IsAtiva));
			repo.M(r => r.Granjas).Setup(g => g.ListaCentrosDeCustos(5)).Returns(new List<CentroDeCustoBO> { new CentroDeCustoBO { Id = 50 } });
			// Farm 5's only cost center has no unit, so reading the principal throws.
			Assert.Equal("A granja não possui um centro de custos relacionado a uma unidade de negócios!", Assert.Throws<Exception>(() => new GranjaBO { Id = 5, Repositorio = repo.Object }.CentroDeCustosPrincipal).Message);
			// IsAtiva depends only on Situacao, so no repository is needed.
			Assert.False(new GranjaBO { Situacao = "Inativa" }.IsAtiva);
		}
	}
}
