/*
 * Checks that a file BO copies every simple DTO field except Id and shares the DTO's byte array
 * rather than a copy. It also checks that Clona returns a different object with the same fields
 * and the BO's own Id 9.
 */
using DataTransfer.DTO;
using Domain.Administracao;
using Xunit;

namespace Domain.Tests.C0
{
	public class ArquivoBOTests
	{
		[Fact]
		public void C0_45_copia_o_arquivo_e_clona()
		{
			var dto = Fakes.Preenchido<ArquivoDTO>();
			dto.Dados = new byte[] { 1, 2 };
			var bo = new ArquivoBO { Id = 9 };
			bo.Atualiza(dto);
			Fakes.Copiou(dto, bo, "Id");
			Assert.Same(dto.Dados, bo.Dados);
			var copia = bo.Clona();
			Assert.NotSame(bo, copia);
			Fakes.Copiou(dto, copia, "Id");
			Assert.Equal(9, copia.Id);
		}
	}
}
