/*
 * Tests the NF-e summary object and the clone and extraction helpers of centro de custo, romaneio
 * and lote. Resumo builds a full summary DTO for a given schema type, so each test varies only the
 * schema or a few fields. The update test shows that Atualiza and Atualiza1 take different subsets
 * of the DTO, the second depending on TipoDeSchema. The clone test checks both copied values and
 * that collections and arrays are new instances.
 */
using System;
using System.ComponentModel;
using DataTransfer.DTO;
using Domain.Compras;
using Domain.entity;
using Xunit;

namespace Domain.Tests.C1
{
	public class ResumoNFeERomaneioTests
	{
		static ResumoNFeDTO Resumo(string schema) => new ResumoNFeDTO { TipoDeSchema = schema, ChaveDeAcesso = "5124", Nsu = "000123", Cnpj = "12345678000199", RazaoSocial = "Agro Insumos",
			DataDeEmissao = new DateTime(2024, 3, 1), DataDoRecebimento = new DateTime(2024, 3, 2), TipoDeOperacao = 1, Valor = 1500m, SituacaoNFe = 1, NumeroDoProtocolo = "135", CodigoManifestacao = 0 };

		[Fact]
		public void C1_71_Atualiza_preserva_o_que_o_resumo_nao_traz_e_Atualiza1_segue_o_schema()
		{
			// Fields seeded here are expected to survive Atualiza: Cpf is absent from the DTO, a
			// zero Valor does not overwrite 10, and RazaoSocial and CodigoManifestacao keep their
			// old values although the DTO carries others.
			var bo = new ResumoNFeBO { RazaoSocial = "Razão antiga", CodigoManifestacao = 2, Valor = 10m, Cpf = "123" };
			var dto = Resumo("resNFe");
			dto.Valor = 0m;
			bo.Atualiza(dto);
			Assert.Equal(new object[] { "5124", "000123", "12345678000199", "123", "Razão antiga", 2, 10m, 1, new DateTime(2024, 3, 1) },
				new object[] { bo.ChaveDeAcesso, bo.Nsu, bo.Cnpj, bo.Cpf, bo.RazaoSocial, bo.CodigoManifestacao, bo.Valor, bo.SituacaoNFe, bo.DataDeEmissao });

			var novo = new ResumoNFeBO();
			// A procNFe summary fills RazaoSocial, Valor and SituacaoNFe.
			novo.Atualiza1(Resumo("procNFe"));
			Assert.Equal(new object[] { "Agro Insumos", 1500m, 1 }, new object[] { novo.RazaoSocial, novo.Valor, novo.SituacaoNFe });
			// A resEvento takes CodigoManifestacao 3 and TipoDeOperacao 0 but leaves SituacaoNFe
			// at 1 and the razão social as they were; a procEventoNFe then carries the cancelled
			// situação through.
			novo.Atualiza1(new ResumoNFeDTO { TipoDeSchema = "resEvento", CodigoManifestacao = 3, SituacaoNFe = 2, TipoDeOperacao = 0 });
			Assert.Equal(new object[] { 3, 1, 0, "Agro Insumos" }, new object[] { novo.CodigoManifestacao, novo.SituacaoNFe, novo.TipoDeOperacao, novo.RazaoSocial });
			novo.Atualiza1(new ResumoNFeDTO { TipoDeSchema = "procEventoNFe", SituacaoNFe = Constants.VO.SituacaoNFeVO.Cancelada.Codigo });
			Assert.Equal(Constants.VO.SituacaoNFeVO.Cancelada.Codigo, novo.SituacaoNFe);
		}

		/// <summary>
		/// Codes 0 to 4 are stored; anything outside throws with the code in the message and leaves
		/// the previous value, 1, in place.
		/// </summary>
		[Theory]
		[InlineData(0, null)]
		[InlineData(4, null)]
		[InlineData(5, "Código de manifestação 5 inexistente!")]
		[InlineData(-1, "Código de manifestação -1 inexistente!")]
		public void C1_72_RegistraManifestacao_aceita_de_0_a_4(int codigo, string erro)
		{
			var bo = new ResumoNFeBO { CodigoManifestacao = 1 };
			if (erro == null)
			{
				bo.RegistraManifestacao(codigo);
				Assert.Equal(codigo, bo.CodigoManifestacao);
			}
			else
			{
				Assert.Equal(erro, Assert.Throws<Exception>(() => bo.RegistraManifestacao(codigo)).Message);
				Assert.Equal(1, bo.CodigoManifestacao);
			}
		}

		[Fact]
		public void C1_73_Clona_centro_de_custo_romaneio_e_lote()
		{
			var centro = new CentroDeCusto { Id = 4, Nome = "LAVOURA 1", Ativo = true, Tipo = "Lavoura", Capacidade = 120m, QuantidadeProduzida = 300m, Periodo = "2024", Safra = "23/24", IdItemDeEstoque = 30, IdUnidade = 2, TimeStamp = new byte[] { 1 },
				Origem = "Integracao", IdOrigem = 77, IdEmpresa = 1 };
			// The copy is a new object with every listed field equal, and its Caption matches
			// Nome.
			var copia = centro.Clona();
			Assert.NotSame(centro, copia);
			Assert.Equal(new object[] { 4, "LAVOURA 1", true, "Lavoura", 120m, 300m, "2024", "23/24", 30, 2, "LAVOURA 1" },
				new object[] { copia.Id, copia.Nome, copia.Ativo, copia.Tipo, copia.Capacidade, copia.QuantidadeProduzida, copia.Periodo, copia.Safra, copia.IdItemDeEstoque, copia.IdUnidade, copia.Caption });
			Assert.Equal(("Integracao", 77, 1), (copia.Origem, copia.IdOrigem.Value, copia.IdEmpresa.Value));

			var desconto = new DescontoEmRomaneio { Id = 8, PercentagemDesconto = 2.5m, PesoDesconto = 250 };
			var romaneio = new Romaneio { Id = 3, IdCliente = 40, PesoBrutoOrigem = 30000, PlacaDoVeiculo1 = "ABC1234", NumeroNotaFiscalOrigem = "55",
				DescontosNaOrigem = new BindingList<DescontoEmRomaneio> { desconto }, DescontosNoDestino = new BindingList<DescontoEmRomaneio>() };
			// The romaneio clone duplicates the descontos list and each desconto in it, so changes
			// to the copy's descontos do not reach the original, which still holds its own
			// instance.
			var clone = romaneio.Clona();
			Assert.Equal(new object[] { 3, 40, 30000, "ABC1234", "55" }, new object[] { clone.Id, clone.IdCliente, clone.PesoBrutoOrigem, clone.PlacaDoVeiculo1, clone.NumeroNotaFiscalOrigem });
			Assert.NotSame(romaneio.DescontosNaOrigem, clone.DescontosNaOrigem);
			var descontoCopiado = Assert.Single(clone.DescontosNaOrigem);
			Assert.NotSame(desconto, descontoCopiado);
			Assert.Equal(new object[] { 8, 2.5m, 250 }, new object[] { descontoCopiado.Id, descontoCopiado.PercentagemDesconto, descontoCopiado.PesoDesconto });
			Assert.Same(desconto, Assert.Single(romaneio.DescontosNaOrigem));

			var lote = new Romaneio.LoteDTO { Id = 2, Numero = "L-7", DataDeValidade = new DateTime(2025, 1, 31), TimeStamp = new byte[] { 4 } };
			// The lote copy gets its own TimeStamp array holding the same bytes.
			var loteCopiado = lote.Clona();
			Assert.Equal(new object[] { 2, "L-7", lote.DataDeValidade, new byte[] { 4 } }, new object[] { loteCopiado.Id, loteCopiado.Numero, loteCopiado.DataDeValidade, loteCopiado.TimeStamp });
			Assert.NotSame(lote.TimeStamp, loteCopiado.TimeStamp);
		}

		[Fact]
		public void C1_74_ExtraiNumerosDosDocumentos_do_romaneio()
		{
			var romaneio = new Romaneio { Id = 3, IdCliente = 40, IdLocalDestino = 7, IdAnoAgricola = 24, InscricaoEstadual = "123", NumeroNotaFiscalOrigem = "55", NumeroNotaFiscalDestino = "66", NumeroRomaneioOrigem = 101, NumeroRomaneioDestino = 202 };
			// The extracted object carries the romaneio's identifiers and document numbers field
			// for field.
			var d = romaneio.ExtraiNumerosDosDocumentos();
			Assert.Equal(new object[] { 3, 40, 7, 24, "123", "55", "66", 101, 202 },
				new object[] { d.Id, d.IdCliente, d.IdLocalDestino, d.IdAnoAgricola, d.InscricaoEstadual, d.NumeroNotaFiscalOrigem, d.NumeroNotaFiscalDestino, d.NumeroRomaneioOrigem, d.NumeroRomaneioDestino });
		}
	}
}
