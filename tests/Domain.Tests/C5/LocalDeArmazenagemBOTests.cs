/*
 * Checks that LocalDeArmazenagemBO.Atualiza copies each field of a LocalDeArmazenagemDTO onto the
 * entity, including the list of authorized user ids.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Estoques;
using Xunit;

namespace Domain.Tests.C5
{
	public class LocalDeArmazenagemBOTests
	{
		[Fact]
		public void C5_01_Atualiza_copia_os_dados_do_local()
		{
			var local = new LocalDeArmazenagemBO();
			local.Atualiza(new LocalDeArmazenagemDTO { Nome = "Silo 1", IdEmpresa = 2, IdUnidadeDeNegocio = 3, ArmazenaGraos = true,
				ArmazenaRacoes = true, InscricaoEstadual = "123", CodigoNuntec = 9, IdsUsuariosAutorizados = new List<int> { 4, 5 } });

			Assert.Equal("Silo 1", local.Nome);
			Assert.Equal(2, local.IdEmpresa);
			Assert.Equal(3, local.IdUnidadeDeNegocio);
			// ArmazenaInsumos is not set in the DTO, so it must still be false after the copy.
			Assert.True(local.ArmazenaGraos && local.ArmazenaRacoes && !local.ArmazenaInsumos);
			Assert.Equal("123", local.InscricaoEstadual);
			Assert.Equal(9, local.CodigoNuntec);
			Assert.Equal(new[] { 4, 5 }, local.IdsUsuariosAutorizados);
		}
	}
}
