/*
 * Checks that ParametroDeSistemaBO copies its DTO and reads the string Valor as int, nullable int,
 * decimal, int list, dates and bool.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Administracao;
using Xunit;

namespace Domain.Tests.C0
{
	public class ParametroDeSistemaBOTests
	{
		[Fact]
		public void C0_04_copia_o_parametro_e_le_o_valor_como_tipos()
		{
			var bo = new ParametroDeSistemaBO();
			bo.Atualiza(new ParametroDeSistemaDTO { Id = 3, Nome = "N", Descricao = "d", Protegido = true, Valor = "12" });
			Assert.Equal(new object[] { 3, "N", "d", true, 12, (int?)12, 12m }, new object[] { bo.Id, bo.Nome, bo.Descricao, bo.Protegido, bo.ValorAsInt, bo.ValorAsNulableInt, bo.ValorAsDecimal });
			// The dot groups thousands and the comma marks decimals, so 1.234,5 reads as 1234.5.
			bo.AtualizaValor("1.234,5");
			Assert.Equal(1234.5m, bo.ValorAsDecimal);
			// Slash-separated numbers become a list in their given order.
			bo.AtualizaValor("30/60/90");
			Assert.Equal(new List<int> { 30, 60, 90 }, bo.ValorAsIntList);
			// Dates are read as day/month/year.
			bo.AtualizaValor("15/03/2024");
			Assert.Equal(new DateTime(2024, 3, 15), bo.ValorAsDateTime);
			Assert.Equal(new DateTime(2024, 3, 15), bo.ValorAsNullableDateTime);
			// A null value gives null from the nullable readers rather than an exception.
			bo.AtualizaValor(null);
			Assert.Null(bo.ValorAsNullableDateTime);
			Assert.Null(bo.ValorAsNulableInt);
		}

		/// <summary>
		/// Surrounding spaces are ignored. sim and 1 read as true; NÃO, 0, empty, null and
		/// unrecognised text such as talvez read as false without throwing.
		/// </summary>
		[Theory]
		[InlineData(" sim ", true), InlineData("1", true), InlineData("NÃO", false), InlineData("0", false), InlineData("", false), InlineData(null, false), InlineData("talvez", false)]
		public void C0_04_valor_como_bool(string valor, bool esperado)
		{
			var bo = new ParametroDeSistemaBO();
			bo.AtualizaValor(valor);
			Assert.Equal(esperado, bo.ValorAsBool);
		}
	}
}
