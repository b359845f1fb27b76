/*
 * Checks that a stock lot takes number, item and expiry from its DTO, and that Descricao appends
 * the expiry as day/month/two-digit year (31/03/25 under pt-BR). A later update with no date
 * leaves just the number.
 */
using System;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Xunit;

namespace Domain.Tests.C0
{
	public class LoteDeEstoqueBOTests
	{
		[Fact]
		public void C0_57_atualiza_o_lote_e_descreve_com_a_validade()
		{
			var bo = new LoteDeEstoqueBO();
			bo.Atualiza(new LoteDeEstoqueDTO { Numero = "L-7", IdItemDeEstoque = 20, DataDeValidade = new DateTime(2025, 3, 31) });
			Assert.Equal(20, bo.IdItemDeEstoque);
			Fakes.EmPtBr(() => Assert.Equal("L-7 - Validade 31/03/25", bo.Descricao));
			bo.Atualiza(new LoteDeEstoqueDTO { Numero = "L-8" });
			Assert.Equal("L-8", bo.Descricao);
		}
	}
}
