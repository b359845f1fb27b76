/*
 * Checks ExtendedSelectableListFactory.Create for several source types: the caption each item
 * gets, the id it keeps and which items start selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.dto;
using Domain.selectable;
using Domain.service;
using Xunit;

namespace Domain.Tests.C6
{
	public class ExtendedSelectableListFactoryTests
	{
		[Fact]
		public void C6_31_listas_de_selecao_com_ids_pre_selecionados()
		{
			var factory = new ExtendedSelectableListFactory();
			var empresas = factory.Create(new[] { new EmpresaDTO { Id = 1, Nome = "Matriz" }, new EmpresaDTO { Id = 2, Nome = "Filial" } }, new List<int> { 2 });
			Assert.Equal(new[] { "Matriz", "Filial" }, empresas.Select(i => i.Caption));
			Assert.Equal(new List<int> { 2 }, empresas.SelectedIds());
			// A null id list selects nothing.
			Assert.Empty(factory.Create(new[] { "A", "B" }, null).SelectedIds());
			var graos = factory.Create(new[] { "SOJA", "MILHO", "TRIGO" }, new List<int> { 1 });
			// Strings get their position as id, so selecting 1 marks MILHO.
			Assert.Equal(new[] { (0, false), (1, true), (2, false) }, graos.Select(i => (i.Id, i.Selected)));
			Assert.Equal("2023/2024", factory.Create(new[] { new AnoAgricolaDTO { Id = 5, AnoFormatado = "2023/2024" } }, null)[0].Caption);

			var veiculos = factory.Create(new[] { new ItemDeImobilizadoProxy { Id = 7, Descricao = "Trator", CodigoDeFrota = "T-01" }, new ItemDeImobilizadoProxy { Id = 8, Descricao = "Caminhão" } }, null);
			// The fleet code is added in parentheses only when one is present.
			Assert.Equal(new[] { "Trator (T-01)", "Caminhão" }, veiculos.Select(i => i.Caption));
			Fakes.EmPtBr(() =>
			{
				// Date and amount use pt-BR formats.
				Assert.Equal("02/04/2024 - 1.234,50", factory.Create(new[] { new NotaDeDebitoProxy { Id = 1, DataDeEmissao = new DateTime(2024, 4, 2), ValorTotal = 1234.5m } }, null)[0].Caption);
				var vinculo = factory.Create(new[] { new VinculoDePesagemDTO { IdDocumento = 33, DataDeReferencia = new DateTime(2024, 4, 2), TipoDeDocumento = "nf", NumeroDoDocumento = "123", PesoVinculado = 15000.5m } }, new List<int> { 33 })[0];
				// The document type is upper-cased, the weight keeps its decimal, and the item's
				// id is IdDocumento.
				Assert.Equal(("02/04/2024 - NF 123 - 15.000,5 Kg", 33, true), (vinculo.Caption, vinculo.Id, vinculo.Selected));
			});
		}
	}
}
