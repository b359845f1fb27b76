/*
 * Checks how FaturavelDeRebateService turns payables into rebate billables. The payable's NF
 * integration leads to the purchase invoice and its item discount. Billables already recorded
 * against that invoice cut the amount or skip it. The customer is chosen by matching the payable's
 * Tag1 to a customer's NomeFantasia. Names, dates and payment data are gathered into the
 * description. The repository mock answers every lookup the service makes, and GeraFaturaveis is
 * the single call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Compras;
using Domain.entity;
using Domain.Financeiro;
using Domain.Frotas;
using Domain.interfaces;
using Domain.Vendas;
using Moq;
using Xunit;

namespace Domain.Tests.C4b
{
	public class FaturavelDeRebateServiceTests
	{
		/// <summary>
		/// With nothing billed, the expected 3.00 is half of the invoice's 6.00 item discount. With
		/// a "parcela 2/2" billable of 2.95 already present, the expected amount is 6.00 − 2.95 =
		/// 3.05, so the total matches the invoice discount exactly. When this installment's text is
		/// already billed, no billable is expected at all.
		/// </summary>
		[Theory]
		[InlineData(null, 3.00)]          // nothing billed yet
		[InlineData("parcela 2/2", 3.05)] // 2.95 billed: last cents adjusted to the NF discount
		[InlineData("parcela 1/2", null)] // this installment already billed
		public void C4_78_gera_faturaveis_de_rebate_das_contas_a_pagar(string jaFaturado, double? esperado)
		{
			var repo = new Mock<IRepositorio>();
			var integracoes = repo.Em(r => r.IntegracoesDeNotasFiscaisDeFornecedores);
			integracoes.Setup(i => i.ListaIntegracoesDasContasAPagar(It.IsAny<List<int>>())).Returns(new List<IntegracaoDeNotaFiscalDeFornecedor> { new IntegracaoDeNotaFiscalDeFornecedor { IdObjeto = 1, IdNotaFiscal = 10, Valor = 50m } });
			integracoes.Setup(i => i.ListaIntegracoesDaContaAPagar(1)).Returns(new List<IntegracaoDeNotaFiscalDeFornecedorBO> { new IntegracaoDeNotaFiscalDeFornecedorBO { IdNotaFiscal = 10 } });
			var clientes = repo.Em(r => r.ClientesFornecedores);
			clientes.Setup(c => c.ListaClientesFornecedores()).Returns(new List<ClienteFornecedorBO> { new ClienteFornecedorBO { Id = 7, IsCliente = true, NomeFantasia = "CLI", Nome = "Cliente SA" } });
			clientes.Setup(c => c.Consulta(4)).Returns(new ClienteFornecedorBO { Nome = "Oficina" });
			var nota = new NotaFiscalDeCompraBO { Id = 10, Repositorio = repo.Object, ValorLiquido = 100m, NumeroNotaFiscal = 123, DataDeEmissao = new DateTime(2024, 5, 2), IdFornecedor = 4 };
			nota.AdicionaItem(new NotaFiscalDeCompraBO.Item { ValorDesconto = 6m, IdItemDeOrdemDeCompra = 1 });
			repo.Em(r => r.NotasFiscaisDeCompra).Setup(n => n.ListaNotas(It.IsAny<IEnumerable<int>>())).Returns(new List<NotaFiscalDeCompraBO> { nota });
			// The second entry is marked "Cancelado" and worth 9.00. The expected 3.05 = 6.00 −
			// 2.95 holds only if that cancelled amount is left out of what counts as already
			// billed.
			var existentes = jaFaturado == null ? new List<FaturavelBO>() : new List<FaturavelBO> { new FaturavelBO { IdOrigem = 10, ValorTotal = 2.95m, Descricao = jaFaturado }, new FaturavelBO { IdOrigem = 10, ValorTotal = 9m, Descricao = "x", Situacao = "Cancelado" } };
			repo.Em(r => r.Faturaveis).Setup(f => f.ListaFaturaveisDasOrigens("Rebate sobre nota fiscal", It.IsAny<IEnumerable<int>>())).Returns(existentes);
			repo.Em(r => r.PagamentosDeTitulos).Setup(p => p.ListaPagamentosDoTitulo(1)).Returns(new List<PagamentoDeTituloBO> { new PagamentoDeTituloBO { DataPagamento = new DateTime(2024, 6, 3) } });
			// Only payable 1 gets integrations, invoice data and payments from the mocks. The
			// single-result assertion below therefore expects payable 2 to produce nothing.
			var contas = new[]
			{
				new ContaAPagarBO { Id = 1, Repositorio = repo.Object, ValorPrincipal = 100m, NumeroParcela = "1/2", NumeroDoPedido = "OS-5", Tag1 = "CLI", IdEmpresa = 2, IdFornecedor = 3 },
				new ContaAPagarBO { Id = 2, ValorPrincipal = 100m },
			};

			var faturaveis = new FaturavelDeRebateService(repo.Object).GeraFaturaveis(contas);

			if (esperado == null) { Assert.Empty(faturaveis); return; }
			var faturavel = Assert.Single(faturaveis);
			Assert.Equal((decimal)esperado, faturavel.ValorTotal);
			// IdCliente 7 is the customer whose NomeFantasia equals Tag1 "CLI". IdEmpresa 2 and
			// IdSacado 3 come from the payable, and IdOrigem 10 is the invoice id. The billable
			// starts out awaiting authorization.
			Assert.Equal((7, 2, 10, 3, "Rebate sobre nota fiscal", "Aguardando autorização"), (faturavel.IdCliente, faturavel.IdEmpresa, faturavel.IdOrigem, faturavel.IdSacado, faturavel.Origem, faturavel.Situacao));
			// The description joins the installment, the NF number and the supplier name looked up
			// by the invoice's IdFornecedor 4. It then adds the emission date, the order number,
			// the customer's Nome and the first payment's date, with dates written as dd/MM/yyyy.
			Assert.Equal("Taxa administrativa parcela 1/2 referente à NF 123 de Oficina emitida em 02/05/2024 para atendimento à ordem de serviço OS-5 de Cliente SA quitada em 03/06/2024.", faturavel.Descricao);
		}

		[Fact]
		public void C4_78_cliente_do_rebate_inexistente_lanca()
		{
			var repo = new Mock<IRepositorio>();
			var integracoes = repo.Em(r => r.IntegracoesDeNotasFiscaisDeFornecedores);
			integracoes.Setup(i => i.ListaIntegracoesDasContasAPagar(It.IsAny<List<int>>())).Returns(new List<IntegracaoDeNotaFiscalDeFornecedor> { new IntegracaoDeNotaFiscalDeFornecedor { IdObjeto = 1, IdNotaFiscal = 10 } });
			integracoes.Setup(i => i.ListaIntegracoesDaContaAPagar(1)).Returns(new List<IntegracaoDeNotaFiscalDeFornecedorBO>());
			repo.Em(r => r.ClientesFornecedores).Setup(c => c.ListaClientesFornecedores()).Returns(new List<ClienteFornecedorBO>());
			var nota = new NotaFiscalDeCompraBO { Id = 10 };
			nota.AdicionaItem(new NotaFiscalDeCompraBO.Item { ValorDesconto = 6m, IdItemDeOrdemDeCompra = 1 });
			repo.Em(r => r.NotasFiscaisDeCompra).Setup(n => n.ListaNotas(It.IsAny<IEnumerable<int>>())).Returns(new List<NotaFiscalDeCompraBO> { nota });
			repo.Em(r => r.Faturaveis).Setup(f => f.ListaFaturaveisDasOrigens(It.IsAny<string>(), It.IsAny<IEnumerable<int>>())).Returns(new List<FaturavelBO>());
			var conta = new ContaAPagarBO { Id = 1, Repositorio = repo.Object, ValorPrincipal = 1m, Tag1 = "X" };

			// The customer list is empty, so no customer matches Tag1 "X". The service is expected
			// to throw a plain Exception naming that fantasy name.
			Assert.Equal("Cliente com nome fantasia X não encontrado!", Assert.Throws<Exception>(() => new FaturavelDeRebateService(repo.Object).GeraFaturaveis(new[] { conta })).Message);
		}
	}
}
