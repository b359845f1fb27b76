/*
 * Checks that the factory turns a depreciation DTO into one movement per item, copying the item
 * and value and setting the user id passed in and type 1. The monthly or annual flag decides
 * whether each movement gets a reference date or an agricultural year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Imobilizado;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class MovimentoDeImobilizadoFactoryTests
	{
		[Fact]
		public void C2_33_cria_um_movimento_de_depreciacao_por_item_mensal_ou_anual()
		{
			var dto = new ContabilizacaoDeDepreciacoesDTO
			{
				IsFrequenciaMensal = true, AnoDeReferencia = 2024, MesDeReferencia = 3, IdAnoAgricola = 2023, DataDoLancamento = D(2024, 3, 31),
				Itens = new List<ContabilizacaoDeDepreciacoesDTO.Item> { new ContabilizacaoDeDepreciacoesDTO.Item { IdItem = 1, ValorDaDepreciacao = 150 }, new ContabilizacaoDeDepreciacoesDTO.Item { IdItem = 2, ValorDaDepreciacao = 80 } }
			};
			var mensais = new MovimentoDeImobilizadoFactory().CriaMovimentos(dto, 9);
			Assert.Equal(new[] { (1, 150m), (2, 80m) }, mensais.Select(m => (m.IdItem, m.Valor)));
			// Monthly: the reference is the 1st of March 2024, there is no year, the movement is
			// dated on DataDoLancamento, and the user is 9.
			Assert.All(mensais, m => Assert.Equal((D(2024, 3, 1), (int?)null, D(2024, 3, 31), 9, 1), (m.DataDeReferencia.Value, m.IdAnoAgricola, m.DataDoMovimento, m.IdUsuario, m.IdTipo)));

			dto.IsFrequenciaMensal = false;
			dto.IsFrequenciaAnual = true;
			var anual = new MovimentoDeImobilizadoFactory().CriaMovimentos(dto, 9)[0];
			// Annual: there is no reference date, and the year is 2023, taken from the DTO.
			Assert.Equal(((DateTime?)null, 2023), (anual.DataDeReferencia, anual.IdAnoAgricola.Value));
		}
	}
}
