/*
 * Checks that Normalize collapses the two Pluviometro entries with the same farm name into one
 * Fazendas entry, and that Denormalize restores the name from that list and each key.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.normalizer;
using Xunit;

namespace Domain.Tests.C3
{
	public class PluviometrosNormalizerTests
	{
		[Fact]
		public void C3_62_pluviometros_ida_e_volta()
		{
			var dto = new PluviometrosDTO { Pluviometros = new List<PluviometrosDTO.Pluviometro> { new PluviometrosDTO.Pluviometro { NomeDaFazenda = "BOA VISTA" }, new PluviometrosDTO.Pluviometro { NomeDaFazenda = "BOA VISTA" } } };
			dto.Normalize();
			// Each item is rebuilt with only NomeDaFazendaKey, so after Denormalize the names can
			// only come from the shared Fazendas list.
			var recebido = new PluviometrosDTO { Fazendas = dto.Fazendas, Pluviometros = dto.Pluviometros.Select(p => new PluviometrosDTO.Pluviometro { NomeDaFazendaKey = p.NomeDaFazendaKey }).ToList() };
			recebido.Denormalize();

			Assert.Single(dto.Fazendas);
			Assert.All(recebido.Pluviometros, p => Assert.Equal("BOA VISTA", p.NomeDaFazenda));
		}
	}
}
