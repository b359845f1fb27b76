/*
 * Tests for the services contract. Items hold parcels, and the contract reports whether any parcel
 * is invoiced or compensated. Contract ids flow down to items, and item ids down to parcels,
 * whether they are set before or after the child is added. The contract's value and remuneration
 * form are derived from its items.
 */
using System.Linq;
using Domain.Financeiro;
using Domain.Servicos;
using Xunit;

namespace Domain.Tests.C2
{
	public class ContratoDeServicosBOTests
	{
		/// <summary>
		/// Creates one parcel for each situation string passed in.
		/// </summary>
		static ContratoDeServicosBO.Item Item(string forma, decimal valor, params string[] situacoes)
		{
			var item = new ContratoDeServicosBO.Item { FormaDeRemuneracao = forma, ValorTotal = valor };
			item.AdicionaParcelas(situacoes.Select(s => new ContratoDeServicosBO.Parcela { Situacao = s }));
			return item;
		}

		[Fact]
		public void C2_56_contrato_sabe_se_ha_parcela_faturada_ou_compensada()
		{
			var contrato = new ContratoDeServicosBO { Id = 3 };
			var aberto = Item("Por hora", 10, "Aberto");
			contrato.AdicionaItens(new[] { aberto, Item("Por hora", 10) });
			// An "Aberto" parcel and an item with no parcels do not count.
			Assert.False(contrato.IsContemParcelasFaturadas());
			// A contract id set after the items were added still reaches them.
			contrato.Id = 4;
			Assert.Equal(4, aberto.IdContrato);

			// "Compensado" counts the same as "Faturado".
			aberto.AdicionaParcela(new ContratoDeServicosBO.Parcela { Situacao = "Compensado" });
			Assert.True(aberto.IsContemParcelasFaturadas());
			Assert.True(contrato.IsContemParcelasFaturadas());
			// Once the only flagged item is removed, the contract no longer reports one.
			contrato.RemoveItem(aberto);
			Assert.False(contrato.IsContemParcelasFaturadas());
			contrato.AdicionaItem(Item("Por hora", 1, "Faturado"));
			Assert.True(contrato.IsContemParcelasFaturadas());

			// Here the ids are set before adding, and both AdicionaParcela and AdicionaParcelas
			// must copy them into the children.
			var salvo = new ContratoDeServicosBO { Id = 20 };
			var item = new ContratoDeServicosBO.Item { Id = 7 };
			ContratoDeServicosBO.Parcela parcela = new ContratoDeServicosBO.Parcela(), outra = new ContratoDeServicosBO.Parcela();
			salvo.AdicionaItem(item);
			item.AdicionaParcela(parcela);
			item.AdicionaParcelas(new[] { outra });
			Assert.Equal((20, 7, 7), (item.IdContrato, parcela.IdItem, outra.IdItem));
		}

		[Theory]
		[InlineData(150.0, "Por hora", "Por hora", "Por hora")]
		[InlineData(null, "Por hora,Valor fixo", "Por hora", "Valor fixo")]
		[InlineData(null, "Valor fixo", "Valor fixo", "Valor fixo")]
		[InlineData(100.0, "Valor fixo mensal", "Valor fixo mensal")]
		public void C2_57_valor_so_com_uma_remuneracao_e_nao_fixa_com_varios_itens(double? valor, string formas, params string[] remuneracoes)
		{
			var contrato = new ContratoDeServicosBO();
			// The first item is worth 100 and every later one 50.
			contrato.AdicionaItens(remuneracoes.Select((f, i) => Item(f, i == 0 ? 100 : 50)));
			Assert.Equal(((decimal?)valor, formas), (contrato.Valor, contrato.FormaDeRemuneracao));
		}
	}
}
