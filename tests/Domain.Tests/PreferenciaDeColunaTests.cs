/*
 * Checks that Clona returns a distinct PreferenciaDeColuna whose six fields equal the original's.
 */
using Domain.entity;
using Xunit;

namespace Domain.Tests
{
	public class PreferenciaDeColunaTests
	{
		[Fact]
		public void C1_73_Clona_copia_todos_os_campos_da_preferencia_de_coluna()
		{
			var original = new PreferenciaDeColuna { Id = 3, IdUsuario = 9, NomeDaTela = "Romaneios", NomeDaColuna = "Peso", IsVisivel = true, TimeStamp = new byte[] { 1, 2 } };

			var clone = original.Clona();

			Assert.NotSame(original, clone);
			Assert.Equal(3, clone.Id);
			Assert.Equal(9, clone.IdUsuario);
			Assert.Equal("Romaneios", clone.NomeDaTela);
			Assert.Equal("Peso", clone.NomeDaColuna);
			Assert.True(clone.IsVisivel);
			// Equal compares the bytes, so this holds whether TimeStamp was copied or shared.
			Assert.Equal(new byte[] { 1, 2 }, clone.TimeStamp);
		}
	}
}
