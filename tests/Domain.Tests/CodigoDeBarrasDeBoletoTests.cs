/*
 * Checks the conversion between a bank slip's barcode and its typed digit line, in both
 * directions. It also checks the fields read from the barcode: bank, amount, due date and free
 * field. A second test covers rejected input.
 */
using System;
using System.Globalization;
using System.Threading;
using Domain.type;
using Xunit;

namespace Domain.Tests
{
	public class CodigoDeBarrasDeBoletoTests
	{
		const string Codigo = "23792103700001234561234567890123456789012345";
		const string Linha = "23791234546789012345767890123457210370000123456";

		[Fact]
		public void C3_49_le_o_codigo_de_barras_e_converte_para_a_linha_digitavel_e_de_volta()
		{
			var cultura = Thread.CurrentThread.CurrentCulture;
			// The current culture is switched to pt-BR for the parsing, and the finally block puts
			// the earlier culture back so later tests on this thread are not affected.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
			try
			{
				// The input is grouped with spaces; it is expected to read the same as the
				// unspaced Codigo constant.
				var codigo = new CodigoDeBarrasDeBoleto("2379 2103 7000 0123 4561 2345 6789 0123 4567 8901 2345");

				Assert.Equal(237, codigo.CodigoDoBancoFavorecido);
				Assert.Equal(1234.56m, codigo.Valor);
				Assert.Equal(new DateTime(2025, 3, 31), codigo.DataDeVencimento);
				Assert.Equal("1234567890123456789012345", codigo.CampoLivre);
				Assert.Equal(Linha, codigo.RepresentacaoNumerica);
				// The reverse direction takes the formatted digit line, with its dots and spaces,
				// and must rebuild exactly the Codigo constant.
				Assert.Equal(Codigo, new RepresentacaoNumericaDeBoleto("23791.23454 67890.123457 67890.123457 2 10370000123456").CodigoDeBarras);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = cultura;
			}
		}

		[Fact]
		public void C3_49_recusa_codigo_ou_linha_nulos_vazios_ou_de_tamanho_errado()
		{
			// Null and empty input each throw a plain Exception with their own message.
			Assert.Equal("Código de barras nulo!", Assert.Throws<Exception>(() => new CodigoDeBarrasDeBoleto((string)null)).Message);
			Assert.Equal("Código de barras vazio!", Assert.Throws<Exception>(() => new CodigoDeBarrasDeBoleto("")).Message);
			// A barcode one character short, or a barcode string given where a digit line is
			// expected, is rejected by length.
			Assert.Throws<Exception>(() => new CodigoDeBarrasDeBoleto(Codigo.Substring(1)));
			Assert.Throws<Exception>(() => new RepresentacaoNumericaDeBoleto(Codigo));
			Assert.Throws<Exception>(() => new RepresentacaoNumericaDeBoleto((string)null));
		}
	}
}
