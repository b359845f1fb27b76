/*
 * Exercises OrdemDeServicoFrotasBO from quote handling through closing: attaching documents,
 * billing with contractual discounts and rebates, closing without costs, building the purchase
 * order and importing the parts NF-e XML. The helpers Ordem and OrdemComCompra wire a mocked
 * repository with the workshop, client, empenho CNPJ, system parameters and purchase order that
 * the order looks up while it runs. Each test therefore reads its expected numbers straight from
 * those setups. A quote must be attached with AdicionaOrcamento before billing or importing,
 * because supplier id, quote number and supplier CNPJ are read from it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Compras;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Infra.Service.MultipartParser;
using Moq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Domain.Tests.C0
{
	public class OrdemDeServicoFrotasBOTests
	{
		/// <summary>
		/// Workshop 5 has rebate rates of 10% on parts and 5% on services, which produce the rebate
		/// amounts asserted below. The forma argument decides whether a separate rebate faturável
		/// is created.
		/// </summary>
		static ClienteFornecedorBO Oficina(string forma) => new ClienteFornecedorBO { Id = 5, Nome = "OFICINA", FormaDeLancamentoDosRebates = forma, PercentagemDeRebateMateriais = 10m, PercentagemDeRebateServicos = 5m };

		/// <summary>
		/// The default forma Faturamento yields a rebate faturável. Client 2 supplies the trade
		/// name used in document names, and CNPJ 99 resolves the billed party 8.
		/// </summary>
		static OrdemDeServicoFrotasBO Ordem(Mock<Domain.interfaces.IRepositorio> repo, string formaDeRebate = "Faturamento")
		{
			repo.Setup(r => r.ClientesFornecedores.Consulta(5)).Returns(Oficina(formaDeRebate));
			repo.Setup(r => r.ClientesFornecedores.Consulta(2)).Returns(new ClienteFornecedorBO { Id = 2, NomeFantasia = "PREFEITURA" });
			repo.Setup(r => r.ClientesFornecedores.ConsultaPeloCnpj("99")).Returns(new ClienteFornecedorBO { Id = 8 });
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("ID_PASTA_ANEXOS")).Returns(3);
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("ID_USUARIO_ANONIMO")).Returns(4);
			// Billing requires the status Enviado para Financeiro. DataDeFaturamento carries a
			// time of day so the tests can see it reduced to a date.
			var os = new OrdemDeServicoFrotasBO { Id = 70, IdCliente = 2, NumeroDaOS = 123, Medicao = 2, NumeroDoOrcamento = 9, ValorDasPecas = 1000m, ValorDosServicos = 500m,
				CnpjDoOrgaoDoEmpenho = "99", SituacaoOS = "Enviado para Financeiro", PlacaOuIdentificacao = "ABC1234", DataDeFaturamento = new DateTime(2024, 5, 10, 15, 0, 0) }.Com(repo);
			// The quote matches the order's totals and names workshop 5 as supplier, which later
			// becomes the rebate payer and the purchase order supplier.
			os.AdicionaOrcamento(new OrdemDeServicoFrotasBO.Orcamento { IdFornecedor = 5, ValorDasPecas = 1000m, ValorDosServicos = 500m, NumeroDoOrcamento = 9 });
			return os;
		}

		/// <summary>
		/// Contract terms: 10% off parts, nothing off services, and invoices due 30 calendar days
		/// out.
		/// </summary>
		static OrigemDeIntegracaoBO Origem() => new OrigemDeIntegracaoBO { IdCliente = 2, DescontoContratualPecas = 10m, DescontoContratualServicos = 0m, MetodoDeCalculoVencimentoFaturas = "Dias corridos", DiasVencimentoFaturas = 30 };

		[Fact]
		public void C0_36_anexa_e_desanexa_orcamentos()
		{
			var repo = Fakes.Repo();
			var os = new OrdemDeServicoFrotasBO().Com(repo);
			// Sequences 1 and 3 leave SequenciaDeOrcamento at 3, the highest value, not the count
			// 2.
			var a = new OrdemDeServicoFrotasBO.Orcamento { Sequencia = 1 }; var b = new OrdemDeServicoFrotasBO.Orcamento { Sequencia = 3 };
			os.AdicionaOrcamentos(new[] { a, b });
			Assert.Equal(3, os.SequenciaDeOrcamento);
			// Assigning Id afterwards still reaches quotes already attached, so the order id need
			// not exist when they are added.
			os.Id = 70;
			Assert.Equal(new[] { 70, 70 }, new[] { a.IdOrdem, b.IdOrdem });
			// A removed quote keeps the last id it received (70) and stops following the order,
			// while the remaining quote moves to 71.
			os.RemoveOrcamento(b);
			os.Id = 71;
			Assert.Equal(new[] { 71, 70 }, new[] { a.IdOrdem, b.IdOrdem });
			// Clearing all quotes resets the sequence to 0.
			os.RemoveOrcamentos();
			Assert.Equal(0, os.SequenciaDeOrcamento);
		}

		[Fact]
		public void C0_37_anexa_documento_pdf()
		{
			var os = Ordem(Fakes.Repo());
			// 3008 bytes starting with the PDF signature give Tamanho 2, and 4096 bytes give 4 in
			// the closing test, which is consistent with whole kibibytes rounded down.
			var dados = Encoding.ASCII.GetBytes("%PDF-1.4" + new string('x', 3000));
			var arquivo = os.AnexaDocumento(new StreamContent { PropertyName = "NotaFiscalDePecasPdf", FileName = "nf.pdf", Data = dados });
			// The name joins the workshop name, the OS number and a label for the property. Folder
			// 3 and user 4 come from the ID_PASTA_ANEXOS and ID_USUARIO_ANONIMO parameters, and
			// IdOrigem is the order id 70.
			Assert.Equal(new object[] { "OFICINA - OS 123 - PDF da NF de peças", ".pdf", 2, 3, 4, 2, 70, "Ordem de Serviço DORNEVO" },
				new object[] { arquivo.Nome, arquivo.Extensao, arquivo.IdTipoDeDocumento, arquivo.IdPasta, arquivo.IdUsuario, arquivo.Tamanho, arquivo.IdOrigem, arquivo.Origem });
			// BoletosBancarios yields null rather than an error, unlike the unknown type Outro in
			// the next test.
			Assert.Null(os.AnexaDocumento(new StreamContent { PropertyName = "BoletosBancarios" }));
		}

		/// <summary>
		/// Each row gives property, file name, content and exact message, covering in turn: an
		/// unknown property, a missing file, XML that does not parse, content without the PDF
		/// signature, content that is neither PDF nor image, and an oversized file.
		/// </summary>
		[Theory]
		[InlineData("Outro", "a.pdf", "%PDF", "Tipo Outro não conhecido!")]
		[InlineData("NotaFiscalDePecasXml", null, "", "Arquivo XML da NF de peças não anexado!")]
		[InlineData("NotaFiscalDePecasXml", "a.xml", "<a>", "a.xml não é um arquivo XML válido!")]
		[InlineData("NotaFiscalDeServicosPdf", "a.pdf", "GIF89a", "a.pdf não é um arquivo PDF válido!")]
		[InlineData("AutorizacaoDeServico", "a.doc", "PK..", "a.doc não é um arquivo PDF ou de imagem válido!")]
		[InlineData("NotaFiscalComplementar", "a.pdf", "%PDF+", "O arquivo a.pdf é maior que o limite permitido (Limite: 2MB)")]
		public void C0_37_recusa_tipo_desconhecido_ausente_invalido_ou_grande(string tipo, string arquivo, string conteudo, string erro)
		{
			var os = Ordem(Fakes.Repo());
			// A trailing + marks the size case: 2,048,000 filler bytes are appended, making
			// 2,048,005 bytes with the PDF signature intact, and that size is refused as over the
			// limit.
			var dados = Encoding.ASCII.GetBytes(conteudo.EndsWith("+") ? conteudo + new string('x', 2048000) : conteudo);
			Assert.Equal(erro, Assert.Throws<Exception>(() => os.AnexaDocumento(new StreamContent { PropertyName = tipo, FileName = arquivo, Data = dados })).Message);
		}

		[Fact]
		public void C0_39_fatura_a_os_com_desconto_contratual_e_rebate()
		{
			var repo = Fakes.Repo();
			// Contract terms for client 2 are the source of the 10% parts discount and the 30-day
			// due date.
			repo.Setup(r => r.OrigensDeIntegracao.ConsultaOrigemRelacionadaAoCliente(2)).Returns(Origem());
			// The company id 6 on the billing comes from the purchase order found for order id 70.
			repo.Setup(r => r.OrdensDeCompras.Consulta("Ordem de Serviço DORNEVO", 70)).Returns(new OrdemDeCompraBO { IdEmpresa = 6 });
			var os = Ordem(repo);
			os.AtualizaPercentagensDeDesconto(10m, 5m);

			// 11 is the user id; it reappears as the event's IdUsuario.
			var r = os.AtribuiSituacaoFaturada(11);

			Assert.Equal("Faturada", os.SituacaoOS);
			var f = r.FaturavelPrincipal;
			// Parts 1000 less 10% gives 900, services stay at 500, total 1400. The payer 8 is the
			// registration found by empenho CNPJ 99, the due date is today plus 30 days, and the
			// creation date drops the 15:00 time.
			Assert.Equal(new object[] { "OS 123 Medição 2 Orçamento 9", 900m, 500m, 1400m, 6, 8, DateTime.Today.AddDays(30), new DateTime(2024, 5, 10) },
				new object[] { f.Descricao, f.ValorMateriais, f.ValorServicos, f.ValorTotal, f.IdEmpresa, f.IdSacado, f.DataDeVencimento, f.DataDeCriacao });
			// The rebate applies the workshop rates to the gross parts value, 10% of 1000 rather
			// than of 900, plus 5% of 500, and bills workshop 5.
			Assert.Equal(new object[] { "Rebate sobre a OS 123 Medição 2 Orçamento 9", 100m, 25m, 125m, 5 }, new object[] { r.FaturavelDoRebate.Descricao, r.FaturavelDoRebate.ValorMateriais, r.FaturavelDoRebate.ValorServicos, r.FaturavelDoRebate.ValorTotal, r.FaturavelDoRebate.IdSacado });
			Assert.Equal(new object[] { "OrdemDeServicoFrotasFaturada", 11, 70 }, new object[] { r.Evento.Classe, r.Evento.IdUsuario, r.Evento.IdOrigem });
			Assert.Equal("Faturada", (string)JObject.Parse(r.Evento.Dados)["Situacao"]);
			// Once the order is Faturada its status no longer qualifies, so a second billing is
			// refused.
			Assert.StartsWith("Para esta operação, selecione apenas", Assert.Throws<Exception>(() => os.AtribuiSituacaoFaturada(11)).Message);
			// With rebates taken as Desconto, no rebate faturável is created.
			var semRebate = Ordem(repo, "Desconto");
			Assert.Null(semRebate.AtribuiSituacaoFaturada(11).FaturavelDoRebate);
		}

		[Fact]
		public void C0_40_encerra_sem_custos_com_arquivo_de_autorizacao()
		{
			var repo = Fakes.Repo();
			// Document type 17 for the authorisation file comes from this parameter; without it,
			// closing fails, as the last assertion shows.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("DORNEVO_ID_TIPO_DOCUMENTO_AUTORIZACAO_OS_SEM_CUSTOS")).Returns(17);
			var os = Ordem(repo);
			// 4096 bytes give Tamanho 4, and the extension pdf gains a leading dot.
			var r = os.AtribuiSituacaoFaturadaSemCustos(11, new EncerramentoDeOrdemDeServicoFrotasSemCustosDTO { ConteudoDoArquivoDeAutorizacao = new byte[4096], ExtensaoDoArquivoDeAutorizacao = "pdf" });
			Assert.Equal("Sem Custo", os.SituacaoOS);
			// The file name uses the trade name PREFEITURA from client lookup 2 and the OS number
			// 123.
			Assert.Equal(new object[] { "OrdemDeServicoFrotasFaturadaSemCustos", "AUTORIZAÇÃO DE ENCERRAMENTO SEM CUSTOS OS PREFEITURA-123", 17, ".pdf", 4, 3 },
				new object[] { r.Evento.Classe, r.ArquivoDeAutorizacao.Nome, r.ArquivoDeAutorizacao.IdTipoDeDocumento, r.ArquivoDeAutorizacao.Extensao, r.ArquivoDeAutorizacao.Tamanho, r.ArquivoDeAutorizacao.IdPasta });
			// The already-closed check runs first, so the null DTO is never read.
			Assert.Equal("Ordem já encerrada sem custos!", Assert.Throws<Exception>(() => os.AtribuiSituacaoFaturadaSemCustos(11, null)).Message);
			// A fresh repository lacks the document-type parameter; this check also fires before
			// the null DTO is read.
			var semParametro = Ordem(Fakes.Repo());
			Assert.StartsWith("O tipo de documento de autorização", Assert.Throws<Exception>(() => semParametro.AtribuiSituacaoFaturadaSemCustos(11, null)).Message);
		}

		[Fact]
		public void C0_41_cria_faturaveis_da_os_e_do_rebate()
		{
			var repo = Fakes.Repo();
			// Here the purchase order supplies company 7, so the main faturável's IdEmpresa
			// follows the order rather than an argument.
			repo.Setup(r => r.OrdensDeCompras.Consulta("Ordem de Serviço DORNEVO", 70)).Returns(new OrdemDeCompraBO { IdEmpresa = 7 });
			var os = Ordem(repo);
			// The same 10% parts discount applies as in billing: 900 + 500 = 1400, billed to 8 on
			// behalf of client 2.
			var f = os.CriaFaturavel(Origem());
			Assert.Equal(new object[] { "OS 123 Medição 2 Orçamento 9", 900m, 500m, 1400m, 7, 8, 2, "Ordem de serviço" }, new object[] { f.Descricao, f.ValorMateriais, f.ValorServicos, f.ValorTotal, f.IdEmpresa, f.IdSacado, f.IdCliente, f.Origem });
			// The rebate's company is the argument 6, while its payer is workshop 5.
			var rebate = os.CriaFaturavelDeRebate(Origem(), 6);
			Assert.Equal(new object[] { 100m, 25m, 125m, 6, 5, "Rebate" }, new object[] { rebate.ValorMateriais, rebate.ValorServicos, rebate.ValorTotal, rebate.IdEmpresa, rebate.IdSacado, rebate.Origem });
		}

		[Fact]
		public void C0_42_cria_ordem_de_compra_com_descontos_de_rebate_e_parcelas()
		{
			// In Desconto mode the rebate is deducted on the purchase order instead of being
			// billed.
			var os = Ordem(Fakes.Repo(), "Desconto");
			// A parts rate of 20 replaces the workshop's 10, and services are passed 0.
			os.AtualizaPercentagensDeDesconto(20m, 0m);
			var pecas = new ItemDeEstoqueBO { Id = 31, IdUnidade = 1, Nome = "PEÇAS" }; var servicos = new ItemDeEstoqueBO { Id = 32, IdUnidade = 2, Nome = "SERVIÇOS" };
			var prazos = new List<PrazoDePagamentoDTO> { new PrazoDePagamentoDTO { Dias = 30, Percentagem = 33.33m }, new PrazoDePagamentoDTO { Dias = 60, Percentagem = 66.66m } };

			var compra = os.CriaOrdemDeCompra(Origem(), os.PrimeiroOrcamento, 6, pecas, servicos, prazos);

			// Parts 1000 less 200 gives 800. Services 500 less 25 gives 475, where 25 is 5% of 500
			// even though 0 was passed above.
			Assert.Equal(new[] { "31:1000:200:800", "32:500:25:475" }, compra.Itens.Select(i => $"{i.IdItemDeEstoque}:{i.ValorBruto:0}:{i.Desconto:0}:{i.ValorDaCompra:0}"));
			// Net 800 + 475 = 1275 against 1500 gross. The order number is the OS number as text,
			// the supplier is the quote's workshop 5, and the company is the argument 6.
			Assert.Equal(new object[] { 1275m, 1500m, 1275m, "123", 5, 6 }, new object[] { compra.Total, compra.ValorBruto, compra.ValorLiquidoEmMoedaCorrente, compra.NumeroDoPedido, compra.IdFornecedor, compra.IdEmpresa });
			// 66.66% of 1275 is 849.915, rounded to 849.92. The first installment takes the
			// remainder, 425.08, so the sum stays 1275 although the percentages total 99.99. Due
			// dates are 10/05/2024 plus 30 and plus 60 days.
			Assert.Equal(new[] { "09/06/2024:425.08", "09/07/2024:849.92" }, compra.Parcelas.Select(p => p.DataVencimento.ToString("dd'/'MM'/'yyyy") + ":" + p.Valor.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			// With no services value, the services rate is forced to 0 even though 7 is passed.
			os.ValorDosServicos = 0m;
			os.AtualizaPercentagensDeDesconto(20m, 7m);
			Assert.Equal(new[] { 20m, 0m }, new[] { os.PercentagemDeRebatePecas, os.PercentagemDeRebateServicos });
		}

		/// <summary>
		/// Builds a minimal NF-e. Version 2.00 writes dEmi and the others write dhEmi with an
		/// offset. Two products of 600 and 400 sum to the order's 1000 parts value, and infCpl
		/// carries the OS number and a lower-case, hyphenated plate.
		/// </summary>
		static string Xml(string versao, string emitente = "11222333000144", string infCpl = "OS 123 PLACA abc-1234", string tpAmb = "1") =>
			"<nfeProc xmlns=\"http://www.portalfiscal.inf.br/nfe\"><NFe><infNFe versao=\"" + versao + "\" Id=\"NFe41240511222333000144550010000012341000012345\">"
			+ "<ide><natOp>VENDA</natOp><serie>1</serie><nNF>1234</nNF>" + (versao == "2.00" ? "<dEmi>2024-05-08</dEmi>" : "<dhEmi>2024-05-08T10:00:00-03:00</dhEmi>") + "<tpNF>1</tpNF><tpAmb>" + tpAmb + "</tpAmb></ide>"
			+ "<emit><CNPJ>" + emitente + "</CNPJ><xNome>Oficina</xNome><enderEmit><xLgr>R</xLgr><nro>1</nro><xBairro>C</xBairro><cMun>4104808</cMun><xMun>Cascavel</xMun><UF>PR</UF><CEP>85800000</CEP></enderEmit><IE>1</IE></emit>"
			+ "<dest><CNPJ>12345678000190</CNPJ><xNome>Fazenda</xNome><enderDest><xLgr>R</xLgr><nro>2</nro><xBairro>C</xBairro><cMun>4104808</cMun><xMun>Cascavel</xMun><UF>PR</UF><CEP>85800000</CEP></enderDest></dest>"
			+ "<det nItem=\"1\"><prod><vProd>600.00</vProd><vFrete>10.00</vFrete></prod></det><det nItem=\"2\"><prod><vProd>400.00</vProd><vDesc>10.00</vDesc></prod></det>"
			+ "<infAdic><infCpl>" + infCpl + "</infCpl></infAdic></infNFe></NFe></nfeProc>";

		/// <summary>
		/// Purchase order 90 holds item 91 for parts stock item 31 with a discount of 100. Company
		/// 6's formatted CNPJ has the same digits as the XML destination, and the quote's supplier
		/// CNPJ matches the default emitter.
		/// </summary>
		static OrdemDeServicoFrotasBO OrdemComCompra(Mock<Domain.interfaces.IRepositorio> repo)
		{
			var compra = new OrdemDeCompraBO { Id = 90, IdEmpresa = 6 };
			compra.AdicionaItem(new OrdemDeCompraBO.ItemBO { Id = 91, IdItemDeEstoque = 31, Desconto = 100m });
			repo.Setup(r => r.OrdensDeCompras.Consulta("Ordem de Serviço DORNEVO", 70)).Returns(compra);
			repo.Setup(r => r.Empresas.ConsultaEmpresa(6)).Returns(new EmpresaBO { Id = 6, CnpjCpf = "12.345.678/0001-90" });
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS")).Returns(31);
			repo.Setup(r => r.ItensDeEstoque.Consulta(31)).Returns(new ItemDeEstoqueBO { Id = 31, Nome = "PEÇAS", IdUnidade = 1 });
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.IsAny<DateTime>())).Returns(new AnoAgricolaBO { Id = 4 });
			var os = new OrdemDeServicoFrotasBO { Id = 70, IdCliente = 2, NumeroDaOS = 123, ValorDasPecas = 1000m, PlacaOuIdentificacao = "ABC1234" }.Com(repo);
			os.AdicionaOrcamento(new OrdemDeServicoFrotasBO.Orcamento { IdFornecedor = 5, CnpjDoFornecedor = "11222333000144" });
			return os;
		}

		/// <summary>
		/// Runs the import inside Fakes.EmPtBr and returns the note through the captured local.
		/// </summary>
		static NotaFiscalDeCompraBO Lanca(OrdemDeServicoFrotasBO os, string xml)
		{
			NotaFiscalDeCompraBO nota = null;
			Fakes.EmPtBr(() => nota = os.LancaNotaFiscalDePecas(new ArquivoBO { Dados = Encoding.UTF8.GetBytes(xml) }));
			return nota;
		}

		[Theory]
		[InlineData("4.00"), InlineData("3.10"), InlineData("2.00")]
		public void C0_38_importa_a_nf_de_pecas(string versao)
		{
			var nota = Lanca(OrdemComCompra(Fakes.Repo()), Xml(versao));
			// The two XML products collapse into a single note item for stock item 31.
			var item = Assert.Single(nota.Itens);
			// Value 1000 less the 100 discount of purchase-order item 91 gives a net of 900,
			// linked to order 90 and order number 123.
			Assert.Equal(new object[] { 1000m, 900m, 100m, 31, 91, 90, "123" }, new object[] { item.Valor, item.ValorLiquido, item.ValorDesconto, item.IdItem, item.IdItemDeOrdemDeCompra, item.IdOrdemDeCompra, item.NumeroDoPedido });
			// tpNF 1 maps to SAÍDA, the access key is the Id attribute without its NFe prefix, and
			// only the day of emission is kept. Year 4, supplier 5 and company 6 come from the
			// mocks.
			Assert.Equal(new object[] { 1000m, 900m, 1234, "SAÍDA", "41240511222333000144550010000012341000012345", new DateTime(2024, 5, 8), 4, 5, 6, 12 },
				new object[] { nota.ValorTotalDosProdutos, nota.ValorLiquido, nota.NumeroNotaFiscal, nota.TipoDeOperacao, nota.ChaveDeAcesso, nota.DataDeEmissao, nota.IdAnoAgricola, nota.IdFornecedor, nota.IdEmpresa, nota.IdTipoDeEntrada });
		}

		[Fact]
		public void C0_38_importa_a_nf_de_pecas_em_qualquer_cultura()
		{
			// Under en-US the same XML must still give 900, so value parsing cannot depend on the
			// current culture.
			var cultura = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			// The culture is restored in finally so that later tests keep the original setting.
			try { Assert.Equal(900m, OrdemComCompra(Fakes.Repo()).LancaNotaFiscalDePecas(new ArquivoBO { Dados = Encoding.UTF8.GetBytes(Xml("4.00")) }).ValorLiquido); }
			finally { System.Globalization.CultureInfo.CurrentCulture = cultura; }
		}

		/// <summary>
		/// Rows cover five refusals. Version 1.10 fails inside the reader and comes back wrapped
		/// with its cause. The emitter must match the quote CNPJ. tpAmb 2 is refused. OS 1234 does
		/// not count as OS 123. The plate is compared without case or hyphen and still has to match
		/// exactly.
		/// </summary>
		[Theory]
		[InlineData("1.10", null, null, "1", "Falha na leitura da NF de peças XML.\nCausa: Versão 1.10 de NF-e não suportada.!")]
		[InlineData("4.00", "99999999000199", null, "1", "O CNPJ do emitente da NF de peças não corresponde ao CNPJ que consta na OS!")]
		[InlineData("4.00", null, null, "2", "Nota fiscal emitida em ambiente de homologação não pode ser importada!")]
		[InlineData("4.00", null, "OS 1234 PLACA ABC1234", "1", "A NF de peças não contém o número da OS!")]
		[InlineData("4.00", null, "OS 123 PLACA ABC1235", "1", "A NF de peças não contém a placa do veículo!")]
		public void C0_38_recusa_nf_que_nao_confere(string versao, string emitente, string infCpl, string tpAmb, string erro)
		{
			var os = OrdemComCompra(Fakes.Repo());
			Assert.Equal(erro, Assert.Throws<Exception>(() => Lanca(os, Xml(versao, emitente ?? "11222333000144", infCpl ?? "OS 123 PLACA abc-1234", tpAmb))).Message);
		}

		[Fact]
		public void C0_38_recusa_valor_ou_destinatario_diferente_da_os()
		{
			var os = OrdemComCompra(Fakes.Repo());
			// 999 against the XML's product total of 1000 is enough to refuse the note.
			os.ValorDasPecas = 999m;
			Assert.Equal("O valor da NF de peças não corresponde ao valor que consta na OS!", Assert.Throws<Exception>(() => Lanca(os, Xml("4.00"))).Message);
			var repo = Fakes.Repo();
			var reembolsavel = OrdemComCompra(repo);
			// Once client 2 has an integration origin and an empenho CNPJ is set, the destination
			// that passes in the default case is rejected.
			repo.Setup(r => r.OrigensDeIntegracao.ConsultaOrigemRelacionadaAoCliente(2)).Returns(new OrigemDeIntegracaoBO { IdTipoDeEntrada = 13 });
			reembolsavel.CnpjDoOrgaoDoEmpenho = "00000000000191";
			Assert.Equal("Destinatário da NF de peças incorreto!", Assert.Throws<Exception>(() => Lanca(reembolsavel, Xml("4.00"))).Message);
		}
	}
}
