/*
 * Tests ExportacaoDeDadosService, which turns the payments or receipts of a period into an export
 * record. Each item is a semicolon-separated line formatted in the current culture, and the
 * summary holds the count and the column totals. The session user from the repository becomes
 * IdUsuario.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Financeiro;
using Domain.Integracao;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class ExportacaoDeDadosServiceTests
	{
		/// <summary>
		/// Business unit 4 and this one-month period are passed as arguments and also serve as the
		/// keys of the mocked list queries.
		/// </summary>
		static readonly ParametrosDeExportacaoDeDadosDTO Parametros = new ParametrosDeExportacaoDeDadosDTO { IdUnidadeDeNegocio = 4, Periodo = new BasicPeriodoDTO { DataInicial = D(2024, 5, 1), DataFinal = D(2024, 5, 31) } };

		static Mock<IRepositorio> Repo()
		{
			var repo = new Mock<IRepositorio>();
			repo.Com(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 77 });
			return repo;
		}

		[Fact]
		public void C3_58_exporta_pagamentos_do_periodo()
		{
			using (new PtBr())
			{
				var repo = Repo();
				var contas = repo.Com(r => r.ContasAPagar);
				// Payable 30 has origin 500, which appears as the second field; payable 31 has
				// none, so that field is empty.
				contas.Setup(c => c.Consulta(30)).Returns(new ContaAPagarBO { IdOrigem = 500 });
				contas.Setup(c => c.Consulta(31)).Returns(new ContaAPagarBO());
				repo.Com(r => r.PagamentosDeTitulos1).Setup(p => p.ListaPagamentos(4, Parametros.Periodo)).Returns(new List<PagamentoDeTituloBO1>
				{
					new PagamentoDeTituloBO1 { Repositorio = repo.Object, Id = 12, IdContaAPagar = 31, DataPagamento = D(2024, 5, 20), FormaPagamento = "Pix", ValorPrincipal = 50m },
					new PagamentoDeTituloBO1 { Repositorio = repo.Object, Id = 11, IdContaAPagar = 30, DataPagamento = D(2024, 5, 10), FormaPagamento = "Cheque", NumeroCheque = "850", IdMovimentacaoFinanceira = 90, IdContaCorrente = 3, ValorPrincipal = 1234.5m, ValorDosJuros = 10m, ValorDosDescontos = 4.5m },
				});

				// The list gives payment 12 first, yet the expected sequence puts payment 11, the
				// earlier one, first.
				var exportacao = new ExportacaoDeDadosService(repo.Object).ExportaPagamentos(Parametros);

				Assert.Equal(("Pagamentos", 77, 4), (exportacao.Tipo, exportacao.IdUsuario, exportacao.IdUnidadeDeNegocio));
				Assert.Equal(new[] { 1, 2 }, exportacao.Itens.Select(i => i.Sequencia));
				Assert.Equal("11;500;10/05/2024;Cheque;850;;90;1.234,50;10,00;0,00;0,00;4,50;0,00;0,00;3", exportacao.Itens[0].Dados);
				Assert.Equal("12;;20/05/2024;Pix;;;;50,00;0,00;0,00;0,00;0,00;0,00;0,00;", exportacao.Itens[1].Dados);
				// The summary is the count followed by the totals, e.g. principal 1234,50 + 50,00
				// = 1.284,50.
				Assert.Equal("2;1.284,50;10,00;0,00;0,00;4,50;0,00;0,00", exportacao.Sumario);
				// The service must ask the payables repository to preload the pool for the unit
				// and period.
				contas.Verify(c => c.CarregaPool(4, Parametros.Periodo));
			}
		}

		[Fact]
		public void C3_59_exporta_recebimentos()
		{
			using (new PtBr())
			{
				var recebimentos = new[]
				{
					new RecebimentoDeTituloDTO { IdRecebimento = 7, IdOrigemDaContaAReceber = 40, DataRecebimento = D(2024, 5, 3), DataCredito = D(2024, 5, 4), IdContaCorrente = 3, ValorPrincipal = 1000m, ValorDaMulta = 20m },
					new RecebimentoDeTituloDTO { IdRecebimento = 8, DataRecebimento = D(2024, 5, 5), DataCredito = D(2024, 5, 5), NumeroDoCheque = "12", IdMovimentacaoFinanceira = 91, ValorPrincipal = 500m, ValorDaVariacaoCambial = -3.25m },
				};

				var exportacao = new ExportacaoDeDadosService(Repo().Object).ExportaRecebimentos(Parametros, recebimentos);

				Assert.Equal("Recebimentos", exportacao.Tipo);
				// Receipt lines end with the checking account and the credit date; empty fields
				// stand for a missing origin, cheque or account.
				Assert.Equal("7;40;03/05/2024;;;1.000,00;0,00;20,00;0,00;0,00;0,00;3;04/05/2024", exportacao.Itens[0].Dados);
				Assert.Equal("8;;05/05/2024;12;91;500,00;0,00;0,00;0,00;0,00;-3,25;;05/05/2024", exportacao.Itens[1].Dados);
				// The negative exchange variation keeps its sign in both the line and the total.
				Assert.Equal("2;1.500,00;0,00;20,00;0,00;0,00;-3,25", exportacao.Sumario);
			}
		}
	}
}
