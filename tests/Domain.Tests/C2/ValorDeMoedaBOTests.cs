/*
 * Checks that a currency quote and a reference-rate value copy their date, id and values from
 * their DTOs unchanged.
 */
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class ValorDeMoedaBOTests
	{
		[Fact]
		public void C2_18_registra_cotacao_de_moeda_e_valor_de_taxa_referencial()
		{
			var cotacao = new ValorDeMoedaBO();
			cotacao.Atualiza(new ValorDeMoedaDTO { Data = D(2024, 1, 2), IdMoeda = 2, ValorCompra = 4.9m, ValorVenda = 5.1m });
			Assert.Equal((D(2024, 1, 2), 2, 4.9m, 5.1m), (cotacao.Data, cotacao.IdMoeda, cotacao.ValorCompra, cotacao.ValorVenda));

			// The reference-rate value is filled from a single value entry of the rates DTO, not
			// from the whole collection.
			var taxa = new ValorDeTaxaReferencialBO();
			taxa.Atualiza(new ValoresDeTaxaReferencialDTO.ValorDTO { DataDeReferencia = D(2024, 2, 1), IdTaxa = 3, Valor = 0.85m });
			Assert.Equal((D(2024, 2, 1), 3, 0.85m), (taxa.DataDeReferencia, taxa.IdTaxa, taxa.Valor));
		}
	}
}
