/*
 * Checks that ContaDoBudgetBO.Atualiza copies name, parent account, level, order and nature from
 * the DTO unchanged.
 */
using System;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Pecuaria;
using Domain.Vendas;
using Xunit;

namespace Domain.Tests.C6
{
	public class ContaDoBudgetBOTests
	{
		[Fact]
		public void C6_18_ContaDoBudget_Atualiza_copia_nome_mae_grau_ordem_natureza()
		{
			var conta = new ContaDoBudgetBO();
			conta.Atualiza(new ContaDoBudgetDTO { Nome = "Despesas", IdContaMae = 7, Grau = 2, Ordem = 4, Natureza = "D" });
			Assert.Equal(new object[] { "Despesas", 7, 2, 4, "D" }, new object[] { conta.Nome, conta.IdContaMae, conta.Grau, conta.Ordem, conta.Natureza });
		}
	}
}
