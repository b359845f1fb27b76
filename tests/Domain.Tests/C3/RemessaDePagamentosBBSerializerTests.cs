/*
 * Serializes, for bank id 1 (code 001), the four-lot remessa built by
 * RemessaDePagamentosBuilderTests. It then checks the fixed-width CNAB 240 lines at known offsets.
 * A second pass raises one boleto's amounts to check wide value fields.
 */
using System.Linq;
using Domain.Financeiro;
using Xunit;
using static Domain.Tests.C3.RemessaDePagamentosBuilderTests;

namespace Domain.Tests.C3
{
	public class RemessaDePagamentosBBSerializerTests
	{
		[Fact]
		public void C3_47_arquivo_cnab240_do_banco_do_brasil()
		{
			var remessa = Remessa(1);
			var titulo = remessa.LotesDeTitulos[0].TitulosEmCobranca[0];
			titulo.TipoDeInscricaoDoBeneficiarioFinal = "2";
			titulo.InscricaoDoBeneficiarioFinal = "55666777000188";

			// Trailing line breaks are trimmed before splitting, and each line's carriage return
			// is removed, so every entry is one 240-character record.
			var linhas = new RemessaDePagamentosBBSerializer().Serializa(remessa).TrimEnd('\r', '\n').Split('\n').Select(l => l.TrimEnd('\r')).ToList();

			Assert.All(linhas, l => Assert.Equal(240, l.Length));
			Assert.Equal(remessa.Rodape.QuantidadeDeRegistros, linhas.Count);
			// Character 8 of each line is the CNAB 240 record type. The order 0, then four lots of
			// 1-3-3-5, then 9 gives 18 records.
			Assert.Equal("013351335133513359", string.Concat(linhas.Select(l => l[7])));
			Assert.Equal("00100000         211222333000181000112233", linhas[0].Substring(0, 41));
			Assert.Equal("084", linhas[0].Substring(163, 3));
			Assert.Equal("0010001300001A", linhas[2].Substring(0, 14));
			Assert.Equal("FORNECEDOR 9", linhas[2].Substring(43, 12));
			Assert.Equal("000000000010000", linhas[2].Substring(119, 15));
			Assert.Equal("0010003300001J000" + BoletoBB, linhas[10].Substring(0, 61));
			// The second detail line of the first boleto carries the beneficiario final type and
			// document set at the top of the test.
			Assert.Equal("2055666777000188", linhas[11].Substring(131, 16));
			Assert.Equal("00100035         000004000000000000030000", linhas[12].Substring(0, 41));
			Assert.Equal("00199999         000004000018", linhas.Last().Substring(0, 29));

			titulo.ValorNominalDoTitulo = titulo.ValorDoPagamento = remessa.LotesDeTitulos[0].Rodape.ValorDosPagamentos = 25000000m; // acima de int.MaxValue centavos
			linhas = new RemessaDePagamentosBBSerializer().Serializa(remessa).Split('\n').ToList();
			Assert.Equal(("000002500000000", "000000002500000000"), (linhas[10].Substring(99, 15), linhas[12].Substring(23, 18)));
		}
	}
}
