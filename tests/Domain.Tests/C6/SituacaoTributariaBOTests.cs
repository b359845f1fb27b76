/*
 * Checks that updating a tax situation from its DTO copies the code, the description, the flags
 * that were set and the concurrency timestamp.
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
	public class SituacaoTributariaBOTests
	{
		[Fact]
		public void C6_08_SituacaoTributaria_Atualiza_copia_cst_e_indicadores()
		{
			var bo = new SituacaoTributariaBO();
			bo.Atualiza(new SituacaoTributariaDTO { Cst = "200", Descricao = "Alíquota reduzida", IsIbsCbs = true, IsRed = true, IsAjusteCompet = true, TimeStamp = new byte[] { 1 } });
			// Flags the DTO leaves unset must come out false, so the update is expected to copy
			// every indicator rather than merge with earlier values.
			Assert.Equal(new object[] { "200", "Alíquota reduzida", true, false, true, false, false, false, true },
				new object[] { bo.Cst, bo.Descricao, bo.IsIBSCBS, bo.IsIBSCBSMono, bo.IsRed, bo.IsDif, bo.IsTransfCred, bo.IsCredPresIBSZFM, bo.IsAjusteCompet });
			Assert.Equal(new byte[] { 1 }, bo.TimeStamp);
		}
	}
}
