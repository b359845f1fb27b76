/*
 * Tests a crop field. On Atualiza the field creates or renames its cost center from the
 * agricultural year, plot, crop, variety and area, and it builds its description and estimated
 * output from the same lookups. Lavoura stubs each lookup for plot 2, farm 1, crop 4, variety 3
 * and year 2024, and returns a field of 120.5 with productivity 3.333.
 */
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.interfaces;
using Domain.PlanejamentoAgricola;
using Moq;
using Xunit;
using static DataTransfer.DTO.EditaLavouraDTO;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class LavouraBOTests
	{
		readonly Mock<IRepositorio> repo = Repo();

		LavouraBO Lavoura(int? idVariedade = 3)
		{
			repo.M(r => r.Talhoes).Setup(t => t.ConsultaTalhao(2)).Returns(new TalhaoBO { Codigo = "T01", Nome = "T01 - Baixada", IdFazenda = 1 });
			repo.M(r => r.Fazendas).Setup(f => f.ConsultaFazenda(1)).Returns(new FazendaBO { Nome = "Fazenda Santa Rita", IdUnidadeDeNegocio = 6 });
			repo.M(r => r.Culturas).Setup(c => c.Consulta(4)).Returns(new CulturaBO { Nome = "SOJA" });
			repo.M(r => r.Variedades).Setup(v => v.ConsultaVariedade(3)).Returns(new VariedadeBO { Nome = "M6410" });
			repo.M(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(2024)).Returns(new AnoAgricolaBO { AnoFormatado = "2024/2025" });
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsInt("ID_UNIDADE_DE_MEDIDA_DE_LAVOURA")).Returns(11);
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametro("UNIDADE_DE_AREA")).Returns("ha");
			return new LavouraBO { Repositorio = repo.Object, IdTalhao = 2, IdFazenda = 1, IdCultura = 4, IdVariedade = idVariedade, Area = 120.5m, Produtividade = 3.333m };
		}

		[Fact]
		public void C2_46_atualiza_a_lavoura_e_cria_ou_sincroniza_o_centro_de_custo()
		{
			var lavoura = Lavoura();
			var dto = new LavouraDTO { Area = 1234.5m, IdAnoAgricola = 2024, IdCultura = 4, IdFazenda = 1, IdTalhao = 2, IdVariedade = 3, Situacao = true, Produtividade = 60, Safra = "24/25" };
			PtBr(() => lavoura.Atualiza(dto));
			var centro = lavoura.CentroDeCusto;
			// The center is named from the year, plot name, crop plus variety, and the area with
			// its unit. Its capacity is the area, its unit is farm 1's business unit 6, and its
			// measure unit comes from the parameter, 11.
			Assert.Equal(("2024/2025 - T01 - Baixada - SOJA M6410 - 1.234,5 ha", 1234.5m, 6, 11, "Produtivo", true), (centro.Nome, centro.Capacidade, centro.IdUnidade.Value, centro.IdUnidadeDeMedida, centro.Tipo, centro.Ativo));
			Assert.Equal((60m, "24/25"), (lavoura.Produtividade, lavoura.Safra));

			var existente = new CentroDeCustoBO { Id = 70 };
			repo.M(r => r.CentrosDeCustos).Setup(c => c.Consulta(70)).Returns(existente);
			var salva = new LavouraBO { Repositorio = repo.Object, IdCentroDeCusto = 70 };
			dto.IdLavoura = 9;
			dto.IdVariedade = 0;
			// IdCentroDeCusto 70 reuses the existing center and renames it. IdVariedade 0 clears
			// the variety, so the variety drops out of the name.
			PtBr(() => salva.Atualiza(dto));
			Assert.Same(existente, salva.CentroDeCusto);
			Assert.Equal((null, "2024/2025 - T01 - Baixada - SOJA - 1.234,5 ha"), (salva.IdVariedade, existente.Nome));
		}

		[Fact]
		public void C2_47_descreve_a_lavoura_e_estima_a_producao()
		{
			var lavoura = Lavoura();
			// Estimated output is 120.5 × 3.333 = 401.6265, rounded to 401.63. The farm shows
			// upper-cased, without "Fazenda".
			Assert.Equal(("SANTA RITA - T01 BAIXADA - SOJA M6410 - 120,5 ha", "SOJA M6410", 401.63m), (lavoura.Descricao, lavoura.NomeDaCulturaEVariedade, lavoura.ProducaoEstimada));
			var semVariedade = Lavoura(null);
			// With no variety the description keeps a double space, while NomeDaCulturaEVariedade
			// is just the crop.
			Assert.Equal(("SANTA RITA - T01 BAIXADA - SOJA  - 120,5 ha", "SOJA"), (semVariedade.Descricao, semVariedade.NomeDaCulturaEVariedade));
			// A field with no farm set has an empty description.
			Assert.Equal("", new LavouraBO { Repositorio = repo.Object, IdTalhao = 2 }.Descricao);
			repo.M(r => r.Talhoes).Setup(t => t.ConsultaTalhao(5)).Returns(new TalhaoBO { Nome = "Baixada", IdFazenda = 1 });
			// Plot 5 has no code, which leaves two spaces before BAIXADA.
			Assert.Equal("SANTA RITA -  BAIXADA - SOJA M6410 - 120,5 ha", new LavouraBO { Repositorio = repo.Object, IdTalhao = 5, IdFazenda = 1, IdCultura = 4, IdVariedade = 3, Area = 120.5m }.Descricao);
		}
	}
}
