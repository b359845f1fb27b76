/*
 * Tests ConfirmacaoDeEntregaBO updates from a ConfirmacaoDeEntregaDTO. On a second Atualiza,
 * items, classification readings, contract appropriations and volumes are reused by Id, totals are
 * summed over the items, and each child's foreign key follows its parent's current Id.
 */
using System.Collections.Generic;
using Domain.Vendas;
using Xunit;
using static Domain.Tests.C3.Fakes;
using Dto = DataTransfer.DTO.ConfirmacaoDeEntregaDTO;

namespace Domain.Tests.C3
{
	public class ConfirmacaoDeEntregaBOTests
	{
		/// <summary>
		/// Builds an item whose tare is gross minus net, whose entry quantity is the net weight and
		/// whose entry value is twice it, with one classification reading.
		/// </summary>
		static Dto.Item ItemDto(int id, decimal bruto, decimal liquido, params Dto.ApropriacaoPorContratoDTO[] apropriacoes) => new Dto.Item
		{
			Id = id, IdItemDeNota = 30 + id, QuantidadeEntrada = liquido, ValorTotalEntrada = liquido * 2,
			PesagemDeEntrada = new Dto.PesagemDeEntradaDTO { PesoBruto = bruto, PesoLiquido = liquido, Tara = bruto - liquido },
			ClassificacaoDeEntrada = new Dto.ClassificacaoDeEntradaDTO { IdTabela = 2, Itens = new List<Dto.ItemDeClassificacaoDTO> { new Dto.ItemDeClassificacaoDTO { Id = 5, IdVariavel = 1, Leitura = 14.5m } } },
			ApropriacoesPorContrato = new List<Dto.ApropriacaoPorContratoDTO>(apropriacoes),
		};

		/// <summary>
		/// Item 1 weighs 30000 gross and 28000 net, with 20000 appropriated to contract 7; item 0
		/// weighs 1000 and 900 and has no appropriation.
		/// </summary>
		static Dto Confirmacao() => new Dto
		{
			IdNota = 10, NumeroNFEntrada = "77", DataDaEntrega = D(2024, 5, 3),
			Itens = new List<Dto.Item> { ItemDto(1, 30000m, 28000m, new Dto.ApropriacaoPorContratoDTO { Id = 4, IdContrato = 7, Quantidade = 20000m }), ItemDto(0, 1000m, 900m) },
			Volumes = new List<Dto.Volume> { new Dto.Volume { Id = 6, IdVolumeDeNota = 3, QuantidadeEntrada = 2 } },
		};

		[Fact]
		public void C3_22_registra_confirmacao_reaproveitando_filhos_pelo_id()
		{
			var confirmacao = new ConfirmacaoDeEntregaBO();
			confirmacao.Atualiza(Confirmacao());
			var item = confirmacao.Itens[0];
			var classificacao = item.ItensDeClassificacao[0];
			var apropriacao = item.ApropriacoesAContratos[0];
			var volume = confirmacao.Volumes[0];
			// Ids are set by hand to stand for saved rows; the second Atualiza then reuses the
			// objects whose Id matches the DTO, while item 0 gets a new object.
			item.Id = 1; classificacao.Id = 5; apropriacao.Id = 4; volume.Id = 6;
			confirmacao.Atualiza(Confirmacao());

			Assert.Same(item, confirmacao.Itens[0]);
			Assert.NotSame(confirmacao.Itens[1], item);
			Assert.Same(classificacao, Assert.Single(item.ItensDeClassificacao));
			Assert.Same(apropriacao, Assert.Single(item.ApropriacoesAContratos));
			Assert.Same(volume, Assert.Single(confirmacao.Volumes));
			Assert.Equal(14.5m, classificacao.Leitura);
			// Totals add both items: gross 30000+1000, net 28000+900, tare 2000+100, value
			// 2×28000+2×900.
			Assert.Equal(31000m, confirmacao.PesoBrutoTotal);
			Assert.Equal(28900m, confirmacao.PesoLiquidoTotal);
			Assert.Equal(2100m, confirmacao.TaraTotal);
			Assert.Equal(57800m, confirmacao.ValorTotal);
			confirmacao.Id = 15;
			Assert.Equal(15, item.IdConfirmacao);
			Assert.Equal(15, volume.IdConfirmacao);
			Assert.Equal(1, apropriacao.IdItemDeConfirmacaoDeEntrega);
			item.Id = 16;
			Assert.Equal(16, apropriacao.IdItemDeConfirmacaoDeEntrega);
		}

		/// <summary>
		/// ApropriacaoDoContrato returns the appropriation for the given contract, and null for an
		/// unknown contract or a null id.
		/// </summary>
		[Theory]
		[InlineData(7, 20000)]
		[InlineData(8, null)]
		[InlineData(null, null)]
		public void C3_23_apropriacao_do_contrato(int? idContrato, int? quantidade)
		{
			var confirmacao = new ConfirmacaoDeEntregaBO();
			confirmacao.Atualiza(Confirmacao());
			Assert.Equal(quantidade, (int?)confirmacao.Itens[0].ApropriacaoDoContrato(idContrato)?.Quantidade);
		}
	}
}
