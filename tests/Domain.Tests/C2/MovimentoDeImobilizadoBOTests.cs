/*
 * Checks the ledger entry for item 1's depreciation movement in its monthly and annual forms. The
 * entry debits the item's depreciation account 640 on centro 40 and credits asset account 130 with
 * 150. The monthly history names the month, while the annual one names the formatted agricultural
 * year 2023.
 */
using System;
using Domain.ContabilidadeGerencial;
using Domain.Imobilizado;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class MovimentoDeImobilizadoBOTests
	{
		[Theory]
		[InlineData(false, "DEPRECIAÇÃO TRATOR TR-01 - REF.03/2024", 2024)]
		[InlineData(true, "DEPRECIAÇÃO TRATOR TR-01 - REF.2023/2024", 2023)]
		public void C2_34_contabiliza_depreciacao_no_centro_de_custo_contra_a_conta_do_bem(bool anual, string historico, int ano)
		{
			var repo = Repo().Contabil();
			repo.M(r => r.ItensDoImobilizado).Setup(i => i.Consulta(1)).Returns(new ItemDeImobilizadoBO
			{
				Descricao = "Trator", CodigoDeFrota = "TR-01", IdEmpresa = 1, FrequenciaDeDepreciacao = anual ? "Anual" : "Mensal", IdContaContabil = 130, IdContaContabilDepreciacao = 640, IdCentroDeCustoDepreciacao = 40
			});
			repo.M(r => r.CentrosDeCustos).Setup(c => c.Consulta(40)).Returns(new CentroDeCustoBO { Id = 40, IdUnidade = 4 });
			repo.M(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(2023)).Returns(new AnoAgricolaBO { Id = 2023, AnoFormatado = "2023/2024", Ativo = true });
			var movimento = new MovimentoDeImobilizadoBO { Repositorio = repo.Object, Id = 6, IdItem = 1, Valor = 150, DataDoMovimento = D(2024, 3, 31) };
			// Monthly movements carry a reference date, and annual ones carry an agricultural
			// year.
			if (anual) movimento.IdAnoAgricola = 2023; else movimento.DataDeReferencia = D(2024, 3, 1);

			var lancamento = PtBrResultado(() => movimento.Contabiliza());

			Assert.Equal((historico, ano, "D640/40=150 C130/=150"), (lancamento.Historico, lancamento.IdAnoAgricola, lancamento.Partidas()));
			// The debit takes unit 4 from centro 40, and the entry points back to movement 6.
			Assert.Equal((4, "Depreciação", 6), (lancamento.Debitos[0].IdUnidadeDeNegocios.Value, lancamento.Origem, lancamento.IdOrigem));
		}

		/// <summary>
		/// Runs f inside PtBr and returns its result.
		/// </summary>
		static T PtBrResultado<T>(Func<T> f) { T r = default; PtBr(() => r = f()); return r; }
	}
}
