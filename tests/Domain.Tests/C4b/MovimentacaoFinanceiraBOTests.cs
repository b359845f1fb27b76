/*
 * Checks the financial movement object against a mocked repository. The tests cover updating and
 * saving it, redoing the opening-balance entry, moving it to another current account, linking a
 * client or supplier and a reconciliation, posting its accounting entry, and building the IRPF
 * entry. ComConta registers a current account together with its ledger account, and several tests
 * look for that ledger id in the postings that come out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C4b
{
	public class MovimentacaoFinanceiraBOTests
	{
		/// <summary>
		/// Only the given current account id is set up. Looking up any other id returns whatever
		/// the mock's default is.
		/// </summary>
		static Mock<IRepositorio> ComConta(int idConta, int idContaContabil)
		{
			var repo = new Mock<IRepositorio>();
			repo.Em(r => r.ContasCorrentes).Setup(c => c.ConsultaConta(idConta)).Returns(new ContaCorrenteBO { Id = idConta, IdContaContabil = idContaContabil });
			return repo;
		}

		[Fact]
		public void C4_54_atualiza_e_salva_movimentacao()
		{
			var repo = new Mock<IRepositorio>();
			var movimentacoes = repo.Em(r => r.MovimentacoesFinanceiras);
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object);

			movimentacao.Atualiza(new MovimentacaoFinanceiraDTO { Data = new DateTime(2024, 1, 5), Descricao = "Tarifa", IdContaCorrente = 3, Natureza = "SAIDA", Valor = 12.5m, IdClienteFornecedor = 4, Situacao = "P" });
			// Both calls save the movement, but only one of them commits. The test checks two
			// saves and a single SubmitChanges.
			movimentacao.Salva(true);
			movimentacao.Salva(false);

			Assert.Equal(("Tarifa", 3, "SAIDA", 12.5m, 4, "P"), (movimentacao.Descricao, movimentacao.IdContaCorrente, movimentacao.Natureza, movimentacao.Valor, movimentacao.IdClienteFornecedor, movimentacao.Situacao));
			movimentacoes.Verify(m => m.SalvaMovimentacao(movimentacao), Times.Exactly(2));
			repo.Verify(r => r.SubmitChanges(), Times.Once);
		}

		/// <summary>
		/// ENTRADA puts the 500 on the debit side of the current account's ledger account 77, and
		/// SAIDA puts it on the credit side.
		/// </summary>
		[Theory]
		[InlineData("ENTRADA", 500, null)]
		[InlineData("SAIDA", null, 500)]
		public void C4_55_atualiza_implantacao_de_saldo_e_seu_lancamento(string natureza, int? debito, int? credito)
		{
			var repo = ComConta(3, 77);
			var lancamento = new LancamentoContabilBO();
			// This leftover credit of 10 on account 1 has to disappear: the updated entry ends up
			// with a single posting on account 77.
			lancamento.Credite(1, 10m);
			// The entry is found by its origin text together with the movement id 8, and the same
			// instance is expected back with new values.
			repo.Em(r => r.LancamentosContabeis).Setup(l => l.Consulta("Implantação de saldo em c/c", 8)).Returns(lancamento);
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object) { Id = 8, IdContaCorrente = 3 };

			var resultado = movimentacao.AtualizaImplantacaoDeSaldo(new ImplantacaoDeSaldoEmContaCorrenteDTO { Data = new DateTime(2024, 2, 1), Natureza = natureza, Valor = 500m });

			Assert.Same(lancamento, resultado);
			Assert.Equal((500m, new DateTime(2024, 2, 1)), (resultado.Valor.Value, resultado.DataReferencia.Value));
			var partida = Assert.Single(resultado.Partidas);
			Assert.Equal((77, (decimal?)debito, (decimal?)credito), (partida.IdContaContabil, partida.ValorDebito, partida.ValorCredito));
		}

		[Fact]
		public void C4_55_implantacao_sem_lancamento_lanca()
		{
			var repo = ComConta(3, 77);
			repo.Em(r => r.LancamentosContabeis);
			// No lookup is set up for the entry, so none is found and the exception message is
			// checked.
			var erro = Assert.Throws<Exception>(() => new MovimentacaoFinanceiraBO(repo.Object).AtualizaImplantacaoDeSaldo(new ImplantacaoDeSaldoEmContaCorrenteDTO { Natureza = "ENTRADA" }));
			Assert.Equal("O lançamento contábil correspondente não foi encontrado!", erro.Message);
		}

		[Theory]
		[InlineData("ENTRADA", "Contas a receber")]
		[InlineData("SAIDA", "Contas a pagar")]
		public void C4_56_move_para_outra_conta_corrente(string natureza, string origem)
		{
			// The entry starts with a debit on account 1 and a credit on account 2, and the move
			// targets current account 5, whose ledger account is 55. For ENTRADA the debit becomes
			// 55, giving [55, 2]. For SAIDA the credit becomes 55, giving [1, 55].
			var repo = ComConta(5, 55);
			var lancamento = new LancamentoContabilBO();
			lancamento.Debite(1, 10m);
			lancamento.Credite(2, 10m);
			repo.Em(r => r.LancamentosContabeis).Setup(l => l.Consulta("MovimentacaoFinanceira", 8)).Returns(lancamento);
			var pagamento = new PagamentoDeTituloBO { IdContaCorrente = 3 };
			var recebimento = new RecebimentoDeTituloBO { IdContaCorrente = 3 };
			repo.Em(r => r.PagamentosDeTitulos).Setup(p => p.ListaPagamentosDaMovimentacao(8)).Returns(new List<PagamentoDeTituloBO> { pagamento });
			repo.Em(r => r.RecebimentosDeTitulos).Setup(p => p.ListaRecebimentosDaMovimentacao(8)).Returns(new List<RecebimentoDeTituloBO> { recebimento });
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object) { Id = 8, IdContaCorrente = 3, Natureza = natureza, Origem = origem };
			Mock.Get(repo.Object.ContasCorrentes).Setup(c => c.ConsultaConta(3)).Returns(new ContaCorrenteBO { Id = 3, IdContaContabil = 33 });
			Assert.Equal(33, movimentacao.ContaCorrente.IdContaContabil); // conta de origem já carregada

			var resultado = movimentacao.MoveParaOutraContaCorrente(5);

			Assert.Equal(5, movimentacao.IdContaCorrente);
			var entrada = natureza == "ENTRADA";
			Assert.Equal(entrada ? new[] { 55, 2 } : new[] { 1, 55 }, resultado.Lancamento.Partidas.Select(p => p.IdContaContabil));
			// Title payments move to the new account only for SAIDA, and title receipts only for
			// ENTRADA. The other list keeps account 3.
			Assert.Equal(entrada ? 3 : 5, pagamento.IdContaCorrente);
			Assert.Equal(entrada ? 5 : 3, recebimento.IdContaCorrente);
		}

		/// <summary>
		/// Moving to the account the movement already uses is refused. So is any movement with a
		/// transfer id. If neither applies and no entry exists, the third message is raised.
		/// </summary>
		[Theory]
		[InlineData(5, null, "A movimentação já pertence à conta informada!")]
		[InlineData(6, 1, "Operação não permitida para transferências!")]
		[InlineData(6, null, "Lançamento contábil não encontrado!")]
		public void C4_56_move_para_outra_conta_corrente_recusa(int destino, int? idTransferencia, string mensagem)
		{
			var repo = ComConta(6, 66);
			repo.Em(r => r.LancamentosContabeis);
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object) { IdContaCorrente = 5, IdTransferencia = idTransferencia };

			Assert.Equal(mensagem, Assert.Throws<Exception>(() => movimentacao.MoveParaOutraContaCorrente(destino)).Message);
		}

		[Fact]
		public void C4_57_vincula_cliente_fornecedor_troca_nome_na_descricao()
		{
			var repo = new Mock<IRepositorio>();
			repo.Em(r => r.ClientesFornecedores).Setup(c => c.Consulta(4)).Returns(new ClienteFornecedorBO { Id = 4, Nome = "Velho" });
			// The old name comes from looking up client 4. The new name replaces it inside the
			// description, so the rest of the text stays.
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object) { IdClienteFornecedor = 4, Descricao = "Pgto Velho ref. 1" };

			movimentacao.VinculaClienteFornecedor(new ClienteFornecedorBO { Id = 9, Nome = "Novo" });

			Assert.Equal((9, "Novo", "Pgto Novo ref. 1"), (movimentacao.IdClienteFornecedor, movimentacao.NomeFavorecido, movimentacao.Descricao));
		}

		[Theory]
		[InlineData("Adiantamento", "Operação não permitida para adiantamentos!")]
		[InlineData("Contas a pagar", "Operação não permitida para pagamentos de títulos!")]
		[InlineData("Contas a receber", "Operação não permitida para recebimentos de títulos!")]
		public void C4_57_vincula_cliente_fornecedor_recusa_origens(string origem, string mensagem)
		{
			// Built without a repository, so these refusals based on origin must happen before any
			// repository access.
			var movimentacao = new MovimentacaoFinanceiraBO { Origem = origem };
			Assert.Equal(mensagem, Assert.Throws<Exception>(() => movimentacao.VinculaClienteFornecedor(new ClienteFornecedorBO { Id = 1 })).Message);
		}

		[Fact]
		public void C4_58_altera_situacao_e_vincula_conciliacao()
		{
			var repo = new Mock<IRepositorio>();
			var conciliacoes = repo.Em(r => r.ConciliacoesDeSaldos);
			conciliacoes.Setup(c => c.ConsultaConciliacao(2)).Returns(new ConciliacaoDeSaldoBO { Id = 2, IdContaCorrente = 3 });
			conciliacoes.Setup(c => c.ConsultaConciliacao(4)).Returns(new ConciliacaoDeSaldoBO { Id = 4, IdContaCorrente = 9 });
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object) { IdContaCorrente = 3 };

			// Reconciliation 2 belongs to the movement's own account 3. Linking it sets status R
			// and stores the id.
			movimentacao.VinculaConciliacao(2);
			Assert.Equal(("R", (int?)2), (movimentacao.Situacao, movimentacao.IdConciliacaoDeSaldo));

			// Keeping status R keeps the link and only records the document number. Changing the
			// status to P clears the link.
			movimentacao.AlteraSituacao("R", "D1");
			Assert.Equal(((int?)2, "D1"), (movimentacao.IdConciliacaoDeSaldo, movimentacao.NumeroDoDocumentoBancario));
			movimentacao.AlteraSituacao("P", "D2");
			Assert.Equal(("P", (int?)null), (movimentacao.Situacao, movimentacao.IdConciliacaoDeSaldo));

			// Reconciliation 4 belongs to account 9, and id 5 is not set up at all.
			Assert.Equal("A conciliação informada pertence a outra conta corrente!", Assert.Throws<Exception>(() => movimentacao.VinculaConciliacao(4)).Message);
			Assert.Equal("Conciliação não encontrada!", Assert.Throws<Exception>(() => movimentacao.VinculaConciliacao(5)).Message);
		}

		[Fact]
		public void C4_59_contabiliza_movimentacao_rateando_pelo_valor()
		{
			var repo = new Mock<IRepositorio>().Contabil();
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object) { Id = 8, Valor = 100m };
			var dto = new LancamentoContabilDTO { DataReferencia = new DateTime(2024, 3, 1), Historico = "Tarifas", Origem = "MovimentacaoFinanceira", Valor = 50m };
			dto.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 1, ValorDebito = 10m });
			dto.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 2, ValorDebito = 20m });
			dto.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 3, ValorCredito = 30m });

			// The DTO's Valor of 50 is replaced by the movement's 100, and the postings are scaled
			// to it. The debits of 10 and 20 (total 30) become 10/30×100=33.33 and 66.67, which
			// add up to exactly 100. The credit of 30 becomes 100.
			var lancamento = movimentacao.Contabiliza(dto);

			Assert.Equal((100m, 8), (lancamento.Valor.Value, lancamento.IdOrigem));
			Assert.Equal(new[] { 33.33m, 66.67m }, lancamento.Debitos.Select(d => d.ValorDebito.Value));
			Assert.Equal(100m, Assert.Single(lancamento.Creditos).ValorCredito);
		}

		[Fact]
		public void C4_59_contabiliza_adiantamento_de_cliente()
		{
			var repo = ComConta(3, 33);
			var lancamentos = repo.Em(r => r.LancamentosContabeis);
			repo.Em(r => r.ContasContabeis).Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES")).Returns(new ContaContabilBO { Id = 44 });
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object) { Id = 8, IdOperacao = 3, IdContaCorrente = 3, IdClienteFornecedor = 6, IdContratoDeVendaDeGraos = 2, Valor = 70m, Descricao = "Adiant." };

			var lancamento = movimentacao.Contabiliza(new LancamentoContabilDTO());

			lancamentos.Verify(l => l.Exclui("MovimentacaoFinanceira", 8));
			Assert.Equal(("MovimentacaoFinanceira", 8, "Adiant."), (lancamento.Origem, lancamento.IdOrigem, lancamento.Historico));
			Assert.Equal((33, 70m), (lancamento.Debitos[0].IdContaContabil, lancamento.Debitos[0].ValorDebito.Value));
			var credito = Assert.Single(lancamento.Creditos);
			// The credit goes to the advance account 44 and carries client 6 and a link to grain
			// sales contract 2. The debit of 70 goes to ledger 33 of current account 3.
			Assert.Equal((44, 70m, (int?)6, (int?)2, "Contrato de venda de grãos"), (credito.IdContaContabil, credito.ValorCredito.Value, credito.IdClienteFornecedor, credito.IdVinculo, credito.TipoDeVinculo));

			// A client id of 0 counts as missing for this kind of entry.
			movimentacao.IdClienteFornecedor = 0;
			Assert.Equal("Cliente não informado!", Assert.Throws<Exception>(() => movimentacao.Contabiliza(new LancamentoContabilDTO())).Message);
		}

		[Fact]
		public void C4_60_contabiliza_irpf_de_movimentacao_simples()
		{
			// Accounts 1 and 2 map to IRPF accounts 10 and 20. The two credits on account 2
			// (50+40) should merge into one IRPF credit of 90.
			var repo = new Mock<IRepositorio>();
			var contas = repo.Em(r => r.ContasContabeis);
			contas.Setup(c => c.ConsultaConta(1)).Returns(new ContaContabilBO { IdContaIRPF = 10 });
			contas.Setup(c => c.ConsultaConta(2)).Returns(new ContaContabilBO { IdContaIRPF = 20 });
			var lancamento = new LancamentoContabilBO { Id = 4, DataReferencia = new DateTime(2024, 3, 1), Valor = 90m, Historico = "Venda" };
			lancamento.Debite(1, 90m);
			lancamento.Credite(2, 50m);
			lancamento.Credite(2, 40m);
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object) { Natureza = "ENTRADA", IdClienteFornecedor = 6 };

			// For ENTRADA, client 6 goes on the credit side only, so the debit's client stays
			// null.
			var irpf = movimentacao.ContabilizaIRPF(lancamento);

			Assert.Equal((90m, 4, "Venda"), (irpf.Valor, irpf.IdOrigem, irpf.Historico));
			var debito = Assert.Single(irpf.Debitos);
			Assert.Equal((10, 90m, (int?)null), (debito.IdContaIRPF, debito.ValorDebito.Value, debito.IdClienteFornecedor));
			var credito = Assert.Single(irpf.Creditos);
			Assert.Equal((20, 90m, (int?)6), (credito.IdContaIRPF, credito.ValorCredito.Value, credito.IdClienteFornecedor));

			// Another origin gives null, and so does Adiantamento once account 2 has no IRPF
			// counterpart.
			movimentacao.Origem = "Outra";
			Assert.Null(movimentacao.ContabilizaIRPF(lancamento));
			movimentacao.Origem = "Adiantamento";
			contas.Setup(c => c.ConsultaConta(2)).Returns(new ContaContabilBO());
			Assert.Null(movimentacao.ContabilizaIRPF(lancamento));
		}
			[Fact]
		public void C4_60_contabiliza_irpf_de_pagamento_de_titulos_pelos_debitos_da_provisao()
		{
			var repo = ComConta(3, 10);
			// Every ledger id maps to an IRPF account ten times its value, so 60 becomes 600, 70
			// becomes 700 and so on.
			repo.Em(r => r.ContasContabeis).Setup(c => c.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaContabilBO { Id = id, IdContaIRPF = id * 10 });
			repo.Em(r => r.PagamentosDeTitulos).Setup(p => p.ListaPagamentosDaMovimentacao(8)).Returns(new List<PagamentoDeTituloBO> { new PagamentoDeTituloBO { IdContaAPagar = 1, IdFornecedor = 6, ValorPrincipal = 100m } });
			repo.Em(r => r.DebitosDeContasAPagar).Setup(d => d.ListaDebitosDeContasAPagar(It.IsAny<IEnumerable<int>>())).Returns(new List<DebitoDeContaAPagarDTO>
			{
				new DebitoDeContaAPagarDTO { IdContaAPagar = 1, IdContaContabil = 70, Valor = 120m, IdImovelRural = 3, NumeroDocumento = "NF1" },
				new DebitoDeContaAPagarDTO { IdContaAPagar = 1, IdContaContabil = 71, Valor = 80m, NumeroDocumento = "NF1" },
			});
			var lancamento = new LancamentoContabilBO { Id = 4, DataReferencia = new DateTime(2024, 3, 1), Valor = 105m, Repositorio = repo.Object };
			lancamento.Debite(60, 100m).IdClienteFornecedor = 6;
			lancamento.Debite(61, 5m);
			lancamento.Credite(10, 105m);
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object) { Id = 8, Natureza = "SAIDA", Origem = "Contas a pagar", IdContaCorrente = 3, IdClienteFornecedor = 6, Valor = 105m };

			var irpf = movimentacao.ContabilizaIRPF(lancamento);

			Assert.Equal("NF1", irpf.NumeroDocumento);
			// The provision debit of 100 on account 60 is replaced by the payable's own debits of
			// 120 and 80, scaled to the principal of 100: 120/200×100=60 and 80/200×100=40. The
			// other debit of 5 on account 61 stays as account 610. The credit on current-account
			// ledger 10 becomes IRPF account 100 for 105.
			Assert.Equal(new[] { (700, 60m, (int?)3), (710, 40m, null), (610, 5m, 3) }, irpf.Debitos.Select(d => (d.IdContaIRPF, d.ValorDebito.Value, d.IdImovelRural)));
			Assert.Equal((100, 105m), (irpf.Creditos.Single().IdContaIRPF, irpf.Creditos.Single().ValorCredito.Value));
		}
	}
}
