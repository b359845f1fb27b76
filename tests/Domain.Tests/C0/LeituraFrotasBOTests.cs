/*
 * Checks that exceptions attached to a fleet reading take its repository and follow its Id while
 * attached. One removed with RemoveExcecao keeps its last Id 12 when the reading moves to 13, and
 * RemoveExcecoes empties the list.
 */
using Domain.Frotas;
using Xunit;

namespace Domain.Tests.C0
{
	public class LeituraFrotasBOTests
	{
		[Fact]
		public void C0_25_anexa_e_desanexa_excecoes_da_leitura()
		{
			var repo = Fakes.Repo();
			var leitura = new LeituraFrotasBO().Com(repo);
			var a = new LeituraFrotasBO.Excecao(); var b = new LeituraFrotasBO.Excecao();
			leitura.AdicionaExcecoes(new[] { a, b });
			Assert.Same(repo.Object, a.Repositorio);
			leitura.Id = 12;
			Assert.Equal(new[] { 12, 12 }, new[] { a.IdLeitura, b.IdLeitura });
			leitura.RemoveExcecao(a);
			leitura.Id = 13;
			Assert.Equal(new[] { 12, 13 }, new[] { a.IdLeitura, b.IdLeitura });
			leitura.RemoveExcecoes();
			Assert.Empty(leitura.Excecoes);
		}
	}
}
