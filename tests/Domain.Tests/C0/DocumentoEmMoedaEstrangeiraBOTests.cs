/*
 * Checks the foreign-currency conversion of a document. The total 1050 is principal 1000 plus
 * interest 50, and each part is multiplied by both rates, e.g. 50 × 5.1234 = 256.17. Each
 * variation is final less initial: 5300 - 5123.40 = 176.60 for principal, 265 - 256.17 = 8.83 for
 * interest, 185.43 in all.
 */
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;

namespace Domain.Tests.C0
{
	public class DocumentoEmMoedaEstrangeiraBOTests
	{
		[Fact]
		public void C0_26_calcula_a_variacao_cambial()
		{
			var bo = new DocumentoEmMoedaEstrangeiraBO();
			bo.Atualiza(new DocumentoEmMoedaEstrangeiraDTO { ValorPrincipal = 1000m, ValorDosJuros = 50m, TaxaDeCambioInicial = 5.1234m, TaxaDeCambioFinal = 5.3m, IdMoeda = 2, IdDocumento = 8, SituacaoDoCambio = new DocumentoEmMoedaEstrangeiraDTO.SituacaoDoCambioDTO { Id = 1 } });
			bo.Calcula();
			Assert.Equal(new[] { 1050m, 5123.40m, 5300m, 256.17m, 265m, 5379.57m, 5565m, 176.60m, 8.83m, 185.43m },
				new[] { bo.ValorTotal, bo.ValorPrincipalAoCambioInicial, bo.ValorPrincipalAoCambioFinal, bo.ValorDosJurosAoCambioInicial, bo.ValorDosJurosAoCambioFinal,
					bo.ValorTotalAoCambioInicial, bo.ValorTotalAoCambioFinal, bo.ValorDaVariacaoCambialDoPrincipal, bo.ValorDaVariacaoCambialDosJuros, bo.ValorDaVariacaoCambialTotal });
			Assert.Equal(new[] { 2, 8, 1 }, new[] { bo.IdMoeda, bo.IdDocumento, bo.IdSituacaoDoCambio });
		}
	}
}
