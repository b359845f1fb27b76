/*
 * Exercises NotaFiscalDeSaidaBO, the outgoing invoice. The tests cover rebuilding installments
 * with the order's surcharge or discount spread over them, the trail of NF-e events and validation
 * that gathers every error into one message. They also cover stock exits and entries and the
 * journal entries built from them. Repo mocks the operation nature, customer, items, units,
 * storage location and current stock balances, and Nota and Item build the invoice and its lines.
 * Stock generation attaches each movement to its line, and the stock accounting tests generate the
 * movements before building the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.Vendas;
using Moq;
using Xunit;

namespace Domain.Tests.C4a
{
	public class NotaFiscalDeSaidaBOTests
	{
		/// <summary>
		/// DataDeSaida carries 15:30, yet the stock movements are expected on the date alone; the
		/// names "VENDA " and "ACME " are trimmed in the histories.
		/// </summary>
		static NotaFiscalDeSaidaBO Nota(Mock<IRepositorio> repo) => new NotaFiscalDeSaidaBO { Id = 50, Repositorio = repo.Object, NumeroNotaFiscal = "123", SerieNotaFiscal = "1 ", IdNaturezaDeOperacao = 4,
			IdEmpresa = 1, IdCliente = 7, IdAnoAgricola = 2, DataDeEmissao = new DateTime(2024, 3, 10), DataDeSaida = new DateTime(2024, 3, 10, 15, 30, 0), TipoDeNotaFiscal = 1, ValorLiquido = 1000 };

		/// <summary>
		/// Lines default to location 3; passing null for idLocal keeps a line out of the stock
		/// exits.
		/// </summary>
		static NotaFiscalDeSaidaBO.Item Item(int idItem, int idUnidade, decimal quantidade, int? idLocal = 3, decimal valorLiquido = 0) =>
			new NotaFiscalDeSaidaBO.Item { IdItem = idItem, IdUnidadeDeMedida = idUnidade, Quantidade = quantidade, IdLocalDeArmazenagem = idLocal, Especificacoes = "Item " + idItem, ValorLiquido = valorLiquido };

		/// <summary>Natureza 4 "VENDA", cliente 7 "ACME" (conta 10), itens 1, 2 e 4 em KG (unidade 5; 6 = saca de 60 kg), grupo de estoque com conta 91, CMV geral 90, local 3 na unidade de negócio 8.</summary>
		static Mock<IRepositorio> Repo()
		{
			var repo = Fakes.RepoDeValidacao(true, Fakes.Conta(10), Fakes.Conta(90, "CMV", "CUSTOS DOS PRODUTOS VENDIDOS"), Fakes.Conta(91), Fakes.Conta(20, "Estoque de insumos"));
			repo.Setup(r => r.NaturezasDeOperacoes.Consulta(4)).Returns(new NaturezaDeOperacaoBO { Id = 4, Descricao = "VENDA " });
			repo.Setup(r => r.ClientesFornecedores.Consulta(7)).Returns(new ClienteFornecedorBO { Id = 7, Nome = "ACME ", IdContaCliente = 10 });
			foreach (var id in new[] { 1, 2, 4 })
				repo.Setup(r => r.ItensDeEstoque.Consulta(id)).Returns(new ItemDeEstoqueBO { Id = id, IdUnidade = 5, IdGrupo = 9 });
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(9)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 91 });
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(5)).Returns(new UnidadeDeMedidaBO { Id = 5, Abreviatura = "KG", Multiplo = 1 });
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(6)).Returns(new UnidadeDeMedidaBO { Id = 6, Abreviatura = "SC", IdUnidadeBasica = 5, Multiplo = 60 });
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(7)).Returns(new UnidadeDeMedidaBO { Id = 7, Abreviatura = "L", Multiplo = 1 });
			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(3)).Returns(new LocalDeArmazenagemBO { Id = 3, IdUnidadeDeNegocio = 8 });
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CMV")).Returns(Fakes.Conta(90));
			// At location 3, item 1 has 100 kg at 12.345 each and item 2 has 120 kg worth 300 with
			// a stored cost of 2.4. Item 4 has no balance at all.
			repo.Setup(r => r.SaldosDeEstoque.ListaSaldosAtuais(It.IsAny<IEnumerable<int>>(), It.IsAny<IEnumerable<int>>())).Returns(new Dictionary<SaldoDeEstoqueDTO.ChaveLocalItem, SaldoDeEstoqueDTO>
			{
				{ new SaldoDeEstoqueDTO.ChaveLocalItem(3, 1, null), new SaldoDeEstoqueDTO { Quantidade = 100, Valor = 1234.5m, CustoMedio = 12.345m } },
				{ new SaldoDeEstoqueDTO.ChaveLocalItem(3, 2, null), new SaldoDeEstoqueDTO { Quantidade = 120, Valor = 300, CustoMedio = 2.4m } }
			});
			return repo;
		}

		[Fact]
		public void C4_08_refaz_parcelas_e_rateia_acrescimo_do_pedido()
		{
			var repo = Repo();
			var pedido = new PedidoDeVendaBO();
			pedido.AdicionaItem(new PedidoDeVendaBO.Item { Valor = 1020.01m });
			repo.Setup(r => r.PedidosDeVenda.ConsultaPedido(70)).Returns(pedido);
			repo.Setup(r => r.RecebimentosDeTitulos.ListaRecebimentosDosTitulos(It.Is<IEnumerable<int>>(ids => ids.SequenceEqual(new[] { 11 })))).Returns(new List<RecebimentoDeTituloBO> { new RecebimentoDeTituloBO { ValorDeOutrosAcrescimos = 20 } });
			var nota = Nota(repo);
			nota.IdTipo = 2;
			nota.IdPedido = 70;
			var mantida = new NotaFiscalDeSaidaBO.Duplicata { IdContaAReceber = 11 };
			nota.AdicionaDuplicatas(new[] { mantida, new NotaFiscalDeSaidaBO.Duplicata { IdContaAReceber = 12 } });

			// Proposal Id 11 matches the existing installment for receivable 11. The two proposals
			// without Id become new installments, and receivable 12 has no proposal.
			nota.AtualizaDuplicatas(new AlteracaoDeDuplicatasDTO { DuplicatasPropostas = new List<AlteracaoDeDuplicatasDTO.DuplicataDTO>
			{
				new AlteracaoDeDuplicatasDTO.DuplicataDTO { Id = 11, NumeroParcela = "1/3", Valor = 300, DataVencimento = new DateTime(2024, 4, 10), ValorDasRetencoes = 3 },
				new AlteracaoDeDuplicatasDTO.DuplicataDTO { NumeroParcela = "2/3", Valor = 300, DataVencimento = new DateTime(2024, 5, 10) },
				new AlteracaoDeDuplicatasDTO.DuplicataDTO { NumeroParcela = "3/3", Valor = 400, DataVencimento = new DateTime(2024, 6, 10) }
			} });

			// The matched installment keeps its instance, while the one for receivable 12 is gone.
			Assert.Same(mantida, nota.Duplicatas[0]);
			Assert.Equal(new[] { "1/3", "2/3", "3/3" }, nota.Duplicatas.Select(d => d.NumeroParcela));
			Assert.Equal(new[] { 300m, 300m, 400m }, nota.Duplicatas.Select(d => d.ValorPrincipal));
			Assert.Equal(3m, mantida.ValorDasRetencoes);
			Assert.All(nota.Duplicatas, d => Assert.Equal(50, d.IdNota));
			// The order is 1020.01 against installments of 1000, and 20 of other surcharges were
			// already received on receivable 11. The 0.01 left over (1020.01 − 1000 − 20) lands on
			// the last installment.
			Assert.Equal(new[] { 0m, 0m, 0.01m }, nota.Duplicatas.Select(d => d.ValorDosAcrescimosAReceber));
			Assert.All(nota.Duplicatas, d => Assert.Equal(0m, d.ValorDosDescontosAAplicar));
		}

		[Fact]
		public void C4_08_desconto_do_pedido_rateado_pelas_parcelas()
		{
			var repo = Repo();
			var pedido = new PedidoDeVendaBO();
			pedido.AdicionaItem(new PedidoDeVendaBO.Item { Valor = 900 });
			repo.Setup(r => r.PedidosDeVenda.ConsultaPedido(70)).Returns(pedido);
			var nota = Nota(repo);
			nota.IdTipo = 2;
			nota.IdPedido = 70;

			nota.AtualizaDuplicatas(new AlteracaoDeDuplicatasDTO { DuplicatasPropostas = new List<AlteracaoDeDuplicatasDTO.DuplicataDTO>
				{ new AlteracaoDeDuplicatasDTO.DuplicataDTO { Valor = 250 }, new AlteracaoDeDuplicatasDTO.DuplicataDTO { Valor = 750 } } });

			// An order of 900 against installments of 1000 gives a discount of 100, split 250:750
			// into 25 and 75.
			Assert.Equal(new[] { 25m, 75m }, nota.Duplicatas.Select(d => d.ValorDosDescontosAAplicar));
			nota.AtualizaDuplicatas(new AlteracaoDeDuplicatasDTO { DuplicatasPropostas = new List<AlteracaoDeDuplicatasDTO.DuplicataDTO>
				{ new AlteracaoDeDuplicatasDTO.DuplicataDTO { Valor = 500 }, new AlteracaoDeDuplicatasDTO.DuplicataDTO { Valor = 500 } } });
			// A second call recomputes the split from the new proposals instead of keeping the
			// earlier amounts.
			Assert.Equal(new[] { 50m, 50m }, nota.Duplicatas.Select(d => d.ValorDosDescontosAAplicar));
		}

		[Fact]
		public void C4_09_registra_eventos_da_nfe()
		{
			var nota = Nota(Repo());
			var item = Item(1, 5, 10);
			item.IdContratoDeVendaDeGraos = 4;
			item.IdRomaneio = 6;
			nota.AdicionaItem(item);
			nota.IdPesagem = 3;

			// Sending records the receipt number, sets the situation to Enviada and logs an event
			// with code 000 holding the sent xml.
			nota.RegistraEnvioDeNFe("REC1", "<envio/>");
			Assert.Equal(new[] { "Enviada", "REC1" }, new[] { nota.SituacaoNFe, nota.NumeroReciboSefaz });
			Assert.Equal(new[] { "NFe enviada à Sefaz", "000", "<envio/>" }, new[] { nota.Eventos[0].NomeEvento, nota.Eventos[0].CodigoSituacao, nota.Eventos[0].ArquivoXml });

			// Authorization requires both an access key and an xml. These failed calls add no
			// event, since six events remain at the end.
			Assert.Equal("Chave de acesso não informada!", Assert.Throws<Exception>(() => nota.RegistraAutorizacaoDeUsoDeNFe(new NotaFiscalDeSaidaDTO.EventoDTO { ArquivoXml = "<a/>" })).Message);
			Assert.Equal("O arquivo xml está vazio!", Assert.Throws<Exception>(() => nota.RegistraAutorizacaoDeUsoDeNFe(new NotaFiscalDeSaidaDTO.EventoDTO { ChaveDeAcesso = "4324" })).Message);
			nota.RegistraAutorizacaoDeUsoDeNFe(new NotaFiscalDeSaidaDTO.EventoDTO { ChaveDeAcesso = "4324", ArquivoXml = "<proc/>", CodigoSituacao = "100", NomeEvento = "Autorizado", NumeroProtocolo = "P1" });
			Assert.Equal(new[] { "Autorizada", "4324", "<proc/>", "P1" }, new[] { nota.SituacaoNFe, nota.ChaveDeAcesso, nota.ArquivoXml, nota.Eventos[1].NumeroProtocolo });

			nota.RegistraRejeicaoDeNFe(new NotaFiscalDeSaidaDTO.EventoDTO { CodigoSituacao = "539" });
			Assert.Equal("Rejeitada", nota.SituacaoNFe);
			// A correction letter adds an event but leaves the situation as Rejeitada.
			nota.RegistraCartaDeCorrecaoDeNFe(new NotaFiscalDeSaidaDTO.EventoDTO { CodigoSituacao = "135", NomeEvento = "CC-e" });
			Assert.Equal("Rejeitada", nota.SituacaoNFe);
			// Cancelling also unlinks the weighing from the note and the grain contract and
			// romaneio from its line.
			nota.RegistraCancelamentoDeNFe(new NotaFiscalDeSaidaDTO.EventoDTO { CodigoSituacao = "101", NomeEvento = "Cancelamento" });
			Assert.Equal("Cancelada", nota.SituacaoNFe);
			Assert.Null(nota.IdPesagem);
			Assert.Null(item.IdContratoDeVendaDeGraos);
			Assert.Null(item.IdRomaneio);

			// The export endorsement returns its event, whose situation code comes from
			// CodigoManifestacao.
			var averbacao = nota.RegistraAverbacaoDeExportacao(new ResumoNFeDTO { CodigoManifestacao = 1, DataDoRecebimento = new DateTime(2024, 3, 20), NumeroDoProtocolo = "P9", TipoDeEvento = "790700" });
			Assert.Equal(new[] { "Averbação para Exportação", "1", "P9" }, new[] { averbacao.NomeEvento, averbacao.CodigoSituacao, averbacao.NumeroProtocolo });
			// The six events are the send, the authorization, the rejection, the correction, the
			// cancellation and the endorsement.
			Assert.Equal(6, nota.Eventos.Count);
			Assert.All(nota.Eventos, e => Assert.Equal(50, e.IdNota));
		}

		[Fact]
		public void C4_10_valida_nota_e_lista_os_erros()
		{
			var repo = Repo();
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametro("VERTICAL")).Returns("Agrícola");
			// The invalid note has number 0, no series, a future issue date and no issuer or
			// recipient. Its only line lacks an item and unit, and a single installment of 90
			// stands against a value of 100.
			var nota = new NotaFiscalDeSaidaBO { Repositorio = repo.Object, NumeroNotaFiscal = "0", IdNaturezaDeOperacao = 4, IdTipo = 2, DataDeEmissao = DateTime.Today.AddDays(1), ValorLiquido = 100 };
			nota.AdicionaItem(new NotaFiscalDeSaidaBO.Item { Especificacoes = "Soja" });
			nota.AdicionaDuplicata(new NotaFiscalDeSaidaBO.Duplicata { DataVencimento = new DateTime(2024, 4, 1), ValorPrincipal = 90 });

			// All errors arrive in one exception, one per line, so the message is split on NewLine
			// and compared in order.
			var erros = Assert.Throws<Exception>(() => nota.Valida()).Message.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

			Assert.Equal(new[] { "Número de nota inválido!", "Série inválida!", "Data de emissão está no futuro!", "Emitente não informado!", "Destinatário não informado!",
				"Item 1 inválido:", "Item de estoque inválido!", "Unidade de medida inválida!", "Ano agrícola não informado!", "Inscrição estadual não informada!",
				"Valor das parcelas difere do valor líquido da nota!" }, erros);

			var valida = Nota(repo);
			valida.IdInscricaoEstadual = 5;
			repo.Setup(r => r.InscricoesEstaduais.Consulta(5)).Returns(new InscricaoEstadualBO());
			valida.AdicionaItem(Item(1, 5, 10));
			valida.AdicionaDuplicata(new NotaFiscalDeSaidaBO.Duplicata { DataVencimento = new DateTime(2024, 4, 1), ValorPrincipal = 0 });
			// An installment of 0 is reported under its position as an indented error block.
			Assert.Equal("Parcela 1 inválida:" + Environment.NewLine + "Valor incorreto!", Assert.Throws<Exception>(() => valida.Valida()).Message.Trim());
			valida.Duplicatas[0].ValorPrincipal = 1000;
			valida.IdTipo = 2;
			valida.Valida();
			// With automatic numbering on the state registration, a note without a number still
			// passes.
			valida.InscricaoEstadual.IsNumeracaoAutomatica = true;
			valida.NumeroNotaFiscal = null;
			valida.Valida();
		}

		[Fact]
		public void C4_11_saidas_ao_custo_medio_ou_pelo_saldo_total()
		{
			var repo = Repo();
			var nota = Nota(repo);
			nota.AdicionaItens(new[] { Item(1, 5, 10), Item(2, 6, 2), Item(4, 5, 3), Item(1, 5, 99, null) });

			var movimentos = nota.GeraSaidasDeEstoque();

			// The fourth line has no location and yields no movement, so three movements remain
			// for quantities 10, 2 SC = 120 and 3.
			Assert.Equal(3, movimentos.Count);
			Assert.Equal(new[] { 10m, 120m, 3m }, movimentos.Select(m => m.Quantidade));
			// Item 1 uses the average cost: 10 × 12.345 = 123.45. Item 2's 120 kg take the whole
			// balance of 300, so its cost becomes 300 / 120 = 2.5, not the stored 2.4. Item 4 has
			// no balance and gets 0.
			Assert.Equal(new[] { 123.45m, 300m, 0m }, movimentos.Select(m => m.Valor));
			Assert.Equal(new[] { 12.345m, 2.5m, 0m }, movimentos.Select(m => m.CustoMedio));
			Assert.Equal(new[] { 1m, 60m, 1m }, movimentos.Select(m => m.Multiplo));
			var m0 = movimentos[0];
			Assert.Equal(new object[] { "NF 123/1 VENDA A ACME", "SAIDA", "NF 123", "Nota Fiscal de Saída", new DateTime(2024, 3, 10), 5, 50 },
				new object[] { m0.Historico, m0.Natureza, m0.NumeroDocumento, m0.Origem, m0.DataReferencia, m0.IdUsuario, m0.IdOrigem });
			// The movement is also attached to its line.
			Assert.Same(m0, nota.Itens[0].MovimentoDeEstoque);

			nota.Finalidade = 4;
			nota.Itens[0].ValorLiquido = 95;
			nota.Itens[0].ValorIcmsSt = 5;
			// With Finalidade 4, the first line is valued at ValorLiquido plus ICMS ST, 95 + 5 =
			// 100, giving 100 / 10 = 10 per kg.
			Assert.Equal(new[] { 100m, 10m }, new[] { nota.GeraSaidasDeEstoque()[0].Valor, nota.Itens[0].MovimentoDeEstoque.CustoMedio });
		}

		[Fact]
		public void C4_11_entradas_pelo_valor_da_nota_e_unidade_incompativel()
		{
			var repo = Repo();
			var nota = Nota(repo);
			nota.AdicionaItens(new[] { Item(2, 6, 3, 3, 1000), Item(1, 5, 0, 3, 50) });

			var entradas = nota.GeraEntradasEmEstoque();

			Assert.Equal(new[] { "ENTRADA", "ENTRADA" }, entradas.Select(m => m.Natureza));
			Assert.Equal("NF 123/1 VENDA DE ACME", entradas[0].Historico);
			// 3 SC become 180 KG valued at the line's 1000, so the cost is 1000 / 180 = 5.5555…,
			// rounded to 5.5556.
			Assert.Equal(new[] { 180m, 1000m, 5.5556m }, new[] { entradas[0].Quantidade, entradas[0].Valor, entradas[0].CustoMedio });
			// A quantity of 0 yields a cost of 0.
			Assert.Equal(0m, entradas[1].CustoMedio);

			var incompativel = Nota(repo);
			incompativel.AdicionaItem(Item(1, 7, 1));
			// Unit 7 (L) has no path to the item's unit KG, and both directions fail with the same
			// message.
			Assert.Equal("A unidade de medida L não é compatível com KG!", Assert.Throws<Exception>(() => incompativel.GeraSaidasDeEstoque()).Message);
			Assert.Equal("A unidade de medida L não é compatível com KG!", Assert.Throws<Exception>(() => incompativel.GeraEntradasEmEstoque()).Message);
		}

		[Fact]
		public void C4_12_contabiliza_saidas_cmv_contra_estoque()
		{
			var repo = Repo();
			var nota = Nota(repo);
			nota.AdicionaItens(new[] { Item(1, 5, 10), Item(2, 6, 2) });
			// The operation nature's rule for product 2 sends its debit to account 20 instead of
			// the CMV account 90.
			nota.NaturezaDeOperacao.AdicionaRegraDeContabilizacao(new NaturezaDeOperacaoBO.RegraDeContabilizacaoBO { IdProduto = 2, IdContaDebitoMovEstoque = 20 });
			nota.GeraSaidasDeEstoque();

			// The debits are 123.45 to CMV 90 and 300 to account 20, both on business unit 8, the
			// unit of location 3. The stock group account 91 is credited their total, 423.45.
			var lc = nota.ContabilizaSaidasDeEstoque();

			Assert.Equal(new object[] { "Baixa de Estoque NF Saída", "NF 123/1 VENDA A ACME", 423.45m, new DateTime(2024, 3, 10) }, new object[] { lc.Origem, lc.Historico, lc.Valor, lc.DataReferencia });
			Assert.Equal(new[] { 90, 20 }, lc.Debitos.Select(d => d.IdContaContabil));
			Assert.Equal(new decimal?[] { 123.45m, 300m }, lc.Debitos.Select(d => d.ValorDebito));
			Assert.All(lc.Debitos, d => Assert.Equal(8, d.IdUnidadeDeNegocios));
			var credito = lc.Creditos.Single();
			Assert.Equal(new object[] { 91, 423.45m }, new object[] { credito.IdContaContabil, credito.ValorCredito });
		}

		[Fact]
		public void C4_12_contabiliza_entradas_estoque_contra_cmv()
		{
			var repo = Repo();
			var nota = Nota(repo);
			var item = Item(1, 5, 10, 3, 200);
			item.CodificacaoDoDebito = new CodificacaoContabilBO { IdUnidadeDeNegocio = 8 };
			nota.AdicionaItens(new[] { item, Item(2, 5, 5, 3, 100) });
			nota.GeraEntradasEmEstoque();
			// The second line's coding is set only after the movements exist, and it still reaches
			// the entry.
			nota.Itens[1].CodificacaoDoDebito = new CodificacaoContabilBO { IdUnidadeDeNegocio = 8 };

			var lc = nota.ContabilizaEntradasEmEstoque();

			// Both lines debit account 91 and are merged: 200 + 100 = 300. The matching CMV credit
			// also becomes one partida on unit 8.
			Assert.Equal(new object[] { 91, 300m }, new object[] { lc.Debitos.Single().IdContaContabil, lc.Debitos.Single().ValorDebito });
			Assert.Equal(new object[] { 90, 300m, 8 }, new object[] { lc.Creditos.Single().IdContaContabil, lc.Creditos.Single().ValorCredito, lc.Creditos.Single().IdUnidadeDeNegocios });
			Assert.Equal("NF 123/1 VENDA DE ACME", lc.Historico);
		}

		[Fact]
		public void C4_13_contabiliza_nota_de_entrada_itens_contra_cliente_e_impostos()
		{
			var repo = Repo();
			// Tax accounting is switched on, and ICMS has debit account 20 and credit account 21.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsBool("CONTABILIZAR_IMPOSTOS_NF_SAIDA")).Returns(true);
			repo.Setup(r => r.Impostos.ListaImpostos(1)).Returns(new List<ImpostoBO> { new ImpostoBO { Nome = "ICMS", IdContaContabilDebito = 20, IdContaContabilCredito = 21 } });
			foreach (var id in new[] { 21, 1301 })
				repo.Setup(r => r.ContasContabeis.ConsultaConta(id)).Returns(Fakes.Conta(id));
			var nota = Nota(repo);
			nota.ValorLiquido = 92000;
			var a = Item(1, 5, 1, null, 90000);
			a.CodificacaoDoDebito = new CodificacaoContabilBO { IdContaContabil = 1301, IdUnidadeDeNegocio = 8 };
			a.ValorIcms = 10800;
			var b = Item(2, 5, 1, null, 2000);
			b.CodificacaoDoDebito = new CodificacaoContabilBO { IdContaContabil = 1301, IdUnidadeDeNegocio = 8 };
			nota.AdicionaItens(new[] { a, b });

			var lc = nota.ContabilizaEntradas();

			Assert.Equal(new object[] { "Nota Fiscal de Saída", 102800m }, new object[] { lc.Origem, lc.Valor });
			Assert.Equal(new[] { "1301:92000", "21:10800" }, lc.Debitos.Select(d => d.IdContaContabil + ":" + d.ValorDebito));
			Assert.Equal(new[] { "10:92000", "20:10800" }, lc.Creditos.Select(c => c.IdContaContabil + ":" + c.ValorCredito));
			Assert.Equal(7, lc.Creditos[0].IdClienteFornecedor);
			b.IdImovelRural = 5;
			// A rural property on line b splits the 1301 debit into 90000 without a property and
			// 2000 with property 5.
			Assert.Equal(new[] { "1301:90000:", "1301:2000:5", "21:10800:" }, nota.ContabilizaEntradas().Debitos.Select(d => $"{d.IdContaContabil}:{d.ValorDebito}:{d.IdImovelRural}"));

			a.CodificacaoDoDebito = null;
			// A line without a debit coding is reported by its Especificacoes text.
			Assert.Equal("Conta de débito não informada para o item Item 1!", Assert.Throws<Exception>(() => nota.ContabilizaEntradas()).Message);
		}
	}
}
