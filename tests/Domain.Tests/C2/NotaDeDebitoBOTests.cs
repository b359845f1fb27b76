/*
 * Tests debit notes: updating items by Id from DTOs, editing and deleting items, collecting
 * reimbursable expenses from payables, cash movements and purchase invoices, and posting the note.
 * Nota builds note 7 for company 1 and client 5, issued 02/05/2024. ItemDTO gives each item the
 * description "D" plus its Id and the origin Manual by default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using Domain.Compras;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.Servicos;
using Domain.Vendas;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class NotaDeDebitoBOTests
	{
		readonly Mock<IRepositorio> repo = Repo().Contabil();

		NotaDeDebitoBO Nota(params NotaDeDebitoDTO.Item[] itens)
		{
			var nota = new NotaDeDebitoBO { Repositorio = repo.Object };
			nota.Atualiza(new NotaDeDebitoDTO { Id = 7, IdEmpresa = 1, IdCliente = 5, IdContaCredito = 410, DataDeEmissao = D(2024, 5, 2), Itens = itens.ToList() });
			return nota;
		}

		static NotaDeDebitoDTO.Item ItemDTO(int id, decimal valor, string origem = "Manual", int idOrigem = 0) => new NotaDeDebitoDTO.Item { Id = id, Valor = valor, Origem = origem, IdOrigem = idOrigem, Descricao = "D" + id };

		[Fact]
		public void C2_58_atualiza_a_nota_reaproveitando_itens_edita_item_e_exclui_por_id()
		{
			var nota = Nota(ItemDTO(1, 10), ItemDTO(2, 20));
			var primeiro = nota.Itens[0];
			nota.Atualiza(new NotaDeDebitoDTO { Id = 7, IdCliente = 5, Itens = new List<NotaDeDebitoDTO.Item> { ItemDTO(1, 15), ItemDTO(3, 30) } });
			// Item 1 is reused and revalued to 15, item 2 is dropped and item 3 is added, giving
			// 15 + 30 = 45.
			Assert.Same(primeiro, nota.Itens[0]);
			Assert.Equal((45m, 7), (nota.ValorTotal, primeiro.IdNota));

			// An item with Id 0 is added: 45 + 5 = 50 across three items.
			var novo = nota.Atualiza(ItemDTO(0, 5));
			Assert.Equal((50m, 3), (nota.ValorTotal, nota.Itens.Count));
			Assert.Equal(8m, nota.Atualiza(ItemDTO(3, 8)).Valor);
			Assert.Equal("Item não encontrado na nota de débito!", Assert.Throws<Exception>(() => nota.Atualiza(ItemDTO(9, 1))).Message);

			var clone = primeiro.Clona();
			Assert.Equal((15m, "D1", 7), (clone.Valor, clone.Descricao, clone.IdNota));
			// The failing call removes nothing, since item 1 is still there for the next deletion.
			Assert.Equal("Um ou mais itens da nota de débito 7 não foram encontrados!", Assert.Throws<Exception>(() => nota.ExcluiItens(new[] { 1, 9 })).Message);
			nota.ExcluiItens(new[] { 1, 3 });
			Assert.Same(novo, Assert.Single(nota.Itens));
			nota.Atualiza(ItemDTO(0, 6));
			// Two Id-less items replace the earlier unsaved ones rather than add to them, so the
			// total stays at 5 + 6 = 11.
			nota.Atualiza(new NotaDeDebitoDTO { Id = 7, Itens = new List<NotaDeDebitoDTO.Item> { ItemDTO(0, 5), ItemDTO(0, 6) } });
			Assert.Equal(11m, nota.ValorTotal);
		}

		[Fact]
		public void C2_59_lanca_e_exclui_despesas_a_reembolsar_de_cada_origem()
		{
			repo.M(r => r.ContasContabeis).Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR")).Returns(new ContaContabilBO { Id = 150 });
			var nota = Nota(ItemDTO(1, 10, "Conta a Pagar", 60));

			var lancamento = new LancamentoContabilDTO { Historico = "DESPESA DE VIAGEM", Partidas = new BindingList<LancamentoContabilDTO.Partida>
			{
				new LancamentoContabilDTO.Partida { IdContaContabil = 150, ValorDebito = 70 }, new LancamentoContabilDTO.Partida { IdContaContabil = 150, ValorDebito = 5 }, new LancamentoContabilDTO.Partida { IdContaContabil = 210, ValorCredito = 75 }
			} };
			// The payable's value is the sum of its debits on reimbursable account 150 (70 + 5 =
			// 75). It replaces the item with the same origin and Id, and its description is the
			// entry's history.
			nota.LancaDespesaAReembolsar(new Domain.entity.ContaAPagar { Id = 60, IdFornecedor = 3, NumeroDocumento = "NF1", DataEmissao = D(2024, 4, 1), LancamentoContabil = lancamento });
			var item = Assert.Single(nota.Itens);
			Assert.Equal((75m, "DESPESA DE VIAGEM", 3, D(2024, 4, 1)), (item.Valor, item.Descricao, item.IdFornecedor.Value, item.DataDoDocumento));

			var movimentoContabil = new LancamentoContabilBO();
			movimentoContabil.AdicionaPartida(new LancamentoContabilBO.Partida { IdContaContabil = 150, ValorDebito = 40 });
			// The cash movement adds its 40 debit on account 150, with no supplier.
			nota.LancaDespesaAReembolsar(new MovimentacaoFinanceiraBO { Id = 70, Descricao = "TAXI", LancamentoContabil = movimentoContabil });
			repo.M(r => r.ClientesFornecedores).Setup(c => c.Consulta(3)).Returns(new ClienteFornecedorBO { Nome = "HOTEL" });
			repo.M(r => r.LancamentosContabeis).Setup(l => l.Consulta("NotaFiscalDeFornecedor", 80)).Returns(new LancamentoContabilBO { Historico = "HOSPEDAGEM" });
			// The purchase invoice uses its net value 300, the supplier's name, its number, and
			// the history of its supplier-invoice ledger entry 80.
			nota.LancaDespesaAReembolsar(new NotaFiscalDeCompraBO { Id = 80, Repositorio = repo.Object, IdFornecedor = 3, IdTipoDeEntrada = 4, ValorLiquido = 300, NumeroNotaFiscal = 55 });
			Assert.Equal(new[] { ("Conta a Pagar", 75m, (int?)3), ("Movimentação Financeira", 40m, null), ("Nota Fiscal", 300m, 3) }, nota.Itens.Select(i => (i.Origem, i.Valor, i.IdFornecedor)));
			Assert.Equal(("HOTEL", "55", "HOSPEDAGEM"), (nota.Itens[2].NomeDoFornecedor, nota.Itens[2].NumeroDoDocumento, nota.Itens[2].Descricao));
			// Sending movement 70 again with no debit on account 150 removes its item.
			nota.LancaDespesaAReembolsar(new MovimentacaoFinanceiraBO { Id = 70, LancamentoContabil = new LancamentoContabilBO() });
			Assert.Equal(2, nota.Itens.Count);

			nota.ExcluiDespesaAReembolsar("Movimentação Financeira", 70);
			// Deleting an origin that is already gone changes nothing and raises no error.
			Assert.Equal(2, nota.Itens.Count);
			nota.LancaDespesaAReembolsar(new MovimentacaoFinanceiraBO { Id = 71 });
			// Movement 71 adds nothing, and payable 60 with no partidas removes its item, leaving
			// only the invoice.
			nota.LancaDespesaAReembolsar(new Domain.entity.ContaAPagar { Id = 60, LancamentoContabil = new LancamentoContabilDTO { Partidas = new BindingList<LancamentoContabilDTO.Partida>() } });
			Assert.Equal("Nota Fiscal", Assert.Single(nota.Itens).Origem);
			repo.M(r => r.Faturas).Setup(f => f.ConsultaFaturaDeNotaDeDebito(7)).Returns(new FaturaBO());
			var faturada = Nota(ItemDTO(1, 10, "Nota Fiscal", 80));
			// Once note 7 has an invoice, deleting or adding an expense throws, even when the
			// argument is empty.
			Assert.Equal("Nota de débito 7 já faturada!", Assert.Throws<Exception>(() => faturada.ExcluiDespesaAReembolsar("Nota Fiscal", 80)).Message);
			Assert.Equal("Nota de débito já faturada!", Assert.Throws<Exception>(() => faturada.LancaDespesaAReembolsar(new NotaFiscalDeCompraBO())).Message);
			Assert.Equal("Nota de débito já faturada!", Assert.Throws<Exception>(() => faturada.LancaDespesaAReembolsar(new MovimentacaoFinanceiraBO())).Message);
		}

		[Fact]
		public void C2_60_debita_o_cliente_e_credita_a_conta_da_nota_criando_o_ano_se_preciso()
		{
			var novoAno = new AnoAgricolaBO { Ativo = true };
			// The year for the issue date is looked up or created, and saving it sets the Id 2024
			// that the entry then carries.
			repo.M(r => r.AnosAgricolas).Setup(a => a.ConsultaOuCriaAno(D(2024, 5, 2))).Returns(novoAno);
			repo.M(r => r.AnosAgricolas).Setup(a => a.SalvaAno(novoAno)).Callback(() => novoAno.Id = 2024);
			repo.M(r => r.ClientesFornecedores).Setup(c => c.Consulta(5)).Returns(new ClienteFornecedorBO { Nome = "COOPERATIVA", IdContaCliente = 120 });
			repo.M(r => r.CentrosDeCustos).Setup(c => c.Consulta(540)).Returns(new CentroDeCustoBO { Id = 540, IdUnidade = 54 });
			var nota = Nota(ItemDTO(1, 10), ItemDTO(2, 20.5m));
			nota.IdCentroDeCusto = 540;
			nota.IdContaCredito = 510;

			var lancamento = nota.Contabiliza();

			// The client's account 120 is debited with 10 + 20.5 = 30.5. The note's credit account
			// 510 is credited on centro 540, whose unit 54 goes onto the credit.
			Assert.Equal(("D120/=30.5 C510/540=30.5", "REEMBOLSO DE DESPESAS DO CLIENTE COOPERATIVA", "Nota de Débito 7", 2024), (lancamento.Partidas(), lancamento.Historico, lancamento.NumeroDocumento, lancamento.IdAnoAgricola));
			Assert.Equal(54, lancamento.Creditos[0].IdUnidadeDeNegocios);
			repo.Verify(r => r.SubmitChanges());
			// The reference period defaults to today and does not consider the start date.
			Assert.Equal((DateTime.Today, false), (nota.PeriodoDeReferencia.DataInicial, nota.PeriodoDeReferencia.ConsiderarDataInicial));
		}
	}
}
