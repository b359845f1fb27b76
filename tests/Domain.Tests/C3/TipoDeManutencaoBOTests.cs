/*
 * Checks that TipoDeManutencaoBO.Atualiza copies the description, notes, active flag and TimeStamp
 * bytes from a TipoDeManutencaoDTO.
 */
using DataTransfer.DTO;
using Domain.Frota;
using Xunit;

namespace Domain.Tests.C3
{
	public class TipoDeManutencaoBOTests
	{
		[Fact]
		public void C3_29_atualiza_tipo_de_manutencao()
		{
			var tipo = new TipoDeManutencaoBO();
			tipo.Atualiza(new TipoDeManutencaoDTO { Descricao = "TROCA DE ÓLEO", Observacoes = "a cada 250 h", IsAtivo = true, TimeStamp = new byte[] { 1 } });

			Assert.Equal("TROCA DE ÓLEO", tipo.Descricao);
			Assert.Equal("a cada 250 h", tipo.Observacoes);
			Assert.True(tipo.IsAtivo);
			// Assert.Equal compares array contents, so the TimeStamp passes whether it is copied
			// or shared.
			Assert.Equal(new byte[] { 1 }, tipo.TimeStamp);
		}
	}
}
