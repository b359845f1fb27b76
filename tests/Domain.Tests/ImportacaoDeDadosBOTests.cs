/*
 * Checks that the payable and receivable import summaries read their totals from one
 * semicolon-separated line. Fields are trimmed, both comma and dot decimal styles are accepted,
 * and blank, missing or null input gives zero.
 */
using Domain.Integracao;
using Xunit;

namespace Domain.Tests
{
	public class ImportacaoDeDadosBOTests
	{
		[Fact]
		public void C2_35_sumarios_leem_os_totais_declarados_e_zero_nos_campos_ausentes()
		{
			// " 3 " trims to 3, "1.234,56" reads as 1234.56, "1300.10" reads as 1300.10, and the
			// blank last field becomes 0.
			var pagar = new ImportacaoDeDadosBO.SumarioDeContasAPagar(" 3 ;1.234,56;1300.10; ");
			Assert.Equal(3, pagar.NumeroDeRegistros);
			Assert.Equal(1234.56m, pagar.ValorPrincipal);
			Assert.Equal(1300.10m, pagar.ValorTotal);
			Assert.Equal(0m, pagar.ValorDosJurosProvisionados);

			// Fields are read by position: count, principal, interest, fine, an unchecked zero
			// field, discounts, and total.
			var receber = new ImportacaoDeDadosBO.SumarioDeContasAReceber("2;500,00;12,5;3;0;7,25;508,25");
			Assert.Equal(2, receber.NumeroDeRegistros);
			Assert.Equal(12.5m, receber.ValorDosJurosAReceber);
			Assert.Equal(3m, receber.ValorDaMultaAReceber);
			Assert.Equal(7.25m, receber.ValorDosDescontosAAplicar);
			Assert.Equal(508.25m, receber.ValorTotal);

			// A null line and a line with only two fields are accepted without throwing and leave
			// the absent values at zero.
			Assert.Equal(0, new ImportacaoDeDadosBO.SumarioDeContasAReceber(null).NumeroDeRegistros);
			Assert.Equal(0m, new ImportacaoDeDadosBO.SumarioDeContasAReceber("1;2").ValorTotal);
		}
	}
}
