/*
 * Checks that cloning a service sheet copies its fields and clones each item into a new list. It
 * also checks the due-date rule shared by sheets and their items: the fixed day falls after the
 * final reference date, or in the following month, and is capped at the month's last day.
 */
using System;
using System.ComponentModel;
using Domain.entity;
using Xunit;

namespace Domain.Tests
{
	public class FolhaDeServicosTests
	{
		[Fact]
		public void C6_48_Clone_copia_a_folha_e_clona_cada_item()
		{
			var item = new ItemDeFolhaDeServicos { Id = 8, IdFolhaDeServicos = 5, Quantidade = 3m, ValorUnitario = 100m, Valor = 300m, DescricaoDosServicos = "Plantio",
				DescricaoParaNF = "Plantio NF", DiaDeVencimento = 10, IsTotal = true, Situacao = "Aberta" };
			var folha = new FolhaDeServicos { Id = 5, IdEmpresa = 2, IdCliente = 40, DiaDeVencimento = 10, DataDeAbertura = new DateTime(2024, 5, 2),
				DescricaoDosServicos = "Plantio", ValorTotal = 300m, Itens = new BindingList<ItemDeFolhaDeServicos> { item } };

			var copia = folha.Clone();

			// The clone must own a new item list, so editing the copy's items leaves the original
			// sheet untouched.
			Assert.NotSame(folha.Itens, copia.Itens);
			Assert.Equal(new object[] { 5, 2, 40, 10, new DateTime(2024, 5, 2), "Plantio", 300m },
				new object[] { copia.Id, copia.IdEmpresa, copia.IdCliente, copia.DiaDeVencimento, copia.DataDeAbertura, copia.DescricaoDosServicos, copia.ValorTotal });
			var itemCopiado = Assert.Single(copia.Itens);
			Assert.NotSame(item, itemCopiado);
			Assert.Equal(new object[] { 8, 5, 3m, 100m, 300m, "Plantio" },
				new object[] { itemCopiado.Id, itemCopiado.IdFolhaDeServicos, itemCopiado.Quantidade, itemCopiado.ValorUnitario, itemCopiado.Valor, itemCopiado.DescricaoDosServicos });
			Assert.Equal(("Plantio NF", true, "Aberta"), (itemCopiado.DescricaoParaNF, itemCopiado.IsTotal, itemCopiado.Situacao));
			// With no final reference date the opening date 2 May is used, and day 10 falls on 10
			// June.
			Assert.Equal(new DateTime(2024, 6, 10), itemCopiado.CalculaVencimento(null, new DateTime(2024, 5, 2)));
		}

		[Fact]
		public void C6_49_vencimento_no_dia_fixado_apos_a_referencia_final_ou_no_mes_seguinte()
		{
			var folha = new FolhaDeServicos { DiaDeVencimento = 25, DataDeReferenciaFinal = new DateTime(2024, 6, 20) };
			// The final reference date is 20 June; day 25 still lies ahead in that month, so it is
			// due on 25 June.
			Assert.Equal(new DateTime(2024, 6, 25), folha.CalculaVencimento());

			folha.DiaDeVencimento = 5;
			// Day 5 has already passed by 20 June, so the due date moves to 5 July.
			Assert.Equal(new DateTime(2024, 7, 5), folha.CalculaVencimento());

			folha = new FolhaDeServicos { DiaDeVencimento = 10, DataDeAbertura = new DateTime(2024, 2, 3) };
			Assert.Equal(new DateTime(2024, 3, 10), folha.CalculaVencimento());

			folha.DiaDeVencimento = 31;
			// Day 31 is expected to land on 29 February 2024, the last day of that leap-year
			// February.
			Assert.Equal(new DateTime(2024, 2, 29), folha.CalculaVencimento());
		}

		[Fact]
		public void C6_49_vencimento_do_item_segue_a_mesma_regra()
		{
			var item = new ItemDeFolhaDeServicos { DiaDeVencimento = 31 };
			// April has only 30 days, so day 31 is capped at 30 April.
			Assert.Equal(new DateTime(2024, 4, 30), item.CalculaVencimento(null, new DateTime(2024, 4, 15)));

			item.DiaDeVencimento = 5;
			// When a final reference date is given it is used ahead of the second argument: 20
			// June with day 5 gives 5 July.
			Assert.Equal(new DateTime(2024, 7, 5), item.CalculaVencimento(new DateTime(2024, 6, 20), new DateTime(2024, 5, 1)));
		}
	}
}
