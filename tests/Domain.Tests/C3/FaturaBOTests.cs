/*
 * Tests FaturaBO with a mocked IRepositorio: Atualiza from grain-load or sales-note items, price
 * checks against the contract, splitting the order-to-notes difference across duplicates,
 * replacing duplicates with proposals, the accounting entry for sales notes, source-document
 * lookups and duplicate validation. Repo supplies the crop year, parent business unit 40 and the
 * loads; Nota builds a 1000 sales note with two items credited to accounts 300 and 301;
 * FaturaDeNotas builds an invoice directly from one such note.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.Graos;
using Domain.Servicos;
using Domain.interfaces;
using Domain.Vendas;
using Moq;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class FaturaBOTests
	{
		/// <summary>
		/// Without explicit items the DTO gets two items of the given origin (ids 20 and 21), one
		/// discount, and duplicates of 600 and 400, the first due with a 05:00 time part.
		/// </summary>
		static FaturaDTO Dto(string tipoDeOrigem, params FaturaDTO.Item[] itens) => new FaturaDTO
		{
			Id = 3, IdAnoAgricola = 2, IdCliente = 9, IdUnidadeDeNegocio = 4, TipoDeFatura = "Vendas", Observacoes = "SOJA", DataDeEmissao = D(2024, 5, 1),
			Itens = new BindingList<FaturaDTO.Item>(itens.Length > 0 ? itens.ToList() : new List<FaturaDTO.Item> { new FaturaDTO.Item { Id = 1, TipoDeOrigem = tipoDeOrigem, IdOrigem = 20 }, new FaturaDTO.Item { Id = 2, TipoDeOrigem = tipoDeOrigem, IdOrigem = 21 } }),
			Descontos = new BindingList<FaturaDTO.Desconto> { new FaturaDTO.Desconto { Id = 1, IdContaContabil = 500, Valor = 10m } },
			Duplicatas = new BindingList<FaturaDTO.Duplicata> { new FaturaDTO.Duplicata { Valor = 600m, DataVencimento = D(2024, 6, 1).AddHours(5) }, new FaturaDTO.Duplicata { Valor = 400m } },
		};

		static Mock<IRepositorio> Repo()
		{
			var repo = new Mock<IRepositorio>();
			repo.Com(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(2)).Returns(new AnoAgricolaBO { Id = 2 });
			repo.Com(r => r.UnidadesDeNegocio).Setup(u => u.ConsultaUnidade(4)).Returns(new UnidadeDeNegocioBO { IdUnidadeMae = 40 });
			// Both loads share destination note 55 and have source notes 101 and 102, which feed
			// the duplicates' NFEntrada and document number.
			repo.Com(r => r.Romaneios).Setup(r => r.Lista(It.IsAny<IEnumerable<int>>())).Returns(new List<RomaneioBO>
			{
				new RomaneioBO { NumeroNotaFiscalOrigem = "101", NumeroNotaFiscalDestino = "55" },
				new RomaneioBO { NumeroNotaFiscalOrigem = "102", NumeroNotaFiscalDestino = "55" },
			});
			// An empty fake is attached, so any permission lookup without a setup returns null.
			repo.Com(r => r.PermissoesPorFuncionalidade);
			return repo;
		}

		static NotaFiscalDeSaidaBO Nota(int id, int tipo = 1)
		{
			var nota = new NotaFiscalDeSaidaBO { Id = id, NumeroNotaFiscal = "900", TipoDeNotaFiscal = tipo, ValorLiquido = 1000m };
			nota.Itens.Add(new NotaFiscalDeSaidaBO.Item { ValorLiquido = 600m, CodificacaoDoCredito = new CodificacaoContabilBO { IdContaContabil = 300, IdUnidadeDeNegocio = 4 } });
			nota.Itens.Add(new NotaFiscalDeSaidaBO.Item { ValorLiquido = 400m, CodificacaoDoCredito = new CodificacaoContabilBO { IdContaContabil = 301, IdUnidadeDeNegocio = 4 } });
			return nota;
		}

		[Fact]
		public void C3_04_atualiza_fatura_de_romaneios_e_vincula_duplicatas()
		{
			var repo = Repo();
			var fatura = new FaturaBO { Repositorio = repo.Object };
			fatura.Atualiza(Dto("CARGA DE GRÃOS"), new UsuarioDTO());

			Assert.Equal(2, fatura.IdAnoAgricola);
			Assert.Equal(new List<int> { 20, 21 }, fatura.IdsRomaneios);
			Assert.Equal(500, Assert.Single(fatura.Descontos).IdContaContabil);
			var d = fatura.Duplicatas[0];
			// The time part of the due date is dropped.
			Assert.Equal(D(2024, 6, 1), d.DataVencimento);
			// Before the invoice has an Id, the document number lists the loads' source notes;
			// once Id is 8 it reads "Fatura 8".
			Assert.Equal("NF 101,102", d.NumeroDocumento);
			Assert.Equal("55", d.NFEntrada);
			Assert.Equal(40, d.IdUnidadeDeNegocio);
			Assert.Equal("SOJA", d.Observacoes);
			fatura.Id = 8;
			Assert.Equal(8, fatura.Itens[1].IdFatura);
			Assert.Equal("Fatura 8", d.NumeroDocumento);

			// Repeating Atualiza leaves exactly the two duplicates, not four.
			fatura.Atualiza(Dto("CARGA DE GRÃOS"), new UsuarioDTO());
			Assert.Equal(new[] { 600m, 400m }, fatura.Duplicatas.Select(x => x.ValorPrincipal));
		}

		[Fact]
		public void C3_04_cria_o_ano_agricola_que_falta()
		{
			var repo = Repo();
			var anos = repo.Com(r => r.AnosAgricolas);
			anos.Setup(a => a.ConsultaOuCriaAno(D(2024, 5, 1))).Returns(new AnoAgricolaBO());
			var dto = Dto("CARGA DE GRÃOS");
			// With no crop year in the DTO, one is looked up or created from the issue date, then
			// saved and committed.
			dto.IdAnoAgricola = null;

			new FaturaBO { Repositorio = repo.Object }.Atualiza(dto, new UsuarioDTO());

			anos.Verify(a => a.SalvaAno(It.IsAny<AnoAgricolaBO>()));
			repo.Verify(r => r.SubmitChanges());
		}

		[Theory]
		[InlineData(126, false, true)]
		[InlineData(126, true, false)]
		[InlineData(120, false, false)]
		public void C3_04_preco_diferente_do_contrato_exige_permissao_879(int precoDoContrato, bool permitido, bool recusa)
		{
			var repo = Repo();
			repo.Com(r => r.UnidadesDeMedida).Setup(u => u.ConsultaUnidade("SC")).Returns(new UnidadeDeMedidaBO { FatorDeConversaoParaKg = 60m });
			repo.Com(r => r.ContratosDeVendaDeGraos).Setup(c => c.Consulta(7)).Returns(new ContratoDeVendaDeGraosBO { Tipo = Constants.Constants.TipoDeContratoDeVendaDeGraos.PrecoFixo, PrecoDeVenda = precoDoContrato });
			repo.Com(r => r.PermissoesPorFuncionalidade).Setup(p => p.ConsultaPermissao(6, 879)).Returns(permitido ? new Domain.Administracao.PermissaoPorFuncionalidadeBO() : null);
			// The item price 120 in unit SC is checked against the fixed-price contract: a
			// contract price of 120 passes, while 126 is refused unless profile 6 has permission
			// 879.
			var dto = Dto(null, new FaturaDTO.Item { TipoDeOrigem = "CARGA DE GRÃOS", IdOrigem = 20, IdContrato = 7, UnidadeDeMedida = "SC", PrecoUnitario = 120m });

			var erro = Record.Exception(() => new FaturaBO { Repositorio = repo.Object }.Atualiza(dto, new UsuarioDTO { IdPerfil = 6 }));

			Assert.Equal(recusa ? "O preço unitário informado difere do preço que consta no contrato!" : null, erro?.Message);
		}

		[Theory]
		[InlineData(1100, 10, 63, 27, 0, 0)]
		[InlineData(950, 0, 0, 0, 35, 15)]
		public void C3_04_reparte_diferenca_entre_pedido_e_notas_nas_duplicatas(int totalDoPedido, int acrescimoRecebido, int acrescimo1, int acrescimo2, int desconto1, int desconto2)
		{
			var repo = Repo();
			var nota = Nota(10);
			nota.Repositorio = repo.Object;
			nota.IdPedido = 50;
			var pedido = new PedidoDeVendaBO();
			pedido.AdicionaItem(new PedidoDeVendaBO.Item { Valor = totalDoPedido });
			repo.Com(r => r.PedidosDeVenda).Setup(p => p.ConsultaPedido(50)).Returns(pedido);
			repo.Com(r => r.NotasFiscaisDeSaida).Setup(n => n.Lista(It.IsAny<IEnumerable<int>>())).Returns(new List<NotaFiscalDeSaidaBO> { nota });
			repo.Com(r => r.ConfirmacoesDeEntrega);
			// Duplicate 0 is linked to receivable 31, whose receipts already include an extra
			// charge of the given amount.
			repo.Com(r => r.RecebimentosDeTitulos).Setup(r => r.ListaRecebimentosDosTitulos(new List<int> { 31 })).Returns(new List<RecebimentoDeTituloBO> { new RecebimentoDeTituloBO { ValorDeOutrosAcrescimos = acrescimoRecebido } });
			var dto = Dto(null, new FaturaDTO.Item { TipoDeOrigem = "NF DE SAÍDA", IdOrigem = 10 });
			dto.Duplicatas[0].IdContaAReceber = 31;
			dto.Duplicatas[0].Valor = 700m;
			dto.Duplicatas[1].Valor = 300m;

			var fatura = new FaturaBO { Repositorio = repo.Object };
			fatura.Atualiza(dto, new UsuarioDTO());

			// Worked rows: order 1100 against notes of 1000 leaves 100, minus 10 already received
			// gives 90, split 70/30 like the duplicates (700/300) into 63 and 27; order 950 leaves
			// a 50 shortfall, split into discounts of 35 and 15.
			Assert.Equal(new decimal[] { acrescimo1, acrescimo2 }, fatura.Duplicatas.Select(d => d.ValorDosAcrescimosAReceber));
			Assert.Equal(new decimal[] { desconto1, desconto2 }, fatura.Duplicatas.Select(d => d.ValorDosDescontosAAplicar));
			Assert.Equal("NF 900", fatura.Duplicatas[1].NumeroDocumento);
		}

		/// <summary>
		/// Builds an invoice with one sales-note item of 1000 whose delivery confirmation gives
		/// entry note 77.
		/// </summary>
		static FaturaBO FaturaDeNotas(Mock<IRepositorio> repo, NotaFiscalDeSaidaBO nota)
		{
			repo.Com(r => r.NotasFiscaisDeSaida).Setup(n => n.Lista(It.IsAny<IEnumerable<int>>())).Returns(new List<NotaFiscalDeSaidaBO> { nota });
			repo.Com(r => r.ConfirmacoesDeEntrega).Setup(c => c.ListaConfirmacoesDasNotas(It.IsAny<IEnumerable<int>>())).Returns(new List<ConfirmacaoDeEntregaBO> { new ConfirmacaoDeEntregaBO { NumeroNFEntrada = "77" } });
			var fatura = new FaturaBO { Repositorio = repo.Object, Id = 3, Observacoes = "SOJA", IdCliente = 9, IdAnoAgricola = 2, DataDeEmissao = D(2024, 5, 1) };
			fatura.AdicionaItem(new FaturaBO.Item { TipoDeOrigem = "NF DE SAÍDA", IdOrigem = nota.Id, ValorLiquido = 1000m });
			return fatura;
		}

		[Fact]
		public void C3_05_substitui_duplicatas_pelas_propostas()
		{
			var fatura = FaturaDeNotas(Repo(), Nota(10));
			fatura.AtualizaDuplicatas(new AlteracaoDeDuplicatasDTO { DuplicatasPropostas = new List<AlteracaoDeDuplicatasDTO.DuplicataDTO>
			{
				new AlteracaoDeDuplicatasDTO.DuplicataDTO { Id = 31, NumeroParcela = "1/2", Valor = 500m, DataVencimento = D(2024, 6, 1) },
				new AlteracaoDeDuplicatasDTO.DuplicataDTO { NumeroParcela = "2/2", Valor = 500m, DataVencimento = D(2024, 7, 1) },
			} });

			// Only the proposal with an Id (31) is listed as an existing receivable; the new one
			// takes invoice Id 3, the note number, entry note 77 and unit 40.
			Assert.Equal(1000m, fatura.ValorTotalDasDuplicatas);
			Assert.Equal(new List<int> { 31 }, fatura.IdsContasAReceber);
			var d = fatura.Duplicatas[1];
			Assert.Equal(3, d.IdFatura);
			Assert.Equal("NF 900", d.NumeroDocumento);
			Assert.Equal("77", d.NFEntrada);
			Assert.Equal(40, d.IdUnidadeDeNegocio);

			fatura.AtualizaDuplicatas(new AlteracaoDeDuplicatasDTO { DuplicatasPropostas = new List<AlteracaoDeDuplicatasDTO.DuplicataDTO>
				{ new AlteracaoDeDuplicatasDTO.DuplicataDTO { Valor = 600m, DataVencimento = D(2024, 6, 1) }, new AlteracaoDeDuplicatasDTO.DuplicataDTO { Valor = 400m, DataVencimento = D(2024, 7, 1) } } });
			// A second set of proposals replaces the duplicates outright.
			Assert.Equal(new[] { 600m, 400m }, fatura.Duplicatas.Select(x => x.ValorPrincipal));
		}

		[Fact]
		public void C3_05_recusa_notas_de_entrada()
		{
			// A note with TipoDeNotaFiscal 0 makes AtualizaDuplicatas throw, even with no
			// proposals.
			var fatura = FaturaDeNotas(Repo(), Nota(10, tipo: 0));
			var erro = Assert.Throws<Exception>(() => fatura.AtualizaDuplicatas(new AlteracaoDeDuplicatasDTO { DuplicatasPropostas = new List<AlteracaoDeDuplicatasDTO.DuplicataDTO>() }));
			Assert.Equal("Operação não permitida para notas fiscais de entrada!", erro.Message);
		}

		static Mock<IRepositorio> RepoContabil()
		{
			var repo = Repo().Contabil();
			// Client 9 gives receivables account 200 and standard invoice 1 gives discount account
			// 500, the two debit accounts expected.
			repo.Com(r => r.ClientesFornecedores).Setup(c => c.Consulta(9)).Returns(new ClienteFornecedorBO { Nome = "ACME", IdContaCliente = 200 });
			repo.Com(r => r.FaturasPadrao).Setup(f => f.Consulta(1)).Returns(new FaturaPadraoBO { IdContaDescontoComercial = 500 });
			return repo;
		}

		[Fact]
		public void C3_06_contabiliza_receitas_cliente_e_desconto_comercial()
		{
			var fatura = FaturaDeNotas(RepoContabil(), Nota(10));
			fatura.IdFaturaPadrao = 1;
			fatura.ValorTotalBruto = 1000m;
			fatura.ValorTotalLiquido = 900m;
			fatura.ValorDescontoComercial = 100m;

			var lancamento = fatura.ContabilizaFaturaDeNotasFiscaisDeSaida();

			// The history joins a fixed prefix, the client name and the observations.
			Assert.Equal("VENDAS A ACME SOJA", lancamento.Historico);
			Assert.Equal("Fatura", lancamento.Origem);
			Assert.Equal(1000m, lancamento.Valor);
			// Credits follow the note items (300: 600, 301: 400) and sum to the gross 1000; debits
			// split it into net 900 to the client and 100 of commercial discount.
			Assert.Equal(new[] { (300, 600m), (301, 400m) }, lancamento.Creditos.Select(c => (c.IdContaContabil, c.ValorCredito.Value)));
			Assert.Equal(new[] { (200, 900m), (500, 100m) }, lancamento.Debitos.Select(c => (c.IdContaContabil, c.ValorDebito.Value)));
		}

		[Fact]
		public void C3_06_recusa_item_de_nota_sem_conta_de_receita()
		{
			var nota = Nota(10);
			nota.Itens[1].CodificacaoDoCredito = null;
			// A note item without credit coding makes the posting fail with a message naming the
			// note number.
			var erro = Assert.Throws<Exception>(() => FaturaDeNotas(RepoContabil(), nota).ContabilizaFaturaDeNotasFiscaisDeSaida());
			Assert.StartsWith("Conta de receita não informada para a nota 900.", erro.Message);
		}

		[Fact]
		public void C3_07_consulta_documentos_de_origem()
		{
			using (new PtBr())
			{
				var repo = Repo();
				repo.Com(r => r.NotasDeDebito).Setup(n => n.ListaNotas(new List<int> { 30 })).Returns(new List<NotaDeDebitoBO> { new NotaDeDebitoBO() });
				repo.Com(r => r.LancamentosContabeis).Setup(l => l.Consulta("Fatura", 3)).Returns(new LancamentoContabilBO());
				repo.Com(r => r.UnidadesDeMedida).Setup(u => u.ConsultaUnidade(6)).Returns(new UnidadeDeMedidaBO { Abreviatura = "kg" });
				var nota = Nota(10);
				// Each item has specification " soja " and 750.25 units of a kg measure, so the
				// description reads 1.500,5 KG DE SOJA: quantities summed, text trimmed and
				// upper-cased.
				foreach (var item in nota.Itens) { item.Especificacoes = " soja "; item.Quantidade = 750.25m; item.IdUnidadeDeMedida = 6; item.Repositorio = repo.Object; }
				var fatura = FaturaDeNotas(repo, nota);
				fatura.Observacoes = null;
				fatura.AdicionaItem(new FaturaBO.Item { TipoDeOrigem = "NOTA DE DÉBITO", IdOrigem = 30 });

				// Items are split by origin type: sales notes give IdsNotasFiscais and debit notes
				// give IdsNotasDeDebito.
				Assert.Equal(new List<int> { 10 }, fatura.IdsNotasFiscais);
				Assert.Equal(new List<int> { 30 }, fatura.IdsNotasDeDebito());
				Assert.True(fatura.ContemNotasDeDebito());
				Assert.False(fatura.ContemRecibosDeServicos());
				Assert.Single(fatura.NotasDeDebito);
				Assert.Equal("77", Assert.Single(fatura.ConfirmacoesDeEntrega).NumeroNFEntrada);
				Assert.Equal("1.500,5 KG DE SOJA", fatura.DescricaoDosProdutos);
				// The accounting entry is looked up by origin "Fatura" and invoice Id 3.
				Assert.NotNull(fatura.LancamentoContabil);
			}
		}

		[Fact]
		public void C3_07_nota_fiscal_nao_encontrada()
		{
			var repo = Repo();
			var fatura = FaturaDeNotas(repo, Nota(10));
			// The item for note 11 has no match in the list the repository returns, so reading
			// NotasFiscaisDeSaida throws.
			fatura.AdicionaItem(new FaturaBO.Item { TipoDeOrigem = "NF DE SAÍDA", IdOrigem = 11 });
			Assert.Equal("Uma ou mais notas fiscais de saída não foram encontradas!", Assert.Throws<Exception>(() => fatura.NotasFiscaisDeSaida).Message);
		}

		[Theory]
		[InlineData(2024, 0, "Valor incorreto!")]
		[InlineData(1, 10, "Vencimento incorreto!")]
		[InlineData(2024, 10, null)]
		public void C3_08_valida_duplicata(int ano, int valor, string erro)
		{
			var duplicata = new FaturaBO.Duplicata { DataVencimento = new DateTime(ano, 1, 1), ValorPrincipal = valor };
			// A zero value gives "Valor incorreto!" and a due date in year 1 gives "Vencimento
			// incorreto!"; Trim removes surrounding whitespace before the comparison.
			Assert.Equal(erro, Record.Exception(() => duplicata.Valida())?.Message.Trim());
		}
	}
}
