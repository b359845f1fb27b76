/*
 * Exercises the service-receipt business object end to end. A factory builds a receipt from
 * billable records, Atualiza merges a DTO into its items, and Fatura and Contabiliza turn the same
 * receipt into an invoice and a ledger entry. The invoicing and accounting tests all start from
 * one fixture: two items of 600 and 400 with a default discount of 100. They also share a mocked
 * repository that resolves the agricultural year, the client and the discount account, so every
 * expected figure below derives from those numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.Servicos;
using Domain.Vendas;
using Moq;
using Xunit;

namespace Domain.Tests.C4a
{
	public class ReciboDeServicosTests
	{
		/// <summary>
		/// Builds a receipt whose gross total is 600 + 400 = 1000; only the first item carries a
		/// contract, which is what later separates the two credit lines.
		/// </summary>
		static ReciboDeServicosBO Recibo(IRepositorio repo = null, decimal desconto = 100)
		{
			var recibo = new ReciboDeServicosBO { Id = 1234, Repositorio = repo, IdCliente = 7, IdEmpresa = 1, ValorDoDesconto = desconto,
				DataDeEmissao = new DateTime(2024, 3, 10), DataDeVencimento = new DateTime(2024, 4, 10) };
			recibo.AdicionaItem(new ReciboDeServicosBO.Item { Id = 1, IdContaCredito = 20, IdUnidadeDeNegocio = 1, Valor = 600, IdContrato = 5 });
			recibo.AdicionaItem(new ReciboDeServicosBO.Item { Id = 2, IdContaCredito = 21, IdUnidadeDeNegocio = 2, Valor = 400 });
			return recibo;
		}

		/// <summary>
		/// Accounts 20 and 21 are the two items' credit accounts, 10 is the client's own account
		/// and 30 answers the discount-account lookup; a test can override that last setup to make
		/// the lookup return nothing.
		/// </summary>
		static Mock<IRepositorio> RepoDoRecibo()
		{
			var repo = Fakes.RepoDeValidacao(true, Fakes.Conta(10), Fakes.Conta(20, null, "RECEITA BRUTA"), Fakes.Conta(21, null, "RECEITA BRUTA"), Fakes.Conta(30));
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(new DateTime(2024, 3, 10))).Returns(new AnoAgricolaBO { Id = 2 });
			repo.Setup(r => r.ClientesFornecedores.Consulta(7)).Returns(new ClienteFornecedorBO { Id = 7, Nome = "ACME", IdContaCliente = 10 });
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESCONTOS_CONCEDIDOS")).Returns(Fakes.Conta(30));
			return repo;
		}

		[Fact]
		public void C4_16_cria_recibo_dos_faturaveis()
		{
			var recibo = new ReciboDeServicosFactory().CriaRecibo(new[]
			{
				new FaturavelBO { IdCliente = 7, IdEmpresa = 1, DataDeVencimento = new DateTime(2024, 4, 10), Descricao = "Colheita", IdContaDeReceita = 20, IdUnidadeDeNegocio = 3, ValorTotal = 500 },
				new FaturavelBO { IdCliente = 8, IdEmpresa = 1, DataDeVencimento = new DateTime(2024, 5, 10), Descricao = "Frete", IdContaDeReceita = 21, IdUnidadeDeNegocio = 4, ValorTotal = 250 }
			});

			// Emission date is the current day, while due date and client come from the first
			// faturavel, not the second, whose client is 8 and whose due date is a month later.
			Assert.Equal(DateTime.Today, recibo.DataDeEmissao);
			Assert.Equal(new DateTime(2024, 4, 10), recibo.DataDeVencimento);
			Assert.Equal(7, recibo.IdCliente);
			Assert.Equal(new[] { "Colheita", "Frete" }, recibo.Itens.Select(i => i.Descricao));
			Assert.Equal(new[] { 20, 21 }, recibo.Itens.Select(i => i.IdContaCredito));
			Assert.Equal(4, recibo.Itens[1].IdUnidadeDeNegocio);
			// Gross is 500 + 250 = 750.
			Assert.Equal(750m, recibo.ValorTotalBruto);

			// DTO items without Ids still keep their values, matched in order.
			recibo.Atualiza(new ReciboDeServicosDTO { Itens = new List<ReciboDeServicosDTO.Item> { new ReciboDeServicosDTO.Item { Valor = 500 }, new ReciboDeServicosDTO.Item { Valor = 250 } } });
			Assert.Equal(new[] { 500m, 250m }, recibo.Itens.Select(i => i.Valor));
		}

		[Fact]
		public void C4_42_atualiza_recibo_reaproveita_itens_e_totaliza()
		{
			var recibo = Recibo();
			var mantido = recibo.Itens[0];
			recibo.Atualiza(new ReciboDeServicosDTO { DataDeEmissao = new DateTime(2024, 3, 11), DataDeVencimento = new DateTime(2024, 4, 11), IdCliente = 9, IdEmpresa = 1, ValorDoDesconto = 50, Observacoes = "obs",
				Itens = new List<ReciboDeServicosDTO.Item> { new ReciboDeServicosDTO.Item { Id = 1, IdRecibo = 1234, IdContaCredito = 22, Valor = 700, Descricao = "Plantio" }, new ReciboDeServicosDTO.Item { Valor = 80.5m, IdContrato = 3 } } });

			Assert.Equal(2, recibo.Itens.Count);
			// The DTO item with Id 1 updates the existing instance in place, and its null contract
			// overwrites the old contract 5.
			Assert.Same(mantido, recibo.Itens[0]);
			Assert.Equal(22, mantido.IdContaCredito);
			Assert.Null(mantido.IdContrato);
			Assert.Equal(3, recibo.Itens[1].IdContrato);
			// Gross is 700 + 80.5 = 780.5; net subtracts the new discount of 50, giving 730.5.
			Assert.Equal(780.5m, recibo.ValorTotalBruto);
			Assert.Equal(730.5m, recibo.ValorTotalLiquido);
			Assert.Equal(9, recibo.IdCliente);

			recibo.AdicionaItens(new[] { new ReciboDeServicosBO.Item { Valor = 19.5m } });
			recibo.Id = 55;
			// Setting the receipt Id afterwards reaches every item, including the one just added.
			Assert.All(recibo.Itens, i => Assert.Equal(55, i.IdRecibo));
			recibo.RemoveItem(mantido);
			// Removing the 700 item leaves 80.5 + 19.5 = 100.
			Assert.Equal(100m, recibo.ValorTotalBruto);

			recibo.Atualiza(new ReciboDeServicosDTO { Itens = new List<ReciboDeServicosDTO.Item> { new ReciboDeServicosDTO.Item { Id = 77, Valor = 5 } } });
			// An Id that matches no current item drops all existing items and leaves only the new
			// one.
			Assert.Equal(77, Assert.Single(recibo.Itens).Id);
		}

		[Fact]
		public void C4_43_vincula_faturaveis_aos_itens_na_ordem()
		{
			var recibo = Recibo();
			var faturaveis = new[] { new FaturavelBO(), new FaturavelBO() };

			recibo.VinculaFaturaveis(faturaveis);

			// Item Ids are handed to the faturaveis by position, and each faturavel is marked as
			// billed.
			Assert.Equal(new int?[] { 1, 2 }, faturaveis.Select(f => f.IdItemDeRecibo));
			Assert.All(faturaveis, f => Assert.Equal("Faturado", f.Situacao));
		}

		[Fact]
		public void C4_44_fatura_com_um_item_e_uma_parcela()
		{
			// Runs under Brazilian culture because the item specification formats the receipt
			// number with a dot as the thousands separator.
			Fakes.EmPtBr(() =>
			{
				var fatura = Recibo(RepoDoRecibo().Object).Fatura();

				Assert.Equal("Servicos", fatura.TipoDeFatura);
				Assert.Equal(2, fatura.IdAnoAgricola);
				// Gross 1000 less the discount of 100 gives a net of 900, which is both the single
				// item's value and the one instalment numbered "1/1".
				Assert.Equal(1000m, fatura.ValorTotalBruto);
				Assert.Equal(900m, fatura.ValorTotalLiquido);
				Assert.Equal(100m, fatura.ValorDescontoComercial);
				var item = Assert.Single(fatura.Itens);
				Assert.Equal("RECIBO DE SERVIÇOS 1.234 - ACME", item.Especificacao);
				Assert.Equal(900m, item.ValorLiquido);
				Assert.Equal(1234, item.IdOrigem);
				var parcela = Assert.Single(fatura.Duplicatas);
				Assert.Equal("1/1", parcela.NumeroParcela);
				Assert.Equal(900m, parcela.ValorPrincipal);
				Assert.Equal(new DateTime(2024, 4, 10), parcela.DataVencimento);
			});
		}

		[Fact]
		public void C4_45_contabiliza_cliente_desconto_rateado_e_receitas()
		{
			// A discount of 100.01 exercises rounding in the per-item split.
			var lancamento = Recibo(RepoDoRecibo().Object, 100.01m).Contabiliza();

			Assert.Equal("SERVIÇOS PRESTADOS A ACME", lancamento.Historico);
			Assert.Equal("Recibo de serviços 1234", lancamento.NumeroDocumento);
			// The discount is split by item weight. 600/1000 of 100.01 is 60.006, shown as 60.01,
			// and 400/1000 is 40.004, shown as 40.00, so the parts still add to 100.01. The client
			// is debited 1000 - 100.01 = 899.99 with no business unit, and each discount debit
			// carries its item's unit.
			Assert.Equal(new decimal?[] { 899.99m, 60.01m, 40m }, lancamento.Debitos.Select(d => d.ValorDebito));
			Assert.Equal(new[] { 10, 30, 30 }, lancamento.Debitos.Select(d => d.IdContaContabil));
			Assert.Equal(new int?[] { null, 1, 2 }, lancamento.Debitos.Select(d => d.IdUnidadeDeNegocios));
			Assert.Equal(new decimal?[] { 600, 400 }, lancamento.Creditos.Select(c => c.ValorCredito));
			// Only the item with a contract gets a link type on its credit.
			Assert.Equal(new[] { "Contrato de serviços", null }, lancamento.Creditos.Select(c => c.TipoDeVinculo));
			// Debits balance the credits at 1000.
			Assert.Equal(1000m, lancamento.TotalDebitos);
		}

		[Fact]
		public void C4_45_sem_desconto_e_sem_conta_de_desconto()
		{
			var lancamento = Recibo(RepoDoRecibo().Object, 0).Contabiliza();
			// With no discount, only the client debit remains, for the full 1000.
			Assert.Equal(1000m, lancamento.Valor);
			Assert.Equal(1000m, lancamento.Debitos.Single().ValorDebito);

			var repo = RepoDoRecibo();
			// With the default discount of 100 and no configured discount account, Contabiliza
			// throws a plain Exception with this message.
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESCONTOS_CONCEDIDOS")).Returns((ContaContabilBO)null);
			Assert.Equal("Conta contábil para débito do desconto não encontrada!", Assert.Throws<Exception>(() => Recibo(repo.Object).Contabiliza()).Message);
		}
	}
}
