/*
 * Tests NotaFiscalDeSaidaBO. Atualiza builds items, duplicates, volumes, events, referenced notes,
 * withholdings and agricultural data from a DTO. A fatura-type note spreads the gap between the
 * order value and the net value over its duplicates. A note relates to a contract through item
 * origin or through delivery confirmation. Transported weight comes from volumes or, without them,
 * from items. NotaDto builds a full DTO with one item of 10 × 100, three duplicates of 300 and a
 * caller-given net value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.Vendas;
using Xunit;
using Dto = DataTransfer.DTO.NotaFiscalDeSaidaDTO;
using Nota = Domain.Vendas.NotaFiscalDeSaidaBO;

namespace Domain.Tests.C1
{
	public class NotaFiscalDeSaidaTests
	{
		/// <summary>
		/// Each call builds a fresh DTO, so a test can change its lists without affecting other
		/// tests.
		/// </summary>
		static Dto NotaDto(int tipo, int? idPedido, decimal liquido) => new Dto
		{
			Tipo = new Dto.TipoDTO { Id = tipo }, IdPedido = idPedido, IdEmpresa = 1, IdCliente = 40, NumeroNotaFiscal = "123", SerieNotaFiscal = "1", ValorLiquido = liquido, PlacaDoVeiculo = "ABC1234",
			Itens = new List<Dto.ItemDTO> { new Dto.ItemDTO { Id = 0, Quantidade = 10m, ValorUnitario = 100m, ValorTotal = 1000m, CfopSaida = 5102, CstIcms = "10", ValorIcmsSt = 7m, IdLocalDeArmazenagem = 3,
				LavourasDeOrigem = new List<Dto.ItemDTO.LavouraDeOrigemDTO> { new Dto.ItemDTO.LavouraDeOrigemDTO { IdLavoura = 9, Percentagem = 100m, Quantidade = 10m } } } },
			Duplicatas = Enumerable.Range(1, 3).Select(i => new Dto.DuplicataDTO { IdContaAReceber = i, NumeroParcela = i + "/3", Valor = 300m, DataVencimento = new DateTime(2024, i, 10) }).ToList(),
			Volumes = new List<Dto.VolumeDTO> { new Dto.VolumeDTO { Especie = "GRANEL", PesoBruto = 10500m, PesoLiquido = 10000m, Quantidade = 1 } },
			Eventos = new List<Dto.EventoDTO> { new Dto.EventoDTO { NomeEvento = "Autorização", NumeroProtocolo = "135" } },
			NotasReferenciadas = new List<Dto.NotaReferenciadaDTO> { new Dto.NotaReferenciadaDTO { ChaveDeAcesso = "4324" } },
			Retencoes = new List<Dto.RetencaoDTO> { new Dto.RetencaoDTO { NomeDaRetencao = "FUNRURAL", Valor = 15m, Percentagem = 1.5m } },
			DadosAgropecuarios = new Dto.DadosAgropecuariosNFeDTO { Tipo = "GTA", GuiaDeTransito = new Dto.DadosAgropecuariosNFeDTO.GuiaDeTransitoDTO { Numero = "77", Serie = "A", UFDeEmissao = "MT", Tipo = 1 } }
		};

		[Fact]
		public void C1_35_Atualiza_monta_itens_duplicatas_volumes_eventos_referencias_e_retencoes()
		{
			var nota = new Nota { Repositorio = Repos.Novo().Object };
			nota.Atualiza(NotaDto(TipoDeNotaFiscalDeSaidaVO.NotaFiscal.Id, null, 1000m));

			Assert.Equal(new object[] { 1, 40, "123", "1", 1000m, "ABC1234" }, new object[] { nota.IdEmpresa, nota.IdCliente, nota.NumeroNotaFiscal, nota.SerieNotaFiscal, nota.ValorLiquido, nota.PlacaDoVeiculo });
			var item = Assert.Single(nota.Itens);
			Assert.Equal(new object[] { 10m, 1000m, 5102, 7m, 3 }, new object[] { item.Quantidade, item.ValorTotal, item.CfopSaida, item.ValorIcmsSt, item.IdLocalDeArmazenagem });
			Assert.Equal(9, Assert.Single(item.LavourasDeOrigem).IdLavoura);
			Assert.Same(nota, item.Nota);
			Assert.Equal(new[] { 1, 2, 3 }, nota.IdsContasAReceber);
			// For a plain NotaFiscal type no increase is spread, so every duplicate keeps zero.
			Assert.Equal(new[] { 0m, 0m, 0m }, nota.Duplicatas.Select(d => d.ValorDosAcrescimosAReceber));
			Assert.Equal(new object[] { "GRANEL", "Autorização", "4324", "FUNRURAL", "GTA", "77" }, new object[] { Assert.Single(nota.Volumes).Especie, Assert.Single(nota.Eventos).NomeEvento,
				Assert.Single(nota.NotasReferenciadas).ChaveDeAcesso, Assert.Single(nota.Retencoes).NomeDaRetencao, nota.DadosAgropecuarios.Tipo, nota.DadosAgropecuarios.GuiaDeTransito.Numero });
			// The single item has CstIcms "10" and ValorIcmsSt 7, which is the whole expected
			// ValorIcms10.
			Assert.Equal(7m, nota.ValorIcms10);
			Assert.Equal(new[] { item }, nota.ItensComIndicacaoDeLocalDeArmazenagem);
			Assert.Equal(new[] { item }, nota.ItensComIndicacaoDeLavouraDeOrigem);

			var dto = NotaDto(TipoDeNotaFiscalDeSaidaVO.NotaFiscal.Id, null, 1000m);
			// Clearing IdContaAReceber and calling Atualiza twice shows that updates replace
			// rather than append: there are still three duplicates, and the items match the DTO's
			// two.
			dto.Duplicatas.ForEach(d => d.IdContaAReceber = 0);
			dto.Itens.Add(new Dto.ItemDTO { Id = 0, Quantidade = 1m, ValorTotal = 100m });
			nota.Atualiza(dto);
			nota.Atualiza(dto);
			Assert.Equal(new[] { "1/3", "2/3", "3/3" }, nota.Duplicatas.Select(d => d.NumeroParcela));
			Assert.Equal(new[] { 10m, 1m }, nota.Itens.Select(i => i.Quantidade));
		}

		/// <summary>
		/// Row 1: order 1100 against net 1000 with nothing already received leaves 100 to add,
		/// split 33.33 + 33.33 and 33.34 on the last duplicate. Row 2: 10 already received leaves
		/// 90, or 30 each. Row 3: order 900 below 1000 turns the 100 into discounts 33.33, 33.33
		/// and 33.34.
		/// </summary>
		[Theory]
		[InlineData(1100, 0, 33.33, 33.34, 0, 0)]
		[InlineData(1100, 10, 30, 30, 0, 0)]
		[InlineData(900, 0, 0, 0, 33.33, 33.34)]
		public void C1_35_nota_fatura_reparte_a_variacao_do_pedido_pelas_duplicatas(decimal pedido, decimal jaLancado, decimal acrescimo, decimal acrescimoUltima, decimal desconto, decimal descontoUltima)
		{
			var repo = Repos.Novo();
			var pedidoBO = new PedidoDeVendaBO();
			pedidoBO.AdicionaItem(new PedidoDeVendaBO.Item { Valor = pedido });
			repo.Setup(r => r.PedidosDeVenda.ConsultaPedido(5)).Returns(pedidoBO);
			// The single returned receipt's ValorDeOutrosAcrescimos is subtracted from the
			// increase before it is spread.
			repo.Setup(r => r.RecebimentosDeTitulos.ListaRecebimentosDosTitulos(Moq.It.IsAny<IEnumerable<int>>())).Returns(new List<RecebimentoDeTituloBO> { new RecebimentoDeTituloBO { ValorDeOutrosAcrescimos = jaLancado } });
			var nota = new Nota { Repositorio = repo.Object };

			nota.Atualiza(NotaDto(TipoDeNotaFiscalDeSaidaVO.NotaFiscalFatura.Id, 5, 1000m));

			Assert.True(nota.IsNotaFiscalFatura);
			Assert.Equal(new[] { acrescimo, acrescimo, acrescimoUltima }, nota.Duplicatas.Select(d => d.ValorDosAcrescimosAReceber));
			Assert.Equal(new[] { desconto, desconto, descontoUltima }, nota.Duplicatas.Select(d => d.ValorDosDescontosAAplicar));
		}

		[Fact]
		public void C1_36_relacao_com_contrato_pela_origem_ou_pelas_apropriacoes_do_destino()
		{
			var repo = Repos.Novo();
			// Contract 1 uses ORIGEM and matches through the item's IdContratoDeVendaDeGraos.
			// Contracts 2 and 3 use DESTINO and match through the apportionments of the
			// confirmation found for note 8. Only contract 2 is apportioned, on item 11, so
			// contract 3 is not related.
			repo.Setup(r => r.ContratosDeVendaDeGraos.Consulta(1)).Returns(new ContratoDeVendaDeGraosBO { Criterio = "ORIGEM" });
			repo.Setup(r => r.ContratosDeVendaDeGraos.Consulta(2)).Returns(new ContratoDeVendaDeGraosBO { Criterio = "DESTINO" });
			repo.Setup(r => r.ContratosDeVendaDeGraos.Consulta(3)).Returns(new ContratoDeVendaDeGraosBO { Criterio = "DESTINO" });
			var confirmacao = new ConfirmacaoDeEntregaBO();
			var itemConfirmado = new ConfirmacaoDeEntregaBO.Item { IdItemDeNota = 11 };
			itemConfirmado.AdicionaApropriacao(new ConfirmacaoDeEntregaBO.ApropriacaoPorContrato { IdContrato = 2 });
			confirmacao.AdicionaItem(itemConfirmado);
			repo.Setup(r => r.ConfirmacoesDeEntrega.ConsultaConfirmacaoDaNota(8)).Returns(confirmacao);
			var nota = new Nota { Id = 8, Repositorio = repo.Object };
			nota.AdicionaItem(new Nota.Item { Id = 11, IdContratoDeVendaDeGraos = 1 });

			Assert.True(nota.IsRelacionadaAContratoDeVenda(1));
			Assert.True(nota.IsRelacionadaAContratoDeVenda(2));
			Assert.False(nota.IsRelacionadaAContratoDeVenda(3));
		}

		[Fact]
		public void C1_37_peso_transportado_dos_volumes_ou_dos_itens_e_indicadores()
		{
			var repo = Repos.Novo();
			// Unit 2 converts at 60 kg, so with no volumes 100 units give 6000 kg gross and net,
			// with tare 0.
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(2)).Returns(new UnidadeDeMedidaBO { FatorDeConversaoParaKg = 60m });
			var nota = new Nota { Repositorio = repo.Object, Finalidade = FinalidadeDeNFeVO.Devolucao.Codigo };
			// CFOP 5555 together with the Devolucao finalidade marks a return of fixed assets;
			// setting CFOP 5102 below clears that flag.
			nota.AdicionaItem(new Nota.Item { Quantidade = 100m, IdUnidadeDeMedida = 2, CfopSaida = 5555 });
			var peso = nota.PesoTransportado;
			Assert.Equal(new[] { 6000, 0, 6000 }, new[] { peso.PesoBruto, peso.Tara, peso.PesoLiquido });
			Assert.True(nota.IsDevolucaoDeAtivoImobilizado);
			Assert.False(nota.IsNotaFiscalFatura);

			// Once a volume exists the weights come from it, and tare is gross minus net: 6200 −
			// 5900 = 300.
			nota.AdicionaVolume(new Nota.Volume { PesoBruto = 6200m, PesoLiquido = 5900m });
			peso = nota.PesoTransportado;
			Assert.Equal(new[] { 6200, 300, 5900 }, new[] { peso.PesoBruto, peso.Tara, peso.PesoLiquido });
			nota.Itens[0].CfopSaida = 5102;
			Assert.False(nota.IsDevolucaoDeAtivoImobilizado);
		}
	}
}
