/*
 * Checks that ConfirmacaoDeEntregaPackingBO.Atualiza takes Id, IdPalletDaProducao,
 * NomeDoRecebedor, IsProblema and Observacoes from the DTO; the order id and date are set but not
 * asserted.
 */
using DataTransfer.DTO;
using Domain.Packing;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class ConfirmacaoDeEntregaPackingBOTests
	{
		[Fact]
		public void C3_33_registra_confirmacao_de_entrega_do_pallet()
		{
			var confirmacao = new ConfirmacaoDeEntregaPackingBO();
			confirmacao.Atualiza(new ConfirmacaoDeEntregaPackingDTO { Id = 4, IdOrdemDeProducao = 7, IdPalletDaProducao = 12, DataEHora = D(2024, 5, 2), NomeDoRecebedor = "ANA", IsProblema = true, Observacoes = "caixa amassada" });

			Assert.Equal(4, confirmacao.Id);
			Assert.Equal(12, confirmacao.IdPalletDaProducao);
			Assert.Equal("ANA", confirmacao.NomeDoRecebedor);
			Assert.True(confirmacao.IsProblema);
			Assert.Equal("caixa amassada", confirmacao.Observacoes);
		}
	}
}
