/*
 * Tests the CTe business object. Atualiza builds identification, ICMS, parties, cargo, documents
 * and billing from a DTO, and it can be reapplied without duplicating children. The client is the
 * party selected by the taker type. A chain of calls records the SEFAZ cycle, and Contabiliza
 * builds, or rewrites, an accounting entry from the operation nature's rule. It also checks the
 * NF-e inutilização object, whose approval and rejection both stop once it has been approved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.Vendas;
using Xunit;
using Dto = DataTransfer.DTO.CTeDTO;

namespace Domain.Tests.C1
{
	public class CTeTests
	{
		/// <summary>
		/// Pre-builds the cargo, documents, billing, invoice and an empty installment list before
		/// Atualiza is called.
		/// </summary>
		static CTeBO Novo() => new CTeBO { Carga = new CTeBO.CargaBO(), Documentos = new CTeBO.DocumentosBO(), Cobranca = new CTeBO.CobrancaBO { Fatura = new CTeBO.FaturaBO(), Duplicatas = new List<CTeBO.DuplicataBO>() } };

		/// <summary>
		/// A complete DTO for CTe 55, series 1, worth 100. Taker type 4 points at party 12, and
		/// there is one freight component, one cargo weight, one NF-e with one transport unit, and
		/// one installment.
		/// </summary>
		static Dto CteDto() => new Dto
		{
			Identificacao = new Dto.IdentificacaoDTO { NumeroDoCTe = "55", SerieDoCTe = "1", DataDeEmissao = new DateTime(2024, 5, 2, 10, 0, 0), IdNaturezaOperacao = 3, IdUnidadeDeNegocio = 4, Ambiente = "Produção" },
			Icms = new Dto.IcmsDTO { Cst = "00", ValorIcms = 12m, AliquotaIcms = 12m, ValorBcIcms = 100m },
			Remetente = new Dto.RemetenteDTO { Id = 10 }, Destinatario = new Dto.DestinatarioDTO { Id = 11 }, Tomador = new ClienteFornecedorDTO { Id = 12 }, TipoDeTomador = 4,
			MunicipioInicio = new Dto.MunicipioDTO { Id = 1 }, MunicipioFim = new Dto.MunicipioDTO { Id = 2 }, IdEmpresa = 1,
			ValoresDaPrestacaoDeServico = new Dto.ValoresDaPrestacaoDeServicoDTO { ValorTotalPrestacaoServico = 100m, ValorAReceber = 100m, Componentes = new List<Dto.ComponenteDTO> { new Dto.ComponenteDTO { Nome = "FRETE PESO", Valor = 100m } } },
			Carga = new Dto.CargaDTO { ProdutoPredominante = "SOJA", ValorTotal = 50000m, Quantidades = new List<Dto.QuantidadeDTO> { new Dto.QuantidadeDTO { Quantidade = 30000m, TipoDaMedida = "PESO BRUTO" } } },
			Documentos = new Dto.DocumentosDTO { NFs = new List<Dto.NFDTO>(), NFes = new List<Dto.NFeDTO> { new Dto.NFeDTO { ChaveDeAcesso = "5124", UnidadesDeTransporte = new List<Dto.UnidadeDeTransporteDeNFeDTO> { new Dto.UnidadeDeTransporteDeNFeDTO { Identificacao = "ABC1234" } } } } },
			Cobranca = new Dto.CobrancaDTO { Fatura = new Dto.FaturaDeCobrancaDTO { ValorOriginal = 100m, ValorLiquido = 100m }, Duplicatas = new List<Dto.DuplicataDTO> { new Dto.DuplicataDTO { NumeroDaParcela = "001", Valor = 100m, DataDeVencimento = new DateTime(2024, 6, 1) } } }
		};

		[Fact]
		public void C1_38_Atualiza_monta_identificacao_carga_documentos_e_cobranca()
		{
			var cte = Novo();
			cte.Atualiza(CteDto());
			Assert.Equal(new object[] { "55", 3, 12m, 10, 11, 12, 12, 100m, "SOJA", 50000m }, new object[] { cte.Identificacao.NumeroDoCTe, cte.Identificacao.IdNaturezaOperacao, cte.ValorIcms,
				cte.IdRemetente, cte.IdDestinatario, cte.IdTomador, cte.IdCliente, cte.ValorTotalPrestacaoServico, cte.Carga.ProdutoPredominante, cte.Carga.ValorTotal });
			// Ambiente "Produção" in the DTO turns on the production flag.
			Assert.True(cte.IsAmbienteProducao);
			Assert.Equal("FRETE PESO", Assert.Single(cte.ComponentesDoValor).Nome);
			Assert.Equal(30000m, Assert.Single(cte.Carga.Quantidades).Quantidade);
			var nfe = Assert.Single(cte.Documentos.NFes);
			Assert.Equal(new object[] { "5124", "ABC1234" }, new object[] { nfe.ChaveDeAcesso, Assert.Single(nfe.UnidadesDeTransporte).Identificacao });
			var duplicata = Assert.Single(cte.Cobranca.Duplicatas);
			// The DTO carries no IBS/CBS data, so that part stays null.
			Assert.Null(cte.IbsCbs);

			// Setting the Id afterwards still reaches the installment, whose CTe id and "CTe 70"
			// document number are read from the parent at access time.
			cte.Id = 70;
			Assert.Equal(new object[] { 70, "CTe 70" }, new object[] { duplicata.IdCTe, duplicata.NumeroDoDocumento });

			var dto = CteDto();
			dto.Carga.Quantidades.Add(new Dto.QuantidadeDTO { Id = 5, Quantidade = 29000m });
			dto.Carga.Quantidades.Add(new Dto.QuantidadeDTO { Quantidade = 100m });
			dto.ValoresDaPrestacaoDeServico.Componentes.Add(new Dto.ComponenteDTO { Nome = "PEDAGIO", Valor = 10m });
			dto.Documentos.NFes.Add(new Dto.NFeDTO { ChaveDeAcesso = "5125", UnidadesDeTransporte = new List<Dto.UnidadeDeTransporteDeNFeDTO>() });
			// Applying the enlarged DTO twice must leave three quantities, two components and two
			// NF-es, so Atualiza matches the children against the DTO instead of appending to
			// them.
			cte.Atualiza(dto);
			cte.Atualiza(dto);
			Assert.Equal(new[] { (0, 30000m), (5, 29000m), (0, 100m) }, cte.Carga.Quantidades.Select(q => (q.Id, q.Quantidade)));
			Assert.Equal(new[] { "FRETE PESO", "PEDAGIO" }, cte.ComponentesDoValor.Select(c => c.Nome));
			Assert.Equal(2, cte.Documentos.NFes.Count);
			// An identification with a fresh repository and no data yields no agricultural year
			// rather than throwing.
			Assert.Null(new CTeBO.IdentificacaoBO { Repositorio = Repos.Novo().Object }.AnoAgricola);
		}

		/// <summary>
		/// The taker type picks the client: 0 gives IdRemetente, 1 IdExpedidor, 2 IdRecebedor, 3
		/// IdDestinatario and 4 IdTomador; for example, type 2 yields 14.
		/// </summary>
		[Theory]
		[InlineData(0, 10)]
		[InlineData(1, 13)]
		[InlineData(2, 14)]
		[InlineData(3, 11)]
		[InlineData(4, 12)]
		public void C1_38_cliente_e_o_tomador_indicado(int tipo, int idCliente)
		{
			var cte = new CTeBO { TipoDeTomador = tipo, IdRemetente = 10, IdDestinatario = 11, IdTomador = 12, IdExpedidor = 13, IdRecebedor = 14 };
			Assert.Equal(idCliente, cte.IdCliente);
		}

		[Fact]
		public void C1_39_registra_o_ciclo_na_sefaz()
		{
			var cte = new CTeBO { ArquivoXml = "<original/>" };
			cte.RegistraTransmissao("K1");
			Assert.Equal(new[] { "Transmitido", "K1" }, new[] { cte.SituacaoCTe, cte.ChaveDeAcesso });
			cte.RegistraRejeicao("K2", "<rej/>");
			Assert.Equal(new[] { "Rejeitado", "K2", "<rej/>" }, new[] { cte.SituacaoCTe, cte.ChaveDeAcesso, cte.ArquivoXml });
			// A blank XML on authorization keeps the rejected XML already stored, while the
			// protocol and access key are replaced.
			cte.RegistraAutorizacaoDeUso("P1", "K3", " ");
			Assert.Equal(new[] { "Autorizado", "K3", "P1", "<rej/>" }, new[] { cte.SituacaoCTe, cte.ChaveDeAcesso, cte.NumeroProtocoloAutorizacao, cte.ArquivoXml });
			Assert.True(cte.IsAutorizado);
			cte.RegistraEncerramento();
			Assert.True(cte.IsEncerrado);
			cte.RegistraCancelamento();
			Assert.True(cte.IsCancelado);
		}

		[Fact]
		public void C1_40_Contabiliza_debita_o_cliente_e_credita_pela_regra_da_natureza()
		{
			var repo = Repos.Novo();
			var natureza = new NaturezaDeOperacaoBO { Nome = "PRESTAÇÃO DE SERVIÇO" };
			natureza.AdicionaRegraDeContabilizacao(new NaturezaDeOperacaoBO.RegraDeContabilizacaoBO { IdContaDebitoDoValorDaOperacao = 600, IdContaCreditoDoValorDaOperacao = 700 });
			repo.Setup(r => r.NaturezasDeOperacoes.Consulta(3)).Returns(natureza);
			repo.Setup(r => r.ClientesFornecedores.Consulta(12)).Returns(new ClienteFornecedorBO { Nome = "TRANSPORTES SA" });
			// The year is stubbed for the emission date without its 10:00 time, so Contabiliza has
			// to look the year up by the date alone to get 24.
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(new DateTime(2024, 5, 2))).Returns(new AnoAgricolaBO { Id = 24 });
			var cte = Novo();
			cte.Repositorio = repo.Object;
			cte.Atualiza(CteDto());
			cte.Id = 70;

			// With no stored entry for CTe 70 a new one is built: one debit of 100 on the rule's
			// account 600, tagged with taker 12, and one credit on 700, tagged with business unit
			// 4.
			var lancamento = cte.Contabiliza();

			// The document number joins the CTe number and series as "55/1", and the history names
			// the taker found through ClientesFornecedores.
			Assert.Equal(new object[] { "CTe", 70, 24, 1, 100m, "CTe 55/1", "PRESTAÇÃO DE SERVIÇO DE TRANSPORTE A TRANSPORTES SA", new DateTime(2024, 5, 2) },
				new object[] { lancamento.Origem, lancamento.IdOrigem, lancamento.IdAnoAgricola, lancamento.IdEmpresa, lancamento.Valor, lancamento.NumeroDocumento, lancamento.Historico, lancamento.DataReferencia });
			var debito = Assert.Single(lancamento.Debitos);
			Assert.Equal(new object[] { 600, 12, 100m }, new object[] { debito.IdContaContabil, debito.IdClienteFornecedor, debito.ValorDebito });
			var credito = Assert.Single(lancamento.Creditos);
			Assert.Equal(new object[] { 700, 4, 100m }, new object[] { credito.IdContaContabil, credito.IdUnidadeDeNegocios, credito.ValorCredito });

			var existente = new LancamentoContabilBO { Id = 90 };
			existente.AdicionaPartida(new LancamentoContabilBO.Partida { Id = 1, IdContaContabil = 1, ValorDebito = 50m });
			existente.AdicionaPartida(new LancamentoContabilBO.Partida { Id = 2, IdContaContabil = 2, ValorCredito = 50m });
			// Once an entry exists for ("CTe", 70), that entry is returned and its old 50/50
			// postings are replaced by the rule's single debit of 100.
			repo.Setup(r => r.LancamentosContabeis.Consulta("CTe", 70)).Returns(existente);
			Assert.Same(existente, cte.Contabiliza());
			Assert.Equal(new[] { (600, 100m) }, existente.Debitos.Select(d => (d.IdContaContabil, d.ValorDebito.Value)));

			natureza.RegrasDeContabilizacao.Clear();
			// With no accounting rule on the nature the call throws, naming the nature.
			Assert.Equal("Regra de contabilização não definida para a natureza de operação PRESTAÇÃO DE SERVIÇO", Assert.Throws<Exception>(() => cte.Contabiliza()).Message);
		}

		[Fact]
		public void C1_41_Atualiza_copia_a_inutilizacao()
		{
			var bo = new InutilizacaoDeNFesBO();
			var nomes = Fakes.Notificacoes(bo);
			bo.Atualiza(new InutilizacaoDeNFesDTO { Data = new DateTime(2024, 1, 5), IdInscricaoEstadual = 2, Justificativa = "Falha no sistema emissor", ModeloNFe = "55", NumeroInicialNFe = 10, NumeroFinalNFe = 20, SerieNFe = "1", Situacao = "Pendente" });
			Assert.Equal(new object[] { new DateTime(2024, 1, 5), 2, "Falha no sistema emissor", "55", 10, 20, "1", "Pendente" },
				new object[] { bo.Data, bo.IdInscricaoEstadual, bo.Justificativa, bo.ModeloNFe, bo.NumeroInicialNFe, bo.NumeroFinalNFe, bo.SerieNFe, bo.Situacao });
			// Situacao must be among the notified property names after the copy.
			Assert.Contains("Situacao", nomes);
		}

		[Fact]
		public void C1_42_homologacao_e_rejeicao_da_inutilizacao()
		{
			var bo = new InutilizacaoDeNFesBO { Situacao = "Pendente" };
			// Approval without an XML throws.
			Assert.Equal("Arquivo xml não anexado!", Assert.Throws<Exception>(() => bo.RegistraHomologacao(null)).Message);
			// A rejected inutilização can still be approved afterwards, and approving it stores
			// the returned XML.
			bo.RegistraRejeicao();
			Assert.Equal("Rejeitada", bo.Situacao);
			bo.RegistraHomologacao("<ret/>");
			Assert.Equal(new[] { "Homologada", "<ret/>" }, new[] { bo.Situacao, bo.ArquivoXml });
			// Once approved, both a second approval and a rejection throw.
			Assert.Equal("Inutilização já homologada!", Assert.Throws<Exception>(() => bo.RegistraHomologacao("<x/>")).Message);
			Assert.Equal("Inutilização já homologada!", Assert.Throws<Exception>(() => bo.RegistraRejeicao()).Message);
		}
	}
}
