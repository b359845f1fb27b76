/*
 * Tests the feed-mill business objects. Atualiza copies DTO fields, and derived values are
 * checked: the year-month key, the ingredient total and the feed still available. Child items
 * follow the parent id.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Racoes;
using Xunit;

namespace Domain.Tests.C4a
{
	public class RacoesTests
	{
		[Fact]
		public void C4_03_atualiza_custo_fabril_e_compoe_ano_e_mes()
		{
			var custo = new CustoFabrilRacoesBO();
			custo.Atualiza(new CustosFabrisRacoesDTO.CustoDTO { Ano = 2024, Mes = 3, IdGranja = 5, Valor = 1234.5m });

			// AnoEMes is year × 100 + month: 2024 × 100 + 3 = 202403.
			Assert.Equal(202403, custo.AnoEMes);
			Assert.Equal(5, custo.IdGranja);
			Assert.Equal(1234.5m, custo.Valor);
		}

		[Fact]
		public void C4_04_atualiza_formula_troca_itens_e_soma_ingredientes()
		{
			var formula = new FormulaDeRacaoBO { Id = 12 };
			// Item 99 checks that Atualiza replaces existing items instead of adding to them.
			formula.AdicionaItem(new FormulaDeRacaoBO.Item { IdProduto = 99, Quantidade = 1000 });
			formula.Atualiza(new FormulaDeRacaoDTO { IdProduto = 40, Versao = 2, DataDaImplantacao = new DateTime(2024, 1, 2), PercentagemMilhoSeco = 60, PercentagemMilhoUmido = 40,
				Itens = new List<FormulaDeRacaoDTO.Item> { new FormulaDeRacaoDTO.Item { IdProduto = 1, Quantidade = 650.5m, Tolerancia = 1 }, new FormulaDeRacaoDTO.Item { IdProduto = 2, Quantidade = 349.5m } } });

			Assert.Equal(2, formula.Itens.Count);
			Assert.All(formula.Itens, i => Assert.Equal(12, i.IdFormulaDeRacao));
			// The total is the sum of item quantities: 650.5 + 349.5 = 1000. After removing the
			// first item, only 349.5 remains.
			Assert.Equal(1000m, formula.QuantidadeTotalDeIngredientes);
			Assert.Equal(40, formula.IdProduto);
			Assert.Equal(60m, formula.PercentagemMilhoSeco);
			Assert.Equal(40m, formula.PercentagemMilhoUmido);

			formula.Id = 13;
			Assert.All(formula.Itens, i => Assert.Equal(13, i.IdFormulaDeRacao));
			formula.RemoveItem(formula.Itens[0]);
			Assert.Equal(349.5m, formula.QuantidadeTotalDeIngredientes);
		}

		[Fact]
		public void C4_05_atualiza_prescricao_com_medicamentos_e_racao_disponivel()
		{
			var prescricao = new PrescricaoDeMedicamentosParaRacaoBO();
			prescricao.Atualiza(new PrescricaoDeMedicamentosParaRacaoDTO
			{
				DataDeEmissao = new DateTime(2024, 2, 1), DiasDeValidade = 30, QuantidadeDeRacao = 5000,
				Granja = new PrescricaoDeMedicamentosParaRacaoDTO.GranjaDTO { Id = 3 }, Racao = new ItemDeEstoqueDTO { Id = 44 }, Veterinario = new ClienteFornecedorDTO { Id = 9 },
				MedicamentosPrescritos = new List<PrescricaoDeMedicamentosParaRacaoDTO.MedicamentoPrescritoDTO>
				{
					new PrescricaoDeMedicamentosParaRacaoDTO.MedicamentoPrescritoDTO { Medicamento = new ItemDeEstoqueDTO { Id = 70 }, DoseMgPorKgPV = 2.5m, InclusaoKgPorTon = 0.4m, Sequencia = 1 }
				}
			});
			// Dosed quantity is set after Atualiza. Available feed is prescribed minus dosed: 5000
			// − 1200 = 3800.
			prescricao.QuantidadeDeRacaoDosada = 1200;

			var medicamento = Assert.Single(prescricao.MedicamentosPrescritos);
			Assert.Equal(70, medicamento.IdMedicamento);
			Assert.Equal(0.4m, medicamento.InclusaoKgPorTon);
			Assert.Equal(3, prescricao.IdGranja);
			Assert.Equal(44, prescricao.IdRacao);
			Assert.Equal(9, prescricao.IdVeterinario);
			Assert.Equal(30, prescricao.DiasDeValidade);
			Assert.Equal(3800m, prescricao.QuantidadeDeRacaoDisponivel);

			prescricao.RemoveMedicamentosPrescritos();
			Assert.Empty(prescricao.MedicamentosPrescritos);
		}
	}
}
