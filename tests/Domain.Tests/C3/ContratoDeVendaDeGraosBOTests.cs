/*
 * Tests ContratoDeVendaDeGraosBO. Atualiza drops the DTO's summary rows and keeps children tied to
 * the contract Id, parcels become receivable forecasts, and shipped and confirmed loads are
 * fetched once and reused. The mocked IRepositorio supplies the business unit's parent, the stock
 * item's name and the unit abbreviation used in the forecast text.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.Vendas;
using Moq;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class ContratoDeVendaDeGraosBOTests
	{
		/// <summary>
		/// Rows flagged IsSummary are expected to be discarded, leaving one delivery and two
		/// parcels.
		/// </summary>
		static ContratoDeVendaDeGraosDTO Dto() => new ContratoDeVendaDeGraosDTO
		{
			Id = 5, Numero = "12", IdCliente = 3, IdEmpresa = 1, IdItemDeEstoque = 8, IdUnidadeDeNegocio = 4, IdAnoAgricola = 2,
			DataDoContrato = D(2024, 1, 10), VolumeNegociado = 60000, PrecoDeVenda = 120m,
			Entregas = new List<ContratoDeVendaDeGraosDTO.Entrega> { new ContratoDeVendaDeGraosDTO.Entrega { Id = 1, Quantidade = 60000 }, new ContratoDeVendaDeGraosDTO.Entrega { IsSummary = true } },
			Parcelas = new List<ContratoDeVendaDeGraosDTO.Parcela>
			{
				new ContratoDeVendaDeGraosDTO.Parcela { Id = 1, Data = D(2024, 3, 1), ValorEstimado = 70000m },
				new ContratoDeVendaDeGraosDTO.Parcela { Id = 2, Data = D(2024, 4, 1), ValorEstimado = 50000m },
				new ContratoDeVendaDeGraosDTO.Parcela { IsSummary = true },
			},
			ComprasVinculadas = new List<ContratoDeVendaDeGraosDTO.CompraVinculada> { new ContratoDeVendaDeGraosDTO.CompraVinculada { Id = 9, IdItemDeOrdem = 77, Quantidade = 10m } },
		};

		static ContratoDeVendaDeGraosBO Contrato(Mock<IRepositorio> repo)
		{
			var c = new ContratoDeVendaDeGraosBO { Repositorio = repo.Object };
			c.Atualiza(Dto());
			return c;
		}

		[Fact]
		public void C3_01_atualiza_contrato_sem_linhas_de_resumo_e_filhos_seguem_o_id()
		{
			var c = Contrato(new Mock<IRepositorio>());
			// A second Atualiza with the same DTO must not duplicate children.
			c.Atualiza(Dto());

			Assert.Single(c.Entregas);
			Assert.Equal(2, c.Parcelas.Count);
			var compra = Assert.Single(c.ComprasVinculadas);
			Assert.Equal(77, compra.IdItemDeOrdem);
			c.Id = 40;
			Assert.Equal(40, c.Entregas[0].IdContratoDeVenda);
			Assert.Equal(40, c.Parcelas[1].IdContratoDeVenda);
			Assert.Equal(40, compra.IdContrato);
			// After removal the purchase no longer follows the contract's Id and keeps the 40 it
			// had.
			c.RemoveCompraVinculada(compra);
			c.Id = 41;
			Assert.Equal(40, compra.IdContrato);
		}

		static Mock<IRepositorio> RepoDePrevisoes()
		{
			var repo = new Mock<IRepositorio>();
			// Business unit 4 maps to parent unit 40, the id the forecasts are expected to carry.
			repo.Com(r => r.UnidadesDeNegocio).Setup(u => u.ConsultaUnidade(4)).Returns(new UnidadeDeNegocioBO { IdUnidadeMae = 40 });
			var unidades = repo.Com(r => r.UnidadesDeMedida);
			unidades.Setup(u => u.ConsultaUnidade(6)).Returns(new UnidadeDeMedidaBO { Abreviatura = "KG" });
			repo.Com(r => r.ItensDeEstoque).Setup(i => i.Consulta(8)).Returns(new ItemDeEstoqueBO { Nome = "SOJA", IdUnidade = 6 });
			return repo;
		}

		[Fact]
		public void C3_02_gera_previsoes_financeiras_das_parcelas()
		{
			// pt-BR formatting gives "60.000" for the negotiated volume in the observation text.
			using (new PtBr())
			{
				var previsoes = Contrato(RepoDePrevisoes()).GeraPrevisoesFinanceiras();

				Assert.Equal(2, previsoes.Count);
				Assert.Equal("Previsao", previsoes[1].Tipo);
				Assert.Equal(40, previsoes[1].IdUnidadeDeNegocio);
				Assert.Equal(50000m, previsoes[1].ValorPrincipal);
				// The parcel number is position over count, so the second of two parcels is "2/2".
				Assert.Equal("2/2", previsoes[1].NumeroParcela);
				Assert.Equal("Contrato 12", previsoes[1].NumeroDocumento);
				Assert.Equal("60.000 KG de SOJA", previsoes[1].Observacoes);
			}
		}

		[Fact]
		public void C3_02_sem_parcelas_recusa()
		{
			// A contract that was never updated has no parcels and is refused.
			var c = new ContratoDeVendaDeGraosBO();
			Assert.Equal("Vencimentos não definidos no contrato!", Assert.Throws<Exception>(() => c.GeraPrevisoesFinanceiras()).Message);
		}

		[Fact]
		public void C3_02_atualiza_previsoes_reaproveita_e_deixa_sobras_para_excluir()
		{
			var c = Contrato(RepoDePrevisoes());
			var existente = new ContaAReceberBO { Id = 1 };
			var sobra = new ContaAReceberBO { Id = 2 };

			var curta = new List<ContaAReceberBO> { existente };
			// The single existing receivable is reused for parcel 1 (70000) and a new one is
			// created for parcel 2; the used entry is removed from the input list.
			var r1 = c.AtualizaPrevisoesFinanceiras(curta);
			Assert.Same(existente, r1[0]);
			Assert.Equal(70000m, existente.ValorPrincipal);
			Assert.Equal(D(2024, 3, 1), existente.DataVencimento);
			Assert.Equal("2/2", r1[1].NumeroParcela);
			Assert.Empty(curta);

			var longa = new List<ContaAReceberBO> { new ContaAReceberBO(), new ContaAReceberBO(), sobra };
			// With three entries, two are used for the parcels and the third stays in the list,
			// left over for the caller to delete.
			Assert.Equal(2, c.AtualizaPrevisoesFinanceiras(longa).Count);
			Assert.Same(sobra, Assert.Single(longa));
		}

		[Fact]
		public void C3_03_cargas_e_precos_do_contrato()
		{
			var repo = new Mock<IRepositorio>();
			var contratos = repo.Com(r => r.ContratosDeVendaDeGraos);
			contratos.Setup(x => x.ListaCargasExpedidas(5)).Returns(new List<ContratoDeVendaDeGraosBO.CargaExpedida> { new ContratoDeVendaDeGraosBO.CargaExpedida { Quantidade = 30000m } });
			contratos.Setup(x => x.ListaCargasConfirmadas(5)).Returns(new List<ContratoDeVendaDeGraosBO.CargaConfirmada> { new ContratoDeVendaDeGraosBO.CargaConfirmada { Quantidade = 29000m } });
			var c = Contrato(repo);
			c.PrecoDeVenda = 100m;
			c.VolumeNegociado = 1000;

			Assert.Equal(30000m, Assert.Single(c.CargasExpedidas).Quantidade);
			Assert.Equal(29000m, Assert.Single(c.CargasConfirmadas).Quantidade);
			// The loads come from the repository by contract id 5 and are cached: the same list is
			// returned twice and the query runs once.
			Assert.Same(c.CargasExpedidas, c.CargasExpedidas);
			// Price per kg is the sale price divided by 60, and the gross total is 1000 × 100/60 =
			// 1666.666…, rounded to 1666.67.
			Assert.Equal(100m / 60, c.PrecoPorKg);
			Assert.Equal(1666.67m, c.ValorTotalBruto);
			contratos.Verify(x => x.ListaCargasExpedidas(5), Times.Once());
		}
	}
}
