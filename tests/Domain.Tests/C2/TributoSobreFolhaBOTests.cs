/*
 * Checks a payroll tax document. Its DTO fills items per eSocial revenue code, each with optional
 * cost-centre splits, and parent Ids propagate to items and splits. Posting debits each code's
 * account, split by centre where splits exist, and credits the tax provision account for the
 * parametrised supplier, with errors when the supplier or a code's account is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class TributoSobreFolhaBOTests
	{
		readonly Mock<IRepositorio> repo = Repo().Contabil();

		/// <summary>
		/// Document 6, competence 03/2024, total 100. Item 1 (code 1) splits 50 into 30 on centre
		/// 40 and 20 on centre 50; item 2 (code 2) has no splits.
		/// </summary>
		TributoSobreFolhaBO Tributo()
		{
			var tributo = new TributoSobreFolhaBO { Repositorio = repo.Object, Id = 6 };
			tributo.Atualiza(new TributoSobreFolhaDTO
			{
				IdEmpresa = 1, AnoDeCompetencia = 2024, MesDeCompetencia = 3, DataDeLancamento = D(2024, 4, 5), Valor = 100,
				Itens = new List<TributoSobreFolhaDTO.Item>
				{
					new TributoSobreFolhaDTO.Item { Id = 1, IdReceitaESocial = 1, Valor = 50, Rateios = new List<TributoSobreFolhaDTO.Rateio>
					{
						new TributoSobreFolhaDTO.Rateio { IdCentroDeCustos = 40, Valor = 30 }, new TributoSobreFolhaDTO.Rateio { IdCentroDeCustos = 50, Valor = 20 }
					} },
					new TributoSobreFolhaDTO.Item { Id = 2, IdReceitaESocial = 2, Valor = 50, Rateios = new List<TributoSobreFolhaDTO.Rateio>() }
				}
			});
			return tributo;
		}

		[Fact]
		public void C2_19_atualiza_itens_e_rateios_ligados_aos_ids()
		{
			var tributo = Tributo();
			Assert.Equal(new[] { (1, 6), (2, 6) }, tributo.Itens.Select(i => (i.IdReceitaESocial, i.IdTributoSobreFolha)));
			var rateios = tributo.Itens[0].Rateios;
			Assert.Equal(new[] { (40, 30m, 1), (50, 20m, 1) }, rateios.Select(r => (r.IdCentroDeCustos, r.Valor, r.IdItemDeTributoSobreFolha)));
			// The centre list is gathered from the splits of all items, so items without splits
			// add nothing.
			Assert.Equal(new[] { 40, 50 }, tributo.IdsCentrosDeCustos);

			tributo.Itens[0].Id = 11;
			// Changing an item's Id reaches splits already in it.
			Assert.Equal(11, rateios[1].IdItemDeTributoSobreFolha);
			tributo.Itens[0].RemoveRateio(rateios[0]);
			tributo.RemoveItem(tributo.Itens[1]);
			// Removing the split for centre 40 and the split-less item 2 leaves only centre 50.
			Assert.Equal(new[] { 50 }, tributo.IdsCentrosDeCustos);
		}

		[Fact]
		public void C2_20_debita_por_codigo_e_centro_e_credita_a_provisao_do_fornecedor_parametrizado()
		{
			// Revenue codes read "056" plus the id; the debit account is 600 plus the id, except
			// id 3, which has none.
			repo.M(r => r.ReceitasESocial).Setup(x => x.ConsultaReceita(It.IsAny<int>())).Returns((int id) => new ReceitaESocialBO { Codigo = "056" + id, IdContaDebito = id == 3 ? (int?)null : 600 + id });
			repo.M(r => r.CentrosDeCustos).Setup(c => c.Consulta(It.IsAny<int>())).Returns((int id) => new CentroDeCustoBO { Id = id, IdUnidade = id / 10 });
			repo.M(r => r.ContasContabeis).Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_PROVISAO_TRIBUTOS_SOBRE_FOLHA")).Returns(new ContaContabilBO { Id = 220 });
			var lancamento = new LancamentoContabilBO { Repositorio = repo.Object };
			var tributo = Tributo();
			// Until the supplier parameter is set up, posting fails before any line is written.
			Assert.Equal("Código de fornecedor não parametrizado para esta operação!", Assert.Throws<Exception>(() => tributo.Contabiliza(lancamento)).Message);

			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsInt("ID_FORNECEDOR_TRIBUTO_SOBRE_FOLHA")).Returns(77);
			tributo.Contabiliza(lancamento);

			// Item 1 debits 601 separately on centres 40 and 50, item 2 debits 602 with no centre,
			// and a single credit of the full 100 goes to provision account 220.
			Assert.Equal("D601/40=30 D601/50=20 D602/=50 C220/=100", lancamento.Partidas());
			Assert.Equal(("IRRF/INSS SOBRE FOLHA DE PAGAMENTO REF. 03/2024", "Tributo Sobre Folha", 6), (lancamento.Historico, lancamento.Origem, lancamento.IdOrigem));
			Assert.Equal(77, lancamento.Creditos.Single().IdClienteFornecedor);
			// Business units come from the centres (40 → 4, 50 → 5); the line without a centre has
			// none.
			Assert.Equal(new int?[] { 4, 5, null }, lancamento.Debitos.Select(d => d.IdUnidadeDeNegocios));

			var semConta = Tributo();
			semConta.Itens[1].IdReceitaESocial = 3;
			// Giving item 2 code 3, which has no debit account, fails with that code's text
			// "0563".
			Assert.Equal("Código de receita 0563 sem parametrização de conta contábil!", Assert.Throws<Exception>(() => semConta.Contabiliza(lancamento)).Message);
		}
	}
}
