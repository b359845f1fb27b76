/*
 * Exercises FolhaDePagamentoBO across three steps: filling it from a DTO, turning its commitments
 * into payables, and posting it as a journal entry. Atualiza copies header fields and child rows
 * from the DTO and reuses rows whose Id is already present. GeraOuAtualizaContasAPagar groups
 * commitments by supplier, due date and CEI, then either creates payables or adds to a compatible
 * existing one. DesvinculaContasAPagar undoes that link. Contabiliza builds balanced entries from
 * Itens and throws when debits and credits differ. Later steps use data set by Atualiza, so each
 * test calls it first.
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
	public class FolhaDePagamentoBOTests
	{
		static readonly DateTime Dia5 = new DateTime(2024, 2, 5), Dia10 = new DateTime(2024, 2, 10);

		/// <summary>
		/// The sample sheet balances: 200 earnings − 20 deductions = 180 net. The single 180 debit
		/// item equals the credits 100 + 50 + 30. Commitments split as supplier 8 due on the 5th
		/// (100 + 50) and supplier 9 due on the 10th (30), which drives the grouping expected in
		/// C4_90.
		/// </summary>
		static FolhaDePagamentoDTO Dto() => new FolhaDePagamentoDTO
		{
			Categoria = "Mensal", Historico = "FOLHA 01/2024", DataDeLancamento = new DateTime(2024, 1, 31), IdEmpresa = 1, IdAnoAgricola = 2, IdCentroDeCusto = 5, IdFuncionario = 3, MatriculaCEI = "CEI1", ValorTotalLiquido = 180m,
			Proventos = new List<FolhaDePagamentoDTO.Provento> { new FolhaDePagamentoDTO.Provento { Id = 1, IdEvento = 10, Valor = 200m } },
			Descontos = new List<FolhaDePagamentoDTO.Desconto> { new FolhaDePagamentoDTO.Desconto { IdEvento = 20, Valor = 20m } },
			Tributos = new List<FolhaDePagamentoDTO.Tributo> { new FolhaDePagamentoDTO.Tributo { IdEvento = 30, Valor = 16m } },
			Itens = new List<FolhaDePagamentoDTO.Item>
			{
				new FolhaDePagamentoDTO.Item { IdContaContabil = 80, Natureza = "DEBITO", Valor = 180m },
				new FolhaDePagamentoDTO.Item { IdContaContabil = 70, Natureza = "CREDITO", Valor = 100m },
				new FolhaDePagamentoDTO.Item { IdContaContabil = 71, Natureza = "CREDITO", Valor = 50m },
				new FolhaDePagamentoDTO.Item { IdContaContabil = 72, Natureza = "CREDITO", Valor = 30m },
			},
			Compromissos = new List<FolhaDePagamentoDTO.Compromisso>
			{
				new FolhaDePagamentoDTO.Compromisso { IdContaContabil = 70, IdFornecedor = 8, Vencimento = Dia5, Valor = 100m },
				new FolhaDePagamentoDTO.Compromisso { IdContaContabil = 73, IdFornecedor = 8, Vencimento = Dia5, Valor = 50m },
				new FolhaDePagamentoDTO.Compromisso { IdContaContabil = 74, IdFornecedor = 9, Vencimento = Dia10, Valor = 30m },
			},
		};

		[Fact]
		public void C4_89_atualiza_folha_reaproveitando_linhas_existentes()
		{
			var folha = new FolhaDePagamentoBO();
			var existente = new FolhaDePagamentoBO.Provento { Id = 1 };
			// The existing earning row has Id 1, the same as the DTO's earning. Atualiza is
			// expected to update that instance in place rather than add a second row.
			folha.AdicionaProvento(existente);

			folha.Atualiza(Dto());

			Assert.Equal(("Mensal", "FOLHA 01/2024", 5, (int?)3, "CEI1", 180m), (folha.Categoria, folha.Historico, folha.IdCentroDeCusto, folha.IdFuncionario, folha.MatriculaCEI, folha.ValorTotalLiquido));
			Assert.Same(existente, Assert.Single(folha.Proventos));
			Assert.Equal((10, 200m), (existente.IdEvento, existente.Valor));
			Assert.Equal((20, 30), (folha.Descontos.Single().IdEvento, folha.Tributos.Single().IdEvento));
			// Natureza "DEBITO" maps to IsDebito true and "CREDITO" to false. The item order of
			// the DTO is kept.
			Assert.Equal(new[] { (80, true), (70, false), (71, false), (72, false) }, folha.Itens.Select(i => (i.IdContaContabil, i.IsDebito)));
			Assert.Equal(new[] { 8, 8, 9 }, folha.Compromissos.Select(c => c.IdFornecedor));
			// MenorDataVencimento is the earliest commitment due date, here the 5th rather than
			// the 10th.
			Assert.Equal(Dia5, folha.MenorDataVencimento);

			// The Id is set after the rows were added. Each child row's IdFolha, read by
			// reflection because the row types differ, is expected to follow the sheet's Id.
			folha.Id = 9;
			Assert.All(folha.Itens.Cast<BasicBO>().Concat(folha.Compromissos).Concat(folha.Proventos).Concat(folha.Descontos).Concat(folha.Tributos),
				b => Assert.Equal(9, (int)b.GetType().GetProperty("IdFolha").GetValue(b)));
		}

		/// <summary>
		/// Cost center 5 belongs to unit 6, whose parent unit is 60. The folha parameter turns on
		/// grouping by CEI. Every supplier looks up with BOLETO as its billing form. The flag
		/// decides whether payables are classified by business unit.
		/// </summary>
		static Mock<IRepositorio> Repo(bool porUnidade)
		{
			var repo = new Mock<IRepositorio>().Contabil();
			Mock.Get(repo.Object.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsBool("CLASSIFICAR_TITULOS_POR_UNIDADE_DE_NEGOCIO")).Returns(porUnidade);
			repo.Em(r => r.CentrosDeCustos).Setup(c => c.Consulta(5)).Returns(new CentroDeCustoBO { Id = 5, IdUnidade = 6 });
			repo.Em(r => r.UnidadesDeNegocio).Setup(u => u.ConsultaUnidade(6)).Returns(new UnidadeDeNegocioBO { IdUnidadeMae = 60 });
			repo.Em(r => r.ParametrosDeFolhaDePagamento).Setup(p => p.ConsultaParametroDeContaContabil(It.IsAny<int>())).Returns(new ParametroDeFolhaDePagamentoBO { IsAgruparPorCEI = true });
			repo.Em(r => r.ClientesFornecedores).Setup(c => c.Consulta(It.IsAny<int>())).Returns(new ClienteFornecedorBO { FormaDeCobranca = "BOLETO" });
			return repo;
		}

		/// <summary>
		/// Supplier 8's two commitments due on the 5th always make a new payable of 100 + 50 = 150.
		/// Supplier 9's 30 goes to an existing payable. By unit, the target unit is the parent 60,
		/// so payable 77 is chosen and 10 + 30 = 40. Without units, the first compatible one, 76,
		/// is chosen and 0 + 30 = 30.
		/// </summary>
		[Theory]
		[InlineData(true, 60, 40)]   // by business unit: the compatible payable (BU 60) is reused
		[InlineData(false, null, 30)] // not by unit: the first compatible payable (BU 61) is reused
		public void C4_90_gera_ou_atualiza_contas_a_pagar_por_fornecedor_vencimento_e_cei(bool porUnidade, int? unidade, int esperadoReaproveitado)
		{
			var repo = Repo(porUnidade);
			var folha = new FolhaDePagamentoBO { Repositorio = repo.Object };
			folha.Atualiza(Dto());
			// Payable 78 has NumeroDocumento "OUTRO" instead of the CEI "CEI1", so it never
			// qualifies even with a matching supplier and due date.
			var compativeis = new List<ContaAPagarBO>
			{
				new ContaAPagarBO { Id = 76, IdFornecedor = 9, DataVencimento = Dia10, NumeroDocumento = "CEI1", IdUnidadeDeNegocio = 61, ValorPrincipal = 0m },
				new ContaAPagarBO { Id = 77, IdFornecedor = 9, DataVencimento = Dia10, NumeroDocumento = "CEI1", IdUnidadeDeNegocio = 60, ValorPrincipal = 10m },
				new ContaAPagarBO { Id = 78, IdFornecedor = 9, DataVencimento = Dia10, NumeroDocumento = "OUTRO", ValorPrincipal = 10m },
			};

			var contas = folha.GeraOuAtualizaContasAPagar(compativeis);

			Assert.Equal(2, contas.Count);
			var nova = contas[0];
			// Observacoes holds the category in upper case and Origem is "Folha Pgto". The
			// payable's unit is 60 only when classifying by unit, and null otherwise.
			Assert.Equal((8, 150m, Dia5, "CEI1", "BOLETO", "MENSAL", "Folha Pgto", unidade), (nova.IdFornecedor, nova.ValorPrincipal, nova.DataVencimento, nova.NumeroDocumento, nova.FormaDeCobranca, nova.Observacoes, nova.Origem, nova.IdUnidadeDeNegocio));
			Assert.Equal((decimal)esperadoReaproveitado, contas[1].ValorPrincipal);
			// The reused payable returned is expected not to be equal to any entry of the list
			// that was passed in.
			Assert.DoesNotContain(contas[1], compativeis);
			// The Id is assigned after generation, yet the commitments report it. Their
			// IdContaAPagar therefore follows the linked payable object rather than an Id copied
			// when the link was made.
			nova.Id = 50;
			Assert.Equal(new int?[] { 50, 50, contas[1].Id }, folha.Compromissos.Select(c => c.IdContaAPagar));

			// Unlinking subtracts the 30 this sheet added (40 → 10 or 30 → 0) and clears
			// IdContaAPagar only on the commitment tied to that payable.
			folha.DesvinculaContasAPagar(new[] { contas[1] });
			Assert.Equal(esperadoReaproveitado - 30m, contas[1].ValorPrincipal);
			Assert.Equal(new int?[] { 50, 50, null }, folha.Compromissos.Select(c => c.IdContaAPagar));
		}

		[Fact]
		public void C4_91_contabiliza_folha_com_fornecedores_e_funcionario()
		{
			var repo = Repo(false);
			var contas = Mock.Get(repo.Object.ContasContabeis);
			contas.Setup(c => c.ConsultaConta(80)).Returns(new ContaContabilBO { Id = 80, GrupoDoDRE = "DESPESAS" });
			contas.Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_A_FUNCIONARIOS")).Returns(new ContaContabilBO { Id = 71 });
			var folha = new FolhaDePagamentoBO { Repositorio = repo.Object, Id = 4 };
			folha.Atualiza(Dto());
			// This extra commitment changes no posting: the expected postings below still match
			// Itens one to one.
			folha.AdicionaCompromisso(new FolhaDePagamentoBO.Compromisso { IdContaContabil = 70, IdFornecedor = 8, Vencimento = Dia10, Valor = 20m });

			var lancamento = folha.Contabiliza();

			Assert.Equal(("Folha Pgto", 4, 180m, "FOLHA 01/2024"), (lancamento.Origem, lancamento.IdOrigem, lancamento.Valor.Value, lancamento.Historico));
			// Only account 80, whose DRE group is DESPESAS, gets cost center 5 and unit 6. Account
			// 70 carries supplier 8 from its commitment. Account 71 is the employee-advances
			// parameter account and carries the employee 3. Accounts without a match carry 0.
			Assert.Equal(new[] { (80, (int?)5, (int?)6, (int?)0), (70, null, null, 8), (71, null, null, 3), (72, null, null, 0) },
				lancamento.Partidas.Select(p => (p.IdContaContabil, p.IdCentroDeCustos, p.IdUnidadeDeNegocios, p.IdClienteFornecedor)));

			// Dropping the 72 credit from 30 to 20 leaves credits at 170 against 180 debits.
			// Contabiliza is then expected to throw.
			folha.Itens[3].Valor = 20m;
			Assert.Contains("Total dos créditos difere do total dos débitos!", Assert.Throws<Exception>(() => folha.Contabiliza()).Message);
		}
	}
}
