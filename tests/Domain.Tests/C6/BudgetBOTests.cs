/*
 * Checks that BudgetBO.Atualiza flattens a four-level tree of verbas into the leaf (analytic) ones
 * with their values, and that Valida reports each missing field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Xunit;
using V = DataTransfer.DTO.BudgetDTO.Verba;

namespace Domain.Tests.C6
{
	public class BudgetBOTests
	{
		/// <summary>
		/// ValorTotal is always twelve times Valor01, so 10 gives 120.
		/// </summary>
		static V Verba(int idConta, decimal valor01, params V[] subordinadas)
			=> new V { IdConta = idConta, Valor01 = valor01, ValorTotal = valor01 * 12, VerbasSubordinadas = subordinadas.ToList() };

		[Fact]
		public void C6_20_carrega_arvore_de_4_niveis_e_lista_verbas_analiticas()
		{
			var dto = new BudgetDTO { Id = 3, Numero = 1, Versao = 2, Titulo = "Safra 24/25", IdAnoAgricola = 8, IdsEmpresas = new List<int> { 1 }, IdsUnidadesDeNegocio = new List<int> { 2 },
				Verbas = new List<V> { Verba(1, 0m, Verba(11, 0m, Verba(111, 0m, Verba(1111, 10m), Verba(1112, 20m)))), Verba(2, 0m, Verba(21, 0m, Verba(211, 0m, Verba(2111, 5m)))) } };
			var budget = new BudgetBO();

			budget.Atualiza(dto);
			budget.Id = 44;

			Assert.Equal(new object[] { 1, 2, "Safra 24/25", 8 }, new object[] { budget.Numero, budget.Versao, budget.Titulo, budget.IdAnoAgricola });
			// Leaves come out depth first, left to right, and the intermediate levels are left
			// out.
			Assert.Equal(new[] { 1111, 1112, 2111 }, budget.VerbasAnaliticas.Select(v => v.IdConta));
			Assert.Equal(new[] { 10m, 20m, 5m }, budget.VerbasAnaliticas.Select(v => v.Valor01));
			Assert.Equal(new[] { 120m, 240m, 60m }, budget.VerbasAnaliticas.Select(v => v.ValorTotal));
			// Id is set after Atualiza and every leaf still reports 44.
			Assert.All(budget.VerbasAnaliticas, v => Assert.Equal(44, v.IdBudget));
		}

		[Theory]
		[InlineData(0, "Safra", "Ano não informado!\r\n")]
		[InlineData(8, " ", "Título não informado!\r\n")]
		[InlineData(0, null, "Ano não informado!\r\nTítulo não informado!\r\n")]
		public void C6_21_Valida_exige_ano_e_titulo(int idAno, string titulo, string erro)
		{
			var budget = new BudgetBO { IdAnoAgricola = idAno, Titulo = titulo };
			// The expected text uses CRLF and is converted to the platform newline. Both messages
			// pile up in one exception, and a blank title counts as missing.
			Assert.Equal(erro.Replace("\r\n", Environment.NewLine), Assert.Throws<Exception>(() => budget.Valida()).Message);
			// A budget with both a year and a title must pass without throwing.
			new BudgetBO { IdAnoAgricola = 8, Titulo = "Safra" }.Valida();
		}
	}
}
