/*
 * Tests FichaTecnicaPackingBO.Atualiza, which resolves the product and each component's stock item
 * through the repository. Component rows take their unit from the DTO and their parent id from the
 * ficha.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Packing;
using Moq;
using Xunit;

namespace Domain.Tests.C3
{
	public class FichaTecnicaPackingBOTests
	{
		/// <summary>
		/// Every component carries unit 6, which must be copied to IdUnidadeDeMedida.
		/// </summary>
		static FichaTecnicaPackingDTO.Item Componente(int id, decimal quantidade) => new FichaTecnicaPackingDTO.Item
		{
			ItemDeEstoque = new ItemDeEstoqueDTO { Id = id, UnidadeDeMedida = new UnidadeDeMedidaDTO { Id = 6 } }, Quantidade = quantidade,
		};

		[Fact]
		public void C3_34_atualiza_ficha_tecnica_e_componentes()
		{
			var repo = new Mock<IRepositorio>();
			var manga = new ItemDeEstoqueBO { Id = 8 };
			var caixa = new ItemDeEstoqueBO { Id = 20 };
			var itens = repo.Com(r => r.ItensDeEstoque);
			itens.Setup(i => i.Consulta(8)).Returns(manga);
			itens.Setup(i => i.Consulta(20)).Returns(caixa);
			var ficha = new FichaTecnicaPackingBO { Repositorio = repo.Object, Id = 3 };
			// The first update is overwritten by the second. The final two-component list shows
			// that components are replaced, not appended.
			ficha.Atualiza(new FichaTecnicaPackingDTO { Produto = new ItemDeEstoqueDTO { Id = 99 }, Descricao = "CAIXA 4 KG", Itens = new List<FichaTecnicaPackingDTO.Item> { Componente(1, 1m) } });
			ficha.Atualiza(new FichaTecnicaPackingDTO { Produto = new ItemDeEstoqueDTO { Id = 8 }, Descricao = "CAIXA 4 KG", PesoLiquido = 4m, Itens = new List<FichaTecnicaPackingDTO.Item> { Componente(20, 1m), Componente(21, 0.5m) } });

			Assert.Same(manga, ficha.Produto);
			Assert.Equal(4m, ficha.PesoLiquido);
			Assert.Equal(2, ficha.Itens.Count);
			Assert.Equal(6, ficha.Itens[0].IdUnidadeDeMedida);
			Assert.Equal(3, ficha.Itens[1].IdFichaTecnica);
			Assert.Same(caixa, ficha.Itens[0].ItemDeEstoque);
			// No setup exists for item 21, so the mock returns null and the getter throws a
			// not-found message.
			Assert.Equal("Produto 21 não encontrado", Assert.Throws<Exception>(() => ficha.Itens[1].ItemDeEstoque).Message);
			// Components read IdFichaTecnica from the ficha, so changing Id later is seen by
			// existing rows.
			ficha.Id = 5;
			Assert.Equal(5, ficha.Itens[0].IdFichaTecnica);
		}
	}
}
