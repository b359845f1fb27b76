/*
 * Checks that PreferenciaDeUsuarioFactory.Cria keeps user, name and value, with the value turned
 * into text.
 */
using System;
using Domain.Administracao;
using Xunit;

namespace Domain.Tests
{
	public class PreferenciaDeUsuarioFactoryTests
	{
		[Fact]
		public void C0_48_cria_preferencia_com_o_valor_em_texto_e_datas_em_dd_MM_yyyy()
		{
			var fabrica = new PreferenciaDeUsuarioFactory();

			var data = fabrica.Cria(7, "DataInicial", new DateTime(2024, 3, 5));
			var numero = fabrica.Cria(7, "IdEmpresa", 42);

			Assert.Equal(7, data.IdUsuario);
			Assert.Equal("DataInicial", data.NomeDaVariavel);
			// 5 March 2024 becomes 05/03/2024: day first, each part padded.
			Assert.Equal("05/03/2024", data.ValorDaVariavel);
			Assert.Equal("42", numero.ValorDaVariavel);
		}
	}
}
