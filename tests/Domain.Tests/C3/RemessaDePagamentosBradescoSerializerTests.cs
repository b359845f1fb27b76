/*
 * Runs the same check as the bank-1 serializer test for bank id 2 (code 237).
 * RemessaDePagamentosBradescoSerializer must emit 240-character lines whose count matches the
 * builder's record total.
 */
using System.Linq;
using Domain.Financeiro;
using Xunit;
using static Domain.Tests.C3.RemessaDePagamentosBuilderTests;

namespace Domain.Tests.C3
{
	public class RemessaDePagamentosBradescoSerializerTests
	{
		[Fact]
		public void C3_48_arquivo_cnab240_do_bradesco()
		{
			var remessa = Remessa(2);

			var linhas = new RemessaDePagamentosBradescoSerializer().Serializa(remessa).TrimEnd('\r', '\n').Split('\n').Select(l => l.TrimEnd('\r')).ToList();

			Assert.All(linhas, l => Assert.Equal(240, l.Length));
			Assert.Equal(remessa.Rodape.QuantidadeDeRegistros, linhas.Count);
			// There are 16 records rather than 18, because each boleto lot here reads 1-3-5: one J
			// line per boleto and no second detail.
			Assert.Equal("0133513351351359", string.Concat(linhas.Select(l => l[7])));
			Assert.Equal("23700000         211222333000181112233", linhas[0].Substring(0, 38));
			Assert.Equal("089", linhas[0].Substring(163, 3));
			Assert.Equal("2370001300001A", linhas[2].Substring(0, 14));
			Assert.Equal("FORNECEDOR 8", linhas[2].Substring(43, 12));
			Assert.Equal("2370003300001J000" + BoletoBradesco, linhas[10].Substring(0, 61));
			Assert.Equal("23700035         000003000000000000040000", linhas[11].Substring(0, 41));
			Assert.Equal("23799999         000004000016", linhas.Last().Substring(0, 29));

			var titulo = remessa.LotesDeTitulos[0].TitulosEmCobranca[0];
			// Both amount fields on the J line, at offsets 99 and 152, must print 2500000000
			// centavos in 15 digits.
			titulo.ValorNominalDoTitulo = titulo.ValorDoPagamento = remessa.LoteDeDepositosProprioBanco.Depositos[0].SegmentoB.ValorDoDocumento = 25000000m; // acima de int.MaxValue centavos
			linhas = new RemessaDePagamentosBradescoSerializer().Serializa(remessa).Split('\n').ToList();
			Assert.Equal(("000002500000000", "000002500000000"), (linhas[10].Substring(99, 15), linhas[10].Substring(152, 15)));
		}
	}
}
