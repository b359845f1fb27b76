/*
 * Covers three administration pieces. The approval builder turns an operation and its DTO into a
 * pending approval request, with the DTO stored as JSON. An annotation copies its fields from a
 * DTO. An e-mail is built from a stored account, and the sending is also noted in the annotation's
 * own text.
 */
using System;
using System.Collections.Generic;
using Constants.VO;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Anotacoes;
using Domain.dto;
using Newtonsoft.Json;
using Xunit;

namespace Domain.Tests.C1
{
	public class AdministracaoTests
	{
		/// <summary>
		/// Fills all five classification sub-objects so none of them is null, and varies only the
		/// justification.
		/// </summary>
		static PagamentoDeTitulosDTO Lote(string justificativa) => new PagamentoDeTitulosDTO { Justificativa = justificativa,
			ClassificacaoDesconto = new PagamentoDeTitulosDTO.ClassificacaoContabil(), ClassificacaoMulta = new PagamentoDeTitulosDTO.ClassificacaoContabil(), ClassificacaoJuros = new PagamentoDeTitulosDTO.ClassificacaoContabil(),
			ClassificacaoOutrosAcrescimos = new PagamentoDeTitulosDTO.ClassificacaoContabil(), ClassificacaoVariacaoCambial = new PagamentoDeTitulosDTO.ClassificacaoContabil() };

		[Fact]
		public void C1_22_AprovacaoBuilder_gera_solicitacoes_pendentes_com_os_dados_em_json()
		{
			var b = new AprovacaoBuilder();
			var vencimento = new AlteracaoDeVencimentoDTO { IdOrigem = 12, DataVencimentoProposta = new DateTime(2024, 6, 1) };
			var duplicatas = new AlteracaoDeDuplicatasDTO { IdOrigem = 13 };
			var aprovacoes = new[]
			{
				b.GeraAlteracaoDeVencimentoDeContaAPagarAAprovar(1, 7, vencimento),
				b.GeraAlteracaoDeVencimentoDeContaAReceberAAprovar(1, 7, vencimento),
				b.GeraAlteracaoDeDuplicatasDeFaturaDeVenda(1, 7, duplicatas),
				b.GeraAlteracaoDeDuplicatasDeNFDeVenda(1, 7, duplicatas),
				b.GeraSolicitacaoDeVendaAInadimplente(7, new VendaAInadimplenteDTO { IdEmpresa = 1, IdOrigem = 14 }),
				b.GeraACompraSemOrdemAAprovar(1, 7, 99, new ProtocoloDeCompraSemOrdemDTO { IdNota = 15 }),
				b.GeraMedicaoAcimaDaContratada(1, 7, 16, new MedicaoDeServicoDTO { Justificativa = "chuva" }),
				b.GeraPagamentoDeTituloComAcrescimo(1, 7, Lote("multa")),
			};
			Assert.Equal(new[] { OperacaoAAprovarVO.AlteracaoDeVencimentoDeContaAPagar.Codigo, OperacaoAAprovarVO.AlteracaoDeVencimentoDeContaAReceber.Codigo, OperacaoAAprovarVO.AlteracaoDeDuplicatasDeFaturaDeVenda.Codigo,
				OperacaoAAprovarVO.AlteracaoDeDuplicatasDeNFDeVenda.Codigo, OperacaoAAprovarVO.VendaAInadimplente.Codigo, OperacaoAAprovarVO.CompraSemOrdem.Codigo, OperacaoAAprovarVO.MedicaoAcimaDaContratada.Codigo,
				OperacaoAAprovarVO.PagamentoDeTituloComAcrescimo.Codigo }, Array.ConvertAll(aprovacoes, a => a.CodigoDaOperacao));
			// The origins come from different places: the DTO's IdOrigem for the first five,
			// IdNota (15) rather than the 99 argument for a purchase without an order, the
			// explicit 16 argument for the measurement, and 0 for the batch payment, whose DTO has
			// no origin.
			Assert.Equal(new int?[] { 12, 12, 13, 13, 14, 15, 16, 0 }, Array.ConvertAll(aprovacoes, a => a.IdOrigem));
			Assert.All(aprovacoes, a => Assert.True(a.IsPendente && a.IdEmpresa == 1 && a.IdUsuarioSolicitante == 7));
			Assert.True(aprovacoes[0].IsAlteracaoDeVencimentoDeContaAPagar && aprovacoes[5].IsCompraSemOrdem && aprovacoes[7].IsPagamentoDeTituloComAcrescimo);
			// Dados holds the DTO as JSON, so deserializing it gives back the proposed due date.
			Assert.Equal(new DateTime(2024, 6, 1), JsonConvert.DeserializeObject<AlteracaoDeVencimentoDTO>(aprovacoes[0].Dados).DataVencimentoProposta);
			Assert.Equal(new[] { "chuva", "multa" }, new[] { aprovacoes[6].Justificativa, aprovacoes[7].Justificativa });
		}

		[Fact]
		public void C1_23_Atualiza_copia_a_anotacao()
		{
			var bo = new AnotacaoBO();
			var nomes = Fakes.Notificacoes(bo);
			bo.Atualiza(new AnotacaoDTO { DataDeAlteracao = new DateTime(2024, 1, 2), DataDeCriacao = new DateTime(2024, 1, 1), IdMotivo = 3, IdObjeto = 450, IdUsuario = 7, IdVinculo = 1, Texto = "Ligar" });
			Assert.Equal(new object[] { new DateTime(2024, 1, 2), new DateTime(2024, 1, 1), 3, 450, 7, 1, "Ligar" }, new object[] { bo.DataDeAlteracao, bo.DataDeCriacao, bo.IdMotivo, bo.IdObjeto, bo.IdUsuario, bo.IdVinculo, bo.Texto });
			// Fakes.Notificacoes collects the changed property names, and Texto must be among
			// them.
			Assert.Contains("Texto", nomes);
		}

		[Fact]
		public void C1_24_CriaEmail_usa_a_conta_e_registra_o_envio_no_texto()
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.ContasDeEmails.ConsultaConta(3)).Returns(new ContaDeEmailBO { ServidorSMTP = "smtp.x", Porta = 587, Usuario = "compras@x", Senha = "s", IsSslHabilitado = true, EmailParaResposta = "r@x", Descricao = "Compras" });
			var bo = new AnotacaoBO { IdVinculo = VinculoDeAnotacaoVO.OrdemDeCompra.Id, IdObjeto = 450, Texto = "Ligar", Repositorio = repo.Object };

			// The recipients are passed as one semicolon-separated string.
			var email = bo.CriaEmail(3, "a@x;b@x");

			// The sender is the account's user name, the subject joins the link's description with
			// the object id, and the body adds a blank line and the account description after the
			// annotation text.
			Assert.Equal(new object[] { "smtp.x", 587, "compras@x", "compras@x", true, "r@x", "Ordem de Compra 450", "Ligar\r\n\r\nCompras" },
				new object[] { email.Host, email.Porta, email.NomeDoUsuario, email.Remetente, email.IsSslHabilitado, email.EmailsParaResposta, email.Assunto, email.Texto });
			Assert.Equal(new[] { "a@x", "b@x" }, email.Destinatarios);
			// Sending appends a line to the annotation; only its prefix is checked because the
			// rest is the moment of sending.
			Assert.StartsWith("Ligar\r\nEnviado a a@x;b@x em ", bo.Texto);
			// Account 4 has no setup, so the lookup finds nothing and CriaEmail throws.
			Assert.Equal("Conta de e-mail não encontrada!", Assert.Throws<Exception>(() => bo.CriaEmail(4, "a@x")).Message);
		}
	}
}
