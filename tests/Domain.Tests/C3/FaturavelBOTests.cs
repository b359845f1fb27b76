/*
 * Tests for FaturavelBO, the billing item that can be split, adjusted and moved between
 * situations. Each operation checks the item's situation and origin and replaces TimeStamp with
 * the version it receives. The shared helpers build one pending item worth 300 and a two-segment
 * split whose values add up to that total.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Vendas;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class FaturavelBOTests
	{
		/// <summary>
		/// Stored row version. A split carrying { 7 } is accepted against it and { 6 } is rejected,
		/// so the check is not plain array equality.
		/// </summary>
		static readonly byte[] Versao = { 0, 0, 0, 7 };

		/// <summary>
		/// Defaults give an item waiting for authorization, coming from a service order and not
		/// linked to any note item. That is the state every operation accepts.
		/// </summary>
		static FaturavelBO Faturavel(string situacao = "Aguardando autorização", int? idItemDeNota = null) => new FaturavelBO
		{
			Id = 4, Origem = "Ordem de serviço", Descricao = "TROCA DE ÓLEO", ValorTotal = 300m, Situacao = situacao, IdItemDeNotaFiscal = idItemDeNota, TimeStamp = Versao,
		};

		/// <summary>
		/// Segments of 100 and 200 add up to the item's 300. Only the version varies between calls.
		/// </summary>
		static SegmentosDeFaturavelDTO Segmentos(byte[] versao) => new SegmentosDeFaturavelDTO
		{
			TimeStamp = versao,
			Segmentos = new List<SegmentosDeFaturavelDTO.Segmento>
			{
				new SegmentosDeFaturavelDTO.Segmento { ValorTotal = 100m, Situacao = "Faturado", DataDeVencimento = D(2024, 5, 1) },
				new SegmentosDeFaturavelDTO.Segmento { ValorTotal = 200m, Situacao = "Aguardando autorização", DataDeVencimento = D(2024, 6, 1) },
			},
		};

		[Fact]
		public void C3_12_segmenta_em_dois_itens()
		{
			// The item is already billed and linked to note item 55. Splitting is still allowed,
			// and the link must stay with the first part.
			var original = Faturavel("Faturado", 55);
			var partes = original.Segmenta(Segmentos(new byte[] { 7 }));

			// The first part is the same object, reduced to the first segment's value. Each later
			// segment becomes a new unsaved copy: Id is 0, TimeStamp is null and there is no note
			// link, but it carries that segment's value and due date.
			Assert.Same(original, partes[0]);
			Assert.Equal(100m, original.ValorTotal);
			Assert.Equal(55, original.IdItemDeNotaFiscal);
			var clone = partes[1];
			Assert.Equal(0, clone.Id);
			Assert.Null(clone.TimeStamp);
			Assert.Equal("TROCA DE ÓLEO", clone.Descricao);
			Assert.Equal(200m, clone.ValorTotal);
			Assert.Null(clone.IdItemDeNotaFiscal);
			Assert.Equal(D(2024, 6, 1), clone.DataDeVencimento);
		}

		[Fact]
		public void C3_12_recusa_versao_antiga_e_outra_origem()
		{
			// Version { 6 } fails the concurrency check. A matching version with origin "Contrato"
			// still fails, because only service orders can be split.
			Assert.Equal("Registro recém alterado por outro usuário. Atualize a tela e realize a operação novamente!", Assert.Throws<Exception>(() => Faturavel().Segmenta(Segmentos(new byte[] { 6 }))).Message);
			var outro = Faturavel();
			outro.Origem = "Contrato";
			Assert.Equal("Operação permitida apenas para itens originados em ordens de serviços!", Assert.Throws<Exception>(() => outro.Segmenta(Segmentos(Versao))).Message);
		}

		[Fact]
		public void C3_13_ajusta_valor_com_justificativa()
		{
			// The expected text is built inside the same PtBr scope as the call, so both use the
			// same date formatting.
			using (new PtBr())
			{
				var faturavel = Faturavel();
				faturavel.Observacoes = "OS 12.";
				// A -20 adjustment keeps the existing observations and adds, after a space, the
				// dated justification. The DTO's version becomes the item's version.
				faturavel.AjustaValor(new AjusteDeValorDeFaturavelDTO { ValorAjuste = -20m, Justificativa = "desconto", TimeStamp = new byte[] { 8 } });

				Assert.Equal(-20m, faturavel.ValorAjuste);
				Assert.Equal($"OS 12. Justificativa do ajuste de valor em {DateTime.Today:dd/MM/yyyy}: desconto", faturavel.Observacoes);
				Assert.Equal(new byte[] { 8 }, faturavel.TimeStamp);
				// A billed item linked to a note item rejects any adjustment, even an empty DTO.
				Assert.Equal("Operação não permitida para serviços já faturados!", Assert.Throws<Exception>(() => Faturavel("Faturado", 1).AjustaValor(new AjusteDeValorDeFaturavelDTO())).Message);
			}
		}

		/// <summary>
		/// A billed item can be cancelled only while it has no note link. "Compensado" blocks every
		/// change. Setting a linked billed item to "Faturado" again is allowed.
		/// </summary>
		[Theory]
		[InlineData("Aguardando autorização", null, "Faturamento autorizado", null)]
		[InlineData("Faturado", 1, "Cancelado", "Operação não permitida para serviços já faturados!")]
		[InlineData("Faturado", null, "Cancelado", null)]
		[InlineData("Compensado", null, "Faturado", "Operação não permitida para serviços com faturamento antecipado!")]
		[InlineData("Faturado", 1, "Faturado", null)]
		public void C3_14_altera_situacao_conforme_o_estado(string atual, int? idItemDeNota, string nova, string erro)
		{
			var faturavel = Faturavel(atual, idItemDeNota);
			Assert.Equal(erro, Record.Exception(() => faturavel.AlteraSituacao(nova, new byte[] { 9 }))?.Message);
			// A rejected change leaves the situation as it was.
			Assert.Equal(erro == null ? nova : atual, faturavel.Situacao);
		}

		[Fact]
		public void C3_14_altera_sacado_vencimento_e_observacoes()
		{
			var faturavel = Faturavel();
			// Each change takes its own version, so after the three calls TimeStamp holds the last
			// one, { 3 }.
			faturavel.AlteraSacado(12, new byte[] { 1 });
			faturavel.AlteraVencimento(D(2024, 9, 1), new byte[] { 2 });
			faturavel.AlteraObservacoes(new ObservacoesDeFaturavelDTO { Texto = "ver contrato", TimeStamp = new byte[] { 3 } });

			Assert.Equal(12, faturavel.IdSacado);
			Assert.Equal(D(2024, 9, 1), faturavel.DataDeVencimento);
			Assert.Equal("ver contrato", faturavel.Observacoes);
			Assert.Equal(new byte[] { 3 }, faturavel.TimeStamp);
			// The situation check fires even with a null version.
			Assert.Equal("Operação não permitida para serviços com faturamento antecipado!", Assert.Throws<Exception>(() => Faturavel("Compensado").AlteraSacado(1, null)).Message);
		}
	}
}
