/*
 * Tests MoedaBO. Atualiza copies the name and symbol, and UltimoValor loads the latest value
 * through the repository once.
 */
using DataTransfer.DTO;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C3
{
	public class MoedaBOTests
	{
		[Fact]
		public void C3_30_atualiza_moeda_e_consulta_ultimo_valor()
		{
			var repo = new Mock<IRepositorio>();
			var valor = new ValorDeMoedaBO();
			var valores = repo.Com(r => r.ValoresDeMoedas);
			valores.Setup(v => v.ConsultaUltimoValor(2)).Returns(valor);
			var moeda = new MoedaBO { Repositorio = repo.Object, Id = 2 };
			moeda.Atualiza(new MoedaDTO { Nome = "DÓLAR", Simbolo = "US$" });

			Assert.Equal("DÓLAR", moeda.Nome);
			Assert.Equal("US$", moeda.Simbolo);
			// Two reads return the same object, pass the repository to it, and trigger exactly one
			// query.
			Assert.Same(valor, moeda.UltimoValor);
			Assert.Same(valor, moeda.UltimoValor);
			Assert.Same(repo.Object, valor.Repositorio);
			valores.Verify(v => v.ConsultaUltimoValor(2), Times.Once());
			// Currency 3 has no setup, so the query returns null and UltimoValor is null.
			Assert.Null(new MoedaBO { Repositorio = repo.Object, Id = 3 }.UltimoValor);
		}
	}
}
