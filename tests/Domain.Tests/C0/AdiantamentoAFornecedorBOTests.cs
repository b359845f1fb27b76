/*
 * Unit tests for the supplier-advance business object. Each test builds the object against a Moq
 * repository whose lookups fix the ledger accounts: 110 for the advance, 102 for the bank and 130
 * for the stock group. The tests then check the DTO copy, the date lock behind permission 999, the
 * journal entry for each advance type and for the write-off, the cash movement, the fuel stock
 * exit and the IRPF entry. Journal entries are compared as text from Fakes.Partidas, such as
 * "D110:500 C102:500".
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.IRPF;
using Moq;
using Xunit;

namespace Domain.Tests.C0
{
	public class AdiantamentoAFornecedorBOTests
	{
		/// <summary>
		/// Shared mock setup. Advance account 3 posts to ledger 110 and has holder 5, named
		/// "POSTO". Bank account 2 posts to ledger 102. Stock item 20 belongs to group 9, whose
		/// ledger account is 130. Each test adds the rest it needs.
		/// </summary>
		static Mock<Domain.interfaces.IRepositorio> Repo()
		{
			var repo = Fakes.RepoContabil();
			repo.Setup(r => r.ContasDeAdiantamento.Consulta(3)).Returns(new ContaDeAdiantamentoBO { Id = 3, IdEmpresa = 1, IdContaContabil = 110, IdTitular = 5 });
			repo.Setup(r => r.ContasCorrentes.ConsultaConta(2)).Returns(new ContaCorrenteBO { Id = 2, IdEmpresa = 1, IdContaContabil = 102 });
			repo.Setup(r => r.ItensDeEstoque.Consulta(20)).Returns(new ItemDeEstoqueBO { Id = 20, IdGrupo = 9, IdUnidade = 4 });
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(9)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 130 });
			repo.Setup(r => r.ClientesFornecedores.Consulta(5)).Returns(new ClienteFornecedorBO { Id = 5, Nome = "POSTO" });
			return repo;
		}

		/// <summary>
		/// Builds a 500 advance dated 10 May 2024 on the ids above, with only Tipo varying.
		/// Quantidade 100 at CustoMedio 4.5 gives the 450 stock value that the fuel tests expect.
		/// </summary>
		static AdiantamentoAFornecedorBO Adiantamento(Mock<Domain.interfaces.IRepositorio> repo, string tipo) => new AdiantamentoAFornecedorBO { Id = 40, Tipo = tipo, Data = new DateTime(2024, 5, 10),
			Historico = "ADTO", IdAnoAgricola = 4, IdContaDeAdiantamento = 3, IdContaCorrente = 2, IdUnidadeDeNegocio = 7, IdItemDeEstoque = 20, IdLocalArmazenagem = 1,
			Quantidade = 100m, CustoMedio = 4.5m, Valor = 500m, Natureza = "DEBITO", NumeroDocumento = "D1", IdUsuario = 8, IdImovelRural = 12 }.Com(repo);

		/// <summary>
		/// Splits 500 evenly over the given accounts, so two accounts get 250 each. An empty list
		/// yields no items.
		/// </summary>
		static ClassificacaoContabilDTO Classificacao(params int?[] contas) => new ClassificacaoContabilDTO { Itens = new List<ClassificacaoContabilDTO.Item>(Array.ConvertAll(contas, c => new ClassificacaoContabilDTO.Item { IdContaContabil = c, Valor = 500m / contas.Length, IdUnidadeDeNegocio = 7 })) };

		[Fact]
		public void C0_27_registra_adiantamento_e_baixa()
		{
			// Fakes.Preenchido and Fakes.Copiou check that Atualiza copies the filled DTO fields.
			// The order id is taken from the nested OrdemDeCompra.
			var dto = Fakes.Preenchido<AdiantamentoAFornecedorDTO>();
			dto.OrdemDeCompra = new OrdemDeCompraDTO { Id = 66 };
			var bo = new AdiantamentoAFornecedorBO();
			bo.Atualiza(dto);
			Fakes.Copiou(dto, bo);
			Assert.Equal(66, bo.IdOrdemDeCompra);
			var baixa = Fakes.Preenchido<BaixaDeAdiantamentoAFornecedorDTO>();
			// Applying a write-off DTO afterwards leaves Natureza as CREDITO and Tipo as Baixa.
			bo.Atualiza(baixa);
			Fakes.Copiou(baixa, bo);
			Assert.Equal(new[] { "CREDITO", "Baixa" }, new[] { bo.Natureza, bo.Tipo });
		}

		/// <summary>
		/// The advance is dated 10 May. A last write-off on 1 May passes. One on 20 May fails
		/// unless profile 6 holds permission 999, and the message shows that date as 20/05/2024.
		/// </summary>
		[Theory]
		[InlineData("2024-05-01", false, null)]
		[InlineData("2024-05-20", true, null)]
		[InlineData("2024-05-20", false, "Movimentação anterior a 20/05/2024 não permitida!")]
		public void C0_28_bloqueia_movimento_anterior_a_ultima_baixa_sem_permissao_999(string ultimaBaixa, bool permitido, string erro)
		{
			var repo = Repo();
			repo.Setup(r => r.AdiantamentosAFornecedores.ConsultaUltimaBaixa(3)).Returns(new AdiantamentoAFornecedorBO { Data = DateTime.Parse(ultimaBaixa) });
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { IdPerfil = 6 });
			repo.Setup(r => r.Perfis.ConsultaPerfil(6)).Returns(new PerfilBO { Id = 6 });
			// The permission row exists only in the permitted case, and it is looked up for the
			// session user's profile 6.
			if (permitido) repo.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(6, 999)).Returns(new PermissaoPorFuncionalidadeBO());
			var bo = Adiantamento(repo, "Dinheiro");
			// Record.Exception returns null when nothing is thrown, so a null erro asserts that
			// the check passes.
			Fakes.EmPtBr(() => Assert.Equal(erro, Record.Exception(() => bo.VerificaDataDaUltimaBaixa())?.Message));
		}

		[Fact]
		public void C0_29_contabiliza_adiantamento_em_dinheiro_combustivel_ou_outros()
		{
			var repo = Repo();
			// Fuel advances need the default business unit, set here as parameter 6 resolving to
			// unit 6, and the advance-revenue account 600.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("ID_UNIDADE_DE_NEGOCIO_DEFAULT")).Returns(6);
			repo.Setup(r => r.UnidadesDeNegocio.ConsultaUnidade(6)).Returns(new UnidadeDeNegocioBO { Id = 6 });
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_RECEITA_ADIANTAMENTOS")).Returns(new ContaContabilBO { Id = 600 });

			// Cash advance: debits ledger 110 and credits ledger 102 with 500 each. The debit
			// carries holder 5 and rural property 12, and the entry points back to advance 40.
			var dinheiro = Adiantamento(repo, "Dinheiro").ContabilizaAdiantamento(null);
			Assert.Equal("D110:500 C102:500", Fakes.Partidas(dinheiro));
			Assert.Equal(new object[] { 5, 12, "Adiantamento", 40 }, new object[] { dinheiro.Debitos[0].IdClienteFornecedor, dinheiro.Debitos[0].IdImovelRural, dinheiro.Origem, dinheiro.IdOrigem });
			// Fuel advance: credits stock group 130 with 100 × 4.5 = 450 and revenue account 600
			// with the remaining 500 − 450 = 50. Replace makes the check independent of the
			// decimal separator.
			Assert.Equal("D110:500 C130:450.0 C600:50.0", Fakes.Partidas(Adiantamento(repo, "Combustível").ContabilizaAdiantamento(null)).Replace(',', '.'));
			// ContabilizaAdiantamento(null) on a fuel advance gives the same entry as calling
			// ContabilizaAdiantamentoEmCombustivel directly.
			Assert.Equal("D110:500 C130:450.0 C600:50.0", Fakes.Partidas(Adiantamento(repo, "Combustível").ContabilizaAdiantamentoEmCombustivel()).Replace(',', '.'));
			// For Outros, the credits follow the classification: 250 to each of 201 and 202.
			Assert.Equal("D110:500 C201:250 C202:250", Fakes.Partidas(Adiantamento(repo, "Outros").ContabilizaAdiantamento(Classificacao(201, 202))));
		}

		[Fact]
		public void C0_29_erros_de_parametrizacao_e_classificacao()
		{
			var repo = Repo();
			// A classification with no items leaves no account to credit.
			Assert.Equal("Conta de crédito não informada!", Assert.Throws<Exception>(() => Adiantamento(repo, "Outros").ContabilizaAdiantamento(new ClassificacaoContabilDTO())).Message);
			// No parameter is set up for the default unit here.
			Assert.Equal("Unidade de negócio padrão não parametrizada!", Assert.Throws<Exception>(() => Adiantamento(repo, "Combustível").ContabilizaAdiantamentoEmCombustivel()).Message);
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("ID_UNIDADE_DE_NEGOCIO_DEFAULT")).Returns(6);
			// The parameter now returns 6, but no unit 6 exists on the mock.
			// ContabilizaAdiantamento(null) reaches the same check for fuel.
			Assert.Equal("Unidade de negócio padrão não encontrada!", Assert.Throws<Exception>(() => Adiantamento(repo, "Combustível").ContabilizaAdiantamento(null)).Message);
		}

		[Fact]
		public void C0_30_contabiliza_baixa_debitando_a_classificacao()
		{
			var repo = Repo();
			// The write-off debits the classified accounts with 250 each and credits 110 with 500.
			// The credit carries holder 5.
			var l = Adiantamento(repo, "Baixa").ContabilizaBaixa(Classificacao(301, 302));
			Assert.Equal("D301:250 D302:250 C110:500", Fakes.Partidas(l));
			Assert.Equal(5, l.Creditos[0].IdClienteFornecedor);
			// A classification item whose account is null is rejected.
			Assert.Equal("Conta de débito não informada!", Assert.Throws<Exception>(() => Adiantamento(repo, "Baixa").ContabilizaBaixa(Classificacao(new int?[] { null }))).Message);
		}

		[Fact]
		public void C0_31_cria_movimentacao_financeira_pela_natureza()
		{
			var repo = Repo();
			// Natureza DEBITO gives SAIDA. IdOperacao is bank account 2, the favoured party and
			// client come from holder 5, Descricao comes from Historico, and the company is 1.
			var saida = Adiantamento(repo, "Dinheiro").CriaMovimentacaoFinanceira();
			Assert.Equal(new object[] { "SAIDA", 2, "POSTO", 5, 500m, "ADTO", "Adiantamento", 1 }, new object[] { saida.Natureza, saida.IdOperacao, saida.NomeFavorecido, saida.IdClienteFornecedor, saida.Valor, saida.Descricao, saida.Origem, saida.IdEmpresa });
			var credito = Adiantamento(repo, "Baixa");
			// CREDITO gives ENTRADA. Once the bank account is cleared, the movement is refused.
			credito.Natureza = "CREDITO";
			Assert.Equal("ENTRADA", credito.CriaMovimentacaoFinanceira().Natureza);
			credito.IdContaCorrente = null;
			Assert.Equal("Conta corrente não informada!", Assert.Throws<Exception>(() => credito.CriaMovimentacaoFinanceira()).Message);
		}

		[Fact]
		public void C0_32_baixa_o_combustivel_ao_custo_medio_atual()
		{
			var repo = Repo();
			// The current balance of item 20 at place 1 reports an average cost of 4.2.
			repo.Setup(r => r.SaldosDeEstoque.ConsultaSaldoAtual(1, 20, null)).Returns(new SaldoDeEstoqueBO { CustoMedio = 4.2m });
			var bo = Adiantamento(repo, "Combustível");
			var m = bo.BaixaEstoqueDeCombustivel();
			// The exit is costed at the current 4.2, not the stored 4.5, so 100 × 4.2 = 420. The
			// business object's CustoMedio is overwritten to 4.2, and unit 4 comes from the stock
			// item.
			Assert.Equal(new object[] { "SAIDA", 1, 20, 100m, 420m, 4.2m, 4.2m, 4, "Adiantamento", 40 }, new object[] { m.Natureza, m.IdLocal, m.IdItem, m.Quantidade, m.Valor, m.CustoMedio, bo.CustoMedio, m.IdUnidadeDeMedida, m.Origem, m.IdOrigem });
		}

		[Fact]
		public void C0_33_escritura_o_irpf_do_adiantamento_ou_null_em_erro()
		{
			var repo = Repo();
			// Ledger 110 maps to IRPF account 11, in DRE group DESPESAS. Ledger 102 maps to IRPF
			// account 12.
			repo.Setup(r => r.ContasContabeis.ConsultaConta(110)).Returns(new ContaContabilBO { Id = 110, IdContaIRPF = 11 });
			repo.Setup(r => r.ContasContabeis.ConsultaConta(102)).Returns(new ContaContabilBO { Id = 102, IdContaIRPF = 12 });
			repo.Setup(r => r.ContasIRPF.ConsultaConta(11)).Returns(new ContaIRPFBO { GrupoDoDRE = "DESPESAS" });
			repo.Setup(r => r.ContasIRPF.ConsultaConta(12)).Returns(new ContaIRPFBO());
			var bo = Adiantamento(repo, "Dinheiro");
			var contabil = bo.ContabilizaAdiantamento(null);
			// This Id becomes the IRPF entry's IdOrigem.
			contabil.Id = 70;

			var irpf = bo.ContabilizaIRPF(contabil);

			// Debit line: IRPF 11, 500, property 12, holder 5. Credit line: IRPF 12, 500, no
			// property, holder 5.
			Assert.Equal(new object[] { 500m, 70, "11:500:12:5", "12:500::5" }, new object[] { irpf.Valor, irpf.IdOrigem,
				$"{irpf.Partidas[0].IdContaIRPF}:{irpf.Partidas[0].ValorDebito}:{irpf.Partidas[0].IdImovelRural}:{irpf.Partidas[0].IdClienteFornecedor}",
				$"{irpf.Partidas[1].IdContaIRPF}:{irpf.Partidas[1].ValorCredito}:{irpf.Partidas[1].IdImovelRural}:{irpf.Partidas[1].IdClienteFornecedor}" });
			// Once ledger 102 has no IRPF account, the result is null rather than an exception. An
			// entry with no lines also gives null.
			repo.Setup(r => r.ContasContabeis.ConsultaConta(102)).Returns(new ContaContabilBO { Id = 102 });
			Assert.Null(bo.ContabilizaIRPF(contabil));
			Assert.Null(bo.ContabilizaIRPF(new LancamentoContabilBO()));
		}
	}
}
