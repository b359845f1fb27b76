/*
 * Checks that ChequeAEmitirBO.Atualiza copies the date, IdClienteFornecedor, IdContaCorrente,
 * NomeDoFavorecido and Valor of a ChequeAEmitirDTO onto the business object unchanged.
 */
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class ChequeAEmitirBOTests
	{
		[Fact]
		public void C3_32_atualiza_cheque_a_emitir()
		{
			var cheque = new ChequeAEmitirBO();
			cheque.Atualiza(new ChequeAEmitirDTO { Data = D(2024, 5, 2), IdClienteFornecedor = 9, IdContaCorrente = 3, NomeDoFavorecido = "ACME", Valor = 1500m });

			Assert.Equal(D(2024, 5, 2), cheque.Data);
			Assert.Equal(9, cheque.IdClienteFornecedor);
			Assert.Equal(3, cheque.IdContaCorrente);
			Assert.Equal("ACME", cheque.NomeDoFavorecido);
			Assert.Equal(1500m, cheque.Valor);
		}
	}
}
