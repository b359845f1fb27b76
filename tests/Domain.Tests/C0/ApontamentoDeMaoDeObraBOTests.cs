/*
 * Checks that updating a labour-time record from its DTO copies the record's simple fields and
 * merges its items by Id. An item whose Id matches stays the same object and is updated. An item
 * with no Id is added. An item missing from the DTO is dropped and no longer follows the record's
 * Id.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ControleAgricola;
using Domain.Imobilizado;
using Xunit;

namespace Domain.Tests.C0
{
	public class ApontamentoDeMaoDeObraBOTests
	{
		[Fact]
		public void C0_43_atualiza_o_apontamento_e_os_itens_por_funcionario()
		{
			var bo = new ApontamentoDeMaoDeObraBO { Id = 5 };
			var existente = new ApontamentoDeMaoDeObraBO.Item { Id = 51 }; var removido = new ApontamentoDeMaoDeObraBO.Item { Id = 52 };
			bo.AdicionaItens(new[] { existente, removido });
			var dto = Fakes.Preenchido<ApontamentoDeMaoDeObraDTO>();
			dto.Itens = new List<ApontamentoDeMaoDeObraDTO.Item> {
				new ApontamentoDeMaoDeObraDTO.Item { Id = 51, IdFuncionario = 7, HorasTrabalhadas = 8m, Producao = 120m, Remuneracao = 90m },
				new ApontamentoDeMaoDeObraDTO.Item { IdFuncionario = 8, HorasTrabalhadas = 6m, Producao = 80m, Remuneracao = 60m } };

			bo.Atualiza(dto);

			Fakes.Copiou(dto, bo);
			Assert.Same(existente, bo.Itens[0]);
			// Each item reads as employee:hours:production:pay:record Id; both end in 5, the
			// record's Id at the time of the update.
			Assert.Equal(new[] { "7:8:120:90:5", "8:6:80:60:5" }, bo.Itens.Select(i => $"{i.IdFuncionario}:{i.HorasTrabalhadas}:{i.Producao}:{i.Remuneracao}:{i.IdApontamento}"));
			// Changing the record's Id reaches the two remaining items (6), while the dropped item
			// 52 keeps 5.
			bo.Id = 6;
			Assert.Equal(new[] { 6, 6, 5 }, new[] { bo.Itens[0].IdApontamento, bo.Itens[1].IdApontamento, removido.IdApontamento });
		}
	}
}
