/*
 * Tests that updating TabelaDeCustosDeRecepcaoBO copies the header fields and replaces its
 * moisture bands with the DTO's. It also tests that each band's IdTabela follows the table's Id
 * only while the band belongs to the table.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Graos;
using Xunit;

namespace Domain.Tests.C4b
{
	public class TabelaDeCustosDeRecepcaoBOTests
	{
		[Fact]
		public void C4_62_atualiza_tabela_substituindo_faixas()
		{
			var tabela = new TabelaDeCustosDeRecepcaoBO { Id = 6 };
			// This band (Umidade 1) must be gone after Atualiza: only the two DTO bands remain.
			tabela.AdicionaFaixa(new TabelaDeCustosDeRecepcaoBO.FaixaBO { Umidade = 1m });

			tabela.Atualiza(new TabelaDeCustosDeRecepcaoDTO
			{
				Nome = "Soja", IdItemDeEstoque = 2, Ativa = true,
				Faixas = new List<TabelaDeCustosDeRecepcaoDTO.Faixa>
				{
					new TabelaDeCustosDeRecepcaoDTO.Faixa { Id = 1, Umidade = 14m, CustoPorTonelada = 5m, PercDeRetencao = 0m },
					new TabelaDeCustosDeRecepcaoDTO.Faixa { Id = 2, Umidade = 18m, CustoPorTonelada = 9m, PercDeRetencao = 1.5m },
				}
			});

			Assert.Equal(("Soja", 2, true), (tabela.Nome, tabela.IdItemDeEstoque, tabela.Ativa));
			Assert.Equal(new[] { (14m, 5m, 0m), (18m, 9m, 1.5m) }, tabela.Faixas.Select(f => (f.Umidade, f.CustoPorTonelada, f.PercDeRetencao)));
			Assert.All(tabela.Faixas, f => Assert.Equal(6, f.IdTabela));

			// Changing Id updates IdTabela on the bands still in the table. The band removed
			// before Id becomes 9 keeps 8.
			tabela.Id = 8;
			Assert.All(tabela.Faixas, f => Assert.Equal(8, f.IdTabela));
			var removida = tabela.Faixas[0];
			tabela.RemoveFaixa(removida);
			tabela.Id = 9;
			Assert.Equal(8, removida.IdTabela);
			Assert.Equal(9, Assert.Single(tabela.Faixas).IdTabela);
		}
	}
}
