/*
 * Checks that ClassificacaoDeProdutoBO.Atualiza reconciles its lines with a DTO by Id. A known Id
 * keeps its object, a line without a known Id becomes a new item, lines absent from the DTO are
 * dropped, and kept lines follow the classification's Id.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Graos;
using Xunit;

namespace Domain.Tests.C2
{
	public class ClassificacaoDeProdutoBOTests
	{
		[Fact]
		public void C2_22_classificacao_reaproveita_linhas_pelo_id()
		{
			var classificacao = new ClassificacaoDeProdutoBO();
			var existente = new ClassificacaoDeProdutoBO.Item { Id = 8, IdVariavel = 1 };
			// Item 9 is not in the DTO and disappears; the Id-less DTO line becomes a new item
			// with Id 0.
			classificacao.AdicionaItens(new[] { existente, new ClassificacaoDeProdutoBO.Item { Id = 9 } });
			classificacao.Atualiza(new ClassificacaoDeProdutoDTO
			{
				Id = 3, IdCultura = 2, Tipo = "Entrada", QuantidadeBase = 30000,
				Itens = new List<ClassificacaoDeProdutoDTO.Item>
				{
					new ClassificacaoDeProdutoDTO.Item { Id = 8, IdVariavel = 5, Leitura = 14.5m, PercentagemDesconto = 1.5m, QuantidadeDesconto = 450 },
					new ClassificacaoDeProdutoDTO.Item { IdVariavel = 6, Leitura = 2 }
				}
			});
			Assert.Same(existente, classificacao.Itens[0]);
			Assert.Equal(new[] { (8, 5, 14.5m, 3), (0, 6, 2m, 3) }, classificacao.Itens.Select(i => (i.Id, i.IdVariavel, i.Leitura, i.IdClassificacao)));
			Assert.Equal((450, 1.5m, 2, "Entrada"), (existente.QuantidadeDesconto, existente.PercentagemDesconto, classificacao.IdCultura, classificacao.Tipo));

			var novo = classificacao.Itens[1];
			var dto = new ClassificacaoDeProdutoDTO { Id = 3, Itens = new List<ClassificacaoDeProdutoDTO.Item> { new ClassificacaoDeProdutoDTO.Item { Id = 8 }, new ClassificacaoDeProdutoDTO.Item(), new ClassificacaoDeProdutoDTO.Item() } };
			classificacao.Atualiza(dto);
			classificacao.Atualiza(dto);
			// Applying the same DTO with two Id-less lines twice still gives three items, so such
			// lines do not pile up.
			Assert.Equal(3, classificacao.Itens.Count);
			dto.Itens.RemoveRange(1, 2);
			classificacao.Atualiza(dto);
			classificacao.Id = 4;
			// After the Id-less lines are removed, only the retained item follows the change to Id
			// 4; the detached one keeps 3.
			Assert.Equal((4, 3), (existente.IdClassificacao, novo.IdClassificacao));

			classificacao.Atualiza(new ClassificacaoDeProdutoDTO { Id = 4, Itens = new List<ClassificacaoDeProdutoDTO.Item> { new ClassificacaoDeProdutoDTO.Item { Id = 12 } } });
			Assert.Equal(12, Assert.Single(classificacao.Itens).Id);
		}
	}
}
