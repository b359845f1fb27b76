/*
 * Covers purchasing helpers. Factories total supplier payables into an invoice and split each
 * purchase note across payables. Supplier and recipient data are read from an NF-e 4.00 XML
 * object. Commitment balances subtract the purchase orders placed against them. A quotation map
 * stores prices per supplier and turns one supplier's priced quotations into a purchase order.
 * Most collaborators are repository mocks set up per test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Compras;
using Domain.Estoques;
using Domain.Financeiro;
using Moq;
using Xunit;
using Mapa = DataTransfer.DTO.MapaDeCotacoesDTO;

namespace Domain.Tests.C1
{
	public class ComprasTests
	{
		[Fact]
		public void C1_43_CriaFatura_soma_as_contas_do_fornecedor()
		{
			// The total is 100 + 50.5 = 150.5, and the entry date matches the first, earliest
			// emission; each created invoice gets its own non-empty Uid.
			var fatura = new FaturaDeFornecedorFactory().CriaFatura(new[] {
				new ContaAPagarBO { DataEmissao = new DateTime(2024, 2, 1), IdFornecedor = 40, Valor = 100m },
				new ContaAPagarBO { DataEmissao = new DateTime(2024, 2, 9), IdFornecedor = 40, Valor = 50.5m } });
			Assert.Equal(new object[] { new DateTime(2024, 2, 1), 40, 150.5m }, new object[] { fatura.DataDeEntrada, fatura.IdFornecedor, fatura.Valor });
			Assert.NotEqual(Guid.Empty, fatura.Uid);
			// The overload that takes a single payable entity copies its date, supplier and value.
			var daEntidade = new FaturaDeFornecedorFactory().CriaFatura(new entity.ContaAPagar { DataEmissao = new DateTime(2024, 3, 1), IdFornecedor = 41, Valor = 70m });
			Assert.Equal(new object[] { new DateTime(2024, 3, 1), 41, 70m }, new object[] { daEntidade.DataDeEntrada, daEntidade.IdFornecedor, daEntidade.Valor });
			Assert.NotEqual(fatura.Uid, daEntidade.Uid);
		}

		[Fact]
		public void C1_44_RecalculaValor_pelas_integracoes_da_fatura()
		{
			var uid = Guid.NewGuid();
			var repo = Repos.Novo();
			// RecalculaValor replaces the stored 1 with the integration total that the repository
			// reports for the invoice's Uid, and it notifies Valor.
			repo.Setup(r => r.FaturasDeFornecedores.ConsultaValorTotalDasIntegracoesDaFatura(uid)).Returns(321.09m);
			var fatura = new FaturaDeFornecedorBO { Uid = uid, Valor = 1m, Repositorio = repo.Object };
			var nomes = Fakes.Notificacoes(fatura);
			fatura.RecalculaValor();
			Assert.Equal(321.09m, fatura.Valor);
			Assert.Contains("Valor", nomes);
		}

		[Fact]
		public void C1_45_CriaIntegracoes_reparte_cada_nota_pelas_contas_com_residuo_na_ultima()
		{
			var repo = Repos.Novo();
			var uid = Guid.NewGuid();
			var nota = new NotaFiscalDeCompraBO { Id = 5, ValorLiquido = 100m, Repositorio = repo.Object };
			// Three payables with an equal principal of 10 each get an equal share of the note.
			var contas = new[] { 1, 2, 3 }.Select(i => new ContaAPagarBO { Id = i, ValorPrincipal = 10m }).ToList();

			var integracoes = new IntegracaoDeNotaFiscalDeFornecedorFactory().CriaIntegracoes(new[] { nota }, contas, uid);

			// 100 / 3 rounds to 33.33 for the first two payables, and the last takes the residue
			// 100 − 66.66 = 33.34, so the note's balance to integrate ends at 0.
			Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, integracoes.Select(i => i.Valor));
			Assert.Equal(new[] { 1, 2, 3 }, integracoes.Select(i => i.IdObjeto));
			Assert.All(integracoes, i => Assert.True(i.TipoDeIntegracao == "CONTA A PAGAR" && i.IdNotaFiscal == 5 && i.UidFatura == uid && i.Data == DateTime.Today));
			Assert.Equal(0m, nota.SaldoAIntegrar);

			// A note of 0.01 split three ways rounds a share to 0.00, which the factory rejects.
			var pequena = new NotaFiscalDeCompraBO { Id = 6, ValorLiquido = 0.01m, Repositorio = repo.Object };
			Assert.Equal("Valor de integração zerado!", Assert.Throws<Exception>(() => new IntegracaoDeNotaFiscalDeFornecedorFactory().CriaIntegracoes(new[] { pequena }, contas, uid)).Message);
		}

		[Fact]
		public void C1_46_emitente_e_destinatario_do_xml_e_versao_nao_suportada()
		{
			// An NF-e 4.00 infNFe with emitter and recipient blocks; the emitter address has a
			// lower-case state and a 13-character number, to exercise the normalization.
			var nfe = new nfe400.TNFeInfNFe
			{
				emit = new nfe400.TNFeInfNFeEmit { Item = "12345678000199", xNome = "Agro Insumos Ltda", xFant = "Agro", IE = "123", IM = "9",
					enderEmit = new nfe400.TEnderEmi { xLgr = "Rua A", nro = "1234567890123", xBairro = "Centro", cMun = "5103403", xMun = "Cuiabá", UF = "mt", CEP = "78000000", fone = "556533221100" } },
				dest = new nfe400.TNFeInfNFeDest { Item = "98765432000100", xNome = "Fazenda X", IE = "456",
					enderDest = new nfe400.TEndereco { xLgr = "Rod. BR 163", nro = "km 10", xCpl = "Lote 2", xBairro = "Zona Rural", cMun = "5107602", xMun = "Rondonópolis", UF = "MT", CEP = "78700000" } }
			};
			var emitente = new EmitenteDeNotaFiscalFactory().CriaEmitente(nfe);
			// The emitter is normalized: names and address go to upper case, the number is cut to
			// its first 10 characters, the state is upper-cased, and the phone drops its leading
			// 55 and is formatted as area code 65 plus an 8-digit number.
			Assert.Equal(new[] { "12345678000199", "AGRO INSUMOS LTDA", "AGRO", "RUA A", "1234567890", "CENTRO", "CUIABÁ", "MT", "(65) 3322-1100", "123", "9" },
				new[] { emitente.CnpjCpf, emitente.Nome, emitente.NomeFantasia, emitente.Logradouro, emitente.Numero, emitente.Bairro, emitente.NomeDoMunicipio, emitente.SiglaDoEstado, emitente.Telefone, emitente.InscricaoEstadual, emitente.InscricaoMunicipal });
			var destinatario = new DestinatarioDeNotaFiscalFactory().CriaDestinatario(nfe);
			// The recipient fields are copied without case changes, including the complement and
			// postal code.
			Assert.Equal(new[] { "98765432000100", "Fazenda X", "Rod. BR 163", "km 10", "Lote 2", "Rondonópolis", "MT", "78700000", "456" },
				new[] { destinatario.CnpjCpf, destinatario.Nome, destinatario.Logradouro, destinatario.Numero, destinatario.Complemento, destinatario.NomeDoMunicipio, destinatario.SiglaDoEstado, destinatario.Cep, destinatario.InscricaoEstadual });
			// An object of an unsupported type is refused with a message built from its type name.
			Assert.Equal("XML versão System.String não suportada!", Assert.Throws<Exception>(() => new EmitenteDeNotaFiscalFactory().CriaEmitente("x")).Message);
			Assert.Equal("XML versão System.String não suportada!", Assert.Throws<Exception>(() => new DestinatarioDeNotaFiscalFactory().CriaDestinatario("x")).Message);
		}

		[Fact]
		public void C1_47_saldos_do_empenho_descontam_as_ordens()
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.Empenhos.ConsultaSumarioDeCompras(3)).Returns(new SumarioDeComprasPorEmpenhoDTO { ValorOrdensPecas = 400m, ValorOrdensServicos = 250m });
			var empenho = new EmpenhoBO { Id = 3, ValorPecas = 1000m, ValorServicos = 200m, Repositorio = repo.Object };
			// The balances subtract the summed orders from the committed amounts: 1000 − 400 = 600
			// for parts and 200 − 250 = −50 for services, with no floor at zero.
			Assert.Equal(new[] { 600m, -50m }, new[] { empenho.SaldoPecas, empenho.SaldoServicos });
			// Both balances are read, but the summary is fetched once, so it is reused between
			// them.
			repo.Verify(r => r.Empenhos.ConsultaSumarioDeCompras(3), Times.Once());
		}

		/// <summary>
		/// Two suppliers, in sequence 1 and 2, and two quotations whose price lists follow that
		/// order; CORREIA's first price is 0, so supplier 40 has not priced it.
		/// </summary>
		static Mapa MapaDto() => new Mapa
		{
			DataDeCriacao = new DateTime(2024, 4, 1), Titulo = "Peças trator",
			Fornecedores = new List<Mapa.Fornecedor> { new Mapa.Fornecedor { IdFornecedor = 40, Sequencia = 1, NomeDoContato = "Ana" }, new Mapa.Fornecedor { IdFornecedor = 41, Sequencia = 2 } },
			Cotacoes = new List<Mapa.Cotacao> {
				new Mapa.Cotacao { Id = 1, Discriminacao = "FILTRO", IdItemDeEstoque = 30, IdUnidadeDeMedida = 2, Quantidade = 4m, Precos = new List<Mapa.Cotacao.PrecoCotado> {
					new Mapa.Cotacao.PrecoCotado { Preco = 25m, Quantidade = 4m, ValorUnitario = 24m, Frete = 1m }, new Mapa.Cotacao.PrecoCotado { Preco = 27m, Quantidade = 4m } } },
				new Mapa.Cotacao { Id = 2, Discriminacao = "CORREIA", IdUnidadeDeMedida = 2, Quantidade = 2m, Precos = new List<Mapa.Cotacao.PrecoCotado> {
					new Mapa.Cotacao.PrecoCotado { Preco = 0m, Quantidade = 2m }, new Mapa.Cotacao.PrecoCotado { Preco = 80m, Quantidade = 2m } } } }
		};

		[Fact]
		public void C1_48_Atualiza_monta_fornecedores_cotacoes_e_precos_por_fornecedor()
		{
			var mapa = new MapaDeCotacoesBO { Id = 9 };
			mapa.Atualiza(MapaDto());
			Assert.Equal(new object[] { "Peças trator", new DateTime(2024, 4, 1), null }, new object[] { mapa.Titulo, mapa.DataDeCriacao, mapa.IdRequisicao });
			Assert.Equal(new[] { 40, 41 }, mapa.Fornecedores.Select(f => f.IdFornecedor));
			Assert.Equal("Ana", mapa.Fornecedores[0].NomeDoContato);
			var filtro = mapa.Cotacoes[0];
			Assert.Equal(new object[] { "FILTRO", 30, 4m, 9 }, new object[] { filtro.Discriminacao, filtro.IdItemDeEstoque, filtro.Quantidade, filtro.IdMapa });
			// Prices are matched to suppliers by position: the first list entry goes to 40 and the
			// second to 41.
			Assert.Equal(new[] { (40, 25m), (41, 27m) }, filtro.Precos.Select(p => (p.IdFornecedor, p.Preco)));
			// The price keeps its unit value and freight and points back to quotation 1, while the
			// quotation points to map 9.
			Assert.Equal(new object[] { 24m, 1m, 1 }, new object[] { filtro.Precos[0].ValorUnitario, filtro.Precos[0].Frete, filtro.Precos[0].IdCotacao });
		}

		[Fact]
		public void C1_49_GeraOrdemDeCompra_com_as_cotacoes_precificadas_do_fornecedor()
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.ClientesFornecedores.Consulta(It.IsAny<int>())).Returns((int id) => new ClienteFornecedorBO { Id = id, Nome = "AUTO PECAS", Cnpj = "1", IdMunicipio = 7 });
			repo.Setup(r => r.Municipios.ConsultaMunicipio(7)).Returns(new MunicipioBO { Nome = "SINOP", IdEstado = 51 });
			repo.Setup(r => r.UnidadesDaFederacao.ConsultaUnidade(51)).Returns(new UnidadeDaFederacaoBO { Sigla = "MT" });
			repo.Setup(r => r.Moedas.ConsultaMoeda(1)).Returns(new MoedaBO { Id = 1, Nome = "Real", Simbolo = "R$" });
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(2)).Returns(new UnidadeDeMedidaBO { Abreviatura = "UN" });
			var mapa = new MapaDeCotacoesBO { Id = 9, Repositorio = repo.Object };
			mapa.Atualiza(MapaDto());

			// Only quotations with a non-zero price from supplier 40 become items, so CORREIA,
			// priced at 0, is left out.
			var ordem = mapa.GeraOrdemDeCompra(40);

			var item = Assert.Single(ordem.Itens);
			// The gross value is 25 × 4 = 100, the unit abbreviation comes from unit 2, and the
			// destination is Consumo.
			Assert.Equal(new object[] { "FILTRO", 25m, 4m, 100m, "UN", "Consumo" }, new object[] { item.NomeDoItem, item.PrecoUnitario, item.Quantidade, item.ValorBruto, item.AbreviaturaDaUnidade, item.Destino });
			// The order totals its one item, uses currency 1 and links map 9; it fills the
			// supplier's city and state through municipality 7 and state 51.
			Assert.Equal(new object[] { 100m, 1, "R$", 9, "Compra", 0, "AUTO PECAS", "SINOP", "MT" },
				new object[] { ordem.Total, ordem.IdMoeda, ordem.SimboloDaMoeda, ordem.IdMapa, ordem.TipoDeOrdem, ordem.Situacao, ordem.Fornecedor.Nome, ordem.Fornecedor.NomeDoMunicipio, ordem.Fornecedor.SiglaDoEstado });
			// A single installment, number 1, carries the whole 100.
			var parcela = Assert.Single(ordem.Parcelas);
			Assert.Equal(new object[] { 100m, 1 }, new object[] { parcela.Valor, parcela.NumeroParcela });
			// Supplier 41 priced both quotations, so its order has two items; supplier 42 is not
			// in the map, and the call throws.
			Assert.Equal(2, mapa.GeraOrdemDeCompra(41).Itens.Count);
			Assert.Equal("Fornecedor 42 não encontrado!", Assert.Throws<Exception>(() => mapa.GeraOrdemDeCompra(42)).Message);
		}
	}
}
