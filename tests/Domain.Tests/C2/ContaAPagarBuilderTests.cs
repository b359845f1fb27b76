/*
 * Tests ContaAPagarBuilder building payable accounts from an installment lançamento and from a
 * recurring one, in local and in foreign currency. Dolar supplies a foreign document with initial
 * rate 5 and final rate 5.5, which drive every converted figure below.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class ContaAPagarBuilderTests
	{
		static DocumentoEmMoedaEstrangeiraDTO Dolar() => new DocumentoEmMoedaEstrangeiraDTO
		{
			IdMoeda = 2, SituacaoDoCambio = new DocumentoEmMoedaEstrangeiraDTO.SituacaoDoCambioDTO { Id = 1 }, TaxaDeCambioInicial = 5, TaxaDeCambioFinal = 5.5m };

		[Fact]
		public void C2_08_cria_uma_conta_por_parcela_ou_por_recorrencia_em_moeda_corrente_ou_estrangeira()
		{
			var lancamento = new LancamentoDeContasAPagarDTO
			{
				IdFornecedor = 3, IdEmpresa = 1, NumeroDocumento = "NF9", Origem = "Manual",
				Parcelas = new List<LancamentoDeContasAPagarDTO.Parcela>
				{
					new LancamentoDeContasAPagarDTO.Parcela { Numero = "1", DataVencimento = D(2024, 2, 1), ValorPrincipal = 100, ValorDosJurosProvisionados = 5 },
					new LancamentoDeContasAPagarDTO.Parcela { Numero = "2", DataVencimento = D(2024, 3, 1), ValorPrincipal = 100 }
				}
			};
			var contas = new ContaAPagarBuilder().CriaContasAPagar(lancamento);
			// Parcel numbers become number/total, and each Valor is principal plus provisioned
			// juros: 100 + 5 = 105 and 100.
			Assert.Equal(new[] { "1/2", "2/2" }, contas.Select(c => c.NumeroParcela));
			Assert.Equal(new[] { 105m, 100m }, contas.Select(c => c.Valor));
			Assert.Equal(("Titulo", D(2024, 2, 1), 3), (contas[0].Tipo, contas[0].DataFluxoDeCaixa, contas[0].IdFornecedor));

			lancamento.DocumentoEmMoedaEstrangeira = Dolar();
			var emDolar = new ContaAPagarBuilder().CriaContasAPagar(lancamento)[0];
			// In dollars, principal and juros convert at the initial rate, 100 × 5 = 500 and 5 × 5
			// = 25, while Valor uses the final rate, 105 × 5.5 = 577.5. The 52.5 variation is
			// 577.5 − 525, and the document keeps the foreign amounts 100 and 5.
			Assert.Equal((500m, 25m, 577.5m, 52.5m), (emDolar.ValorPrincipal, emDolar.ValorDosJurosProvisionados, emDolar.Valor, emDolar.ValorDaVariacaoCambial));
			Assert.Equal((100m, 5m), (emDolar.DocumentoEmMoedaEstrangeira.ValorPrincipal, emDolar.DocumentoEmMoedaEstrangeira.ValorDosJuros));

			var recorrentes = new LancamentoDeContasAPagarRecorrentesDTO
			{
				Tipo = "Recorrente", ValorPrincipal = 80, ValorDosJurosProvisionados = 2,
				Recorrencias = new List<LancamentoDeContasAPagarRecorrentesDTO.Recorrencia>
				{
					new LancamentoDeContasAPagarRecorrentesDTO.Recorrencia { NumeroParcela = "01/2024", DataVencimento = D(2024, 1, 10), IdAnoAgricola = 2023 },
					new LancamentoDeContasAPagarRecorrentesDTO.Recorrencia { NumeroParcela = "02/2024", DataVencimento = D(2024, 2, 10), IdAnoAgricola = 2024 }
				}
			};
			// One account per recurrence, each with its own ano agrícola and a Valor of 80 + 2 =
			// 82; in dollars that becomes 82 × 5.5 = 451.
			var mensais = new ContaAPagarBuilder().CriaContasAPagar(recorrentes);
			Assert.Equal(new[] { 2023, 2024 }, mensais.Select(c => c.IdAnoAgricola));
			Assert.All(mensais, c => Assert.Equal((82m, "Recorrente"), (c.Valor, c.Tipo)));
			recorrentes.DocumentoEmMoedaEstrangeira = Dolar();
			Assert.Equal(451m, new ContaAPagarBuilder().CriaContasAPagar(recorrentes)[1].Valor);
		}
	}
}
