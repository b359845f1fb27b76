/*
 * Checks that CondutorBO.Atualiza copies Cpf, Nome, IdFornecedor and IsAtivo from a CondutorDTO;
 * the TimeStamp passed in is not asserted.
 */
using DataTransfer.DTO;
using Domain.Vendas;
using Xunit;

namespace Domain.Tests.C3
{
	public class CondutorBOTests
	{
		[Fact]
		public void C3_24_atualiza_condutor()
		{
			var condutor = new CondutorBO();
			condutor.Atualiza(new CondutorDTO { Cpf = "12345678909", Nome = "JOÃO", IdFornecedor = 4, IsAtivo = true, TimeStamp = new byte[] { 1 } });

			Assert.Equal("12345678909", condutor.Cpf);
			Assert.Equal("JOÃO", condutor.Nome);
			Assert.Equal(4, condutor.IdFornecedor);
			Assert.True(condutor.IsAtivo);
		}
	}
}
