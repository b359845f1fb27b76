/*
 * Checks that SelectableListFactory.Cria accepts several entity and DTO types, as well as plain
 * strings. It turns each into an item exposing Id, Caption, the source Objeto and a Selected flag
 * that SelectedIds reads.
 */
using System.Linq;
using DataTransfer.DTO;
using Domain.ControleAgricola;
using Domain.entity;
using Domain.PlanejamentoAgricola;
using Domain.selectable;
using Xunit;

namespace Domain.Tests.C3
{
	public class SelectableListFactoryTests
	{
		[Fact]
		public void C3_63_listas_selecionaveis_com_id_texto_e_objeto()
		{
			var fabrica = new SelectableListFactory();
			var empresa = new EmpresaDTO { Id = 1, Nome = "FAZENDA" };

			// Caption comes from Nome for most types and from AnoFormatado for AnoAgricolaDTO.
			var empresas = fabrica.Cria(new[] { empresa, new EmpresaDTO { Id = 2, Nome = "GRANJA" } });
			var anos = fabrica.Cria(new[] { new AnoAgricolaDTO { Id = 5, AnoFormatado = "2023/2024" } });
			var centros = fabrica.Cria(new[] { new CentroDeCusto { Id = 11, Nome = "LAVOURA" } });
			var culturas = fabrica.Cria(new[] { new CulturaBO { Id = 3, Nome = "SOJA" } });
			var fazendas = fabrica.Cria(new[] { new FazendaBO { Id = 4, Nome = "BOA VISTA" } });
			var nomes = fabrica.Cria(new[] { "A Vista", "30/60" });

			Assert.Equal(new[] { (1, "FAZENDA"), (2, "GRANJA") }, empresas.Select(i => (i.Id, i.Caption)));
			// Objeto must be the very instance passed in, not an equal copy.
			Assert.Same(empresa, empresas[0].Objeto);
			Assert.Equal((5, "2023/2024"), (anos[0].Id, anos[0].Caption));
			Assert.Equal((11, "LAVOURA"), (centros[0].Id, centros[0].Caption));
			Assert.Equal((3, "SOJA"), (culturas[0].Id, culturas[0].Caption));
			Assert.Equal((4, "BOA VISTA"), (fazendas[0].Id, fazendas[0].Caption));
			// Only captions are compared for strings.
			Assert.Equal(new[] { "A Vista", "30/60" }, nomes.Select(i => i.Caption));
			empresas[1].Selected = true;
			// SelectedIds returns the ids of items whose Selected flag is set, here only 2.
			Assert.Equal(new[] { 2 }, empresas.SelectedIds());
		}
	}
}
