/*
 * Checks that ClasseTributariaBO.Atualiza copies IdCST, Codigo, PRedIBS, InicioVigencia and IsNFe
 * from a ClasseTributariaDTO; the Nome it sets is not asserted.
 */
using System;
using DataTransfer.DTO;
using Domain.Vendas;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class ClasseTributariaBOTests
	{
		[Fact]
		public void C3_21_atualiza_classe_tributaria()
		{
			var classe = new ClasseTributariaBO();
			classe.Atualiza(new ClasseTributariaDTO { IdCST = 200, Codigo = "200001", Nome = "Redução 60%", PRedIBS = 60m, InicioVigencia = D(2026, 1, 1), IsNFe = true });

			Assert.Equal(200, classe.IdCST);
			Assert.Equal("200001", classe.Codigo);
			Assert.Equal(60m, classe.PRedIBS);
			Assert.Equal(D(2026, 1, 1), classe.InicioVigencia);
			Assert.True(classe.IsNFe);
		}
	}
}
