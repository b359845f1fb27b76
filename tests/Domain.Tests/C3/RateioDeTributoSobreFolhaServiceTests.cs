/*
 * Tests RateioDeTributoSobreFolhaService.CalculaRateio, which spreads each IdReceitaESocial amount
 * of a request across cost centres. It splits either in proportion to the month's payroll net
 * totals or by repeating the previous month's tribute split. Repo wires up what the service reads:
 * company lookups by CNPJ, payrolls, cost-centre names and the previous month's tribute. The
 * second theory checks the validation messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C3
{
	public class RateioDeTributoSobreFolhaServiceTests
	{
		/// <summary>
		/// Each request carries one item, receita 1099, and defaults to January 2024 and a value of
		/// 1000.
		/// </summary>
		static RateioDeTributoSobreFolhaRequest Pedido(string opcao, int mes = 1, int ano = 2024, decimal valor = 1000m) => new RateioDeTributoSobreFolhaRequest
		{
			IdEmpresa = 1, MesDeCompetencia = mes, AnoDeCompetencia = ano, OpcaoDeRateio = opcao,
			Itens = new List<RateioDeTributoSobreFolhaRequest.Item> { new RateioDeTributoSobreFolhaRequest.Item { IdReceitaESocial = 1099, Valor = valor } },
		};

		static Mock<IRepositorio> Repo()
		{
			var repo = new Mock<IRepositorio>();
			var empresas = repo.Com(r => r.Empresas);
			empresas.Setup(e => e.ConsultaEmpresa(1)).Returns(new EmpresaBO { CnpjCpf = "11.222.333/0001-81" });
			// The CNPJ is looked up with punctuation stripped, and both companies sharing it
			// contribute payrolls. That is why ids 1 and 2 appear in the ListaFolhas setup.
			empresas.Setup(e => e.ListaEmpresasPeloCnpjCpf("11222333000181")).Returns(new List<EmpresaBO> { new EmpresaBO { Id = 1 }, new EmpresaBO { Id = 2 } });
			// Centre 11 appears twice, 1000 + 500 = 1500, which matches centre 12's 1500. The
			// proportional split of 1000 is therefore 500/500.
			repo.Com(r => r.FolhasDePagamento).Setup(f => f.ListaFolhas(new List<int> { 1, 2 }, 2024, 1)).Returns(new List<FolhaDePagamentoBO>
			{
				new FolhaDePagamentoBO { IdCentroDeCusto = 11, ValorTotalLiquido = 1000m },
				new FolhaDePagamentoBO { IdCentroDeCusto = 12, ValorTotalLiquido = 1500m },
				new FolhaDePagamentoBO { IdCentroDeCusto = 11, ValorTotalLiquido = 500m },
			});
			var centros = repo.Com(r => r.CentrosDeCustos);
			centros.Setup(c => c.Consulta(11)).Returns(new CentroDeCustoBO { Nome = "LAVOURA" });
			centros.Setup(c => c.Consulta(12)).Returns(new CentroDeCustoBO { Nome = "OFICINA" });
			var item = new TributoSobreFolhaBO.Item { IdReceitaESocial = 1099 };
			item.AdicionaRateio(new TributoSobreFolhaBO.Rateio { IdCentroDeCustos = 11, Valor = 100m });
			item.AdicionaRateio(new TributoSobreFolhaBO.Rateio { IdCentroDeCustos = 12, Valor = 200m });
			var tributo = new TributoSobreFolhaBO();
			tributo.AdicionaItem(item);
			// December 2023 is the month before the January 2024 competence. Its 100/200 split
			// gives 1000 × 1/3 = 333.33 and 1000 × 2/3 = 666.67.
			repo.Com(r => r.TributosSobreFolha).Setup(t => t.ListaTributos(1, 2023, 12)).Returns(new List<TributoSobreFolhaBO> { tributo });
			return repo;
		}

		[Theory]
		[InlineData("ProporcionalAosSalarios", 500, 500)]
		[InlineData("RepeticaoDoMesAnterior", 333.33, 666.67)]
		public void C3_60_rateia_tributo_pelos_centros_de_custos(string opcao, double lavoura, double oficina)
		{
			var resposta = new RateioDeTributoSobreFolhaService(Repo().Object).CalculaRateio(Pedido(opcao));

			var receita = Assert.Single(resposta.Itens);
			Assert.Equal((1099, 1000m), (receita.IdReceitaESocial, receita.Valor));
			// The rateios must come in the order 11 then 12, with names taken from
			// CentrosDeCustos.
			Assert.Equal(new[] { (11, "LAVOURA", (decimal)lavoura), (12, "OFICINA", (decimal)oficina) }, receita.Rateios.Select(r => (r.IdCentroDeCustos, r.NomeDoCentroDeCustos, r.Valor)));
		}

		/// <summary>
		/// Month 13, year 1900 and a zero value are rejected. Month 2 of 2024 hits the empty
		/// payroll setup. Month 3 looks up February's tributes, which are also set up empty, so
		/// that message names 02/2024.
		/// </summary>
		[Theory]
		[InlineData("ProporcionalAosSalarios", 13, 2024, 1000, "Mês de competência inválido!")]
		[InlineData("ProporcionalAosSalarios", 1, 1900, 1000, "Ano de competência inválido!")]
		[InlineData("ProporcionalAosSalarios", 1, 2024, 0, "Valor não informado para um ou mais códigos de receita!")]
		[InlineData("ProporcionalAosSalarios", 2, 2024, 1000, "Não há folhas lançadas para a compentência 02/2024")]
		[InlineData("RepeticaoDoMesAnterior", 3, 2024, 1000, "Não há tributos lançados para o mês de competência 02/2024")]
		public void C3_60_recusa_pedido_invalido(string opcao, int mes, int ano, int valor, string erro)
		{
			var repo = Repo();
			// It.IsAny matches whatever list of company ids the service builds, so only the
			// competence decides this empty result.
			repo.Com(r => r.FolhasDePagamento).Setup(f => f.ListaFolhas(It.IsAny<IEnumerable<int>>(), 2024, 2)).Returns(new List<FolhaDePagamentoBO>());
			repo.Com(r => r.TributosSobreFolha).Setup(t => t.ListaTributos(1, 2024, 2)).Returns(new List<TributoSobreFolhaBO>());
			Assert.Equal(erro, Assert.Throws<Exception>(() => new RateioDeTributoSobreFolhaService(repo.Object).CalculaRateio(Pedido(opcao, mes, ano, valor))).Message);
		}
	}
}
