/*
 * Tests for the stock card. Recalcula walks the rows in order, keeping running quantity and value
 * balances. It revalues outgoing rows of some origins at average cost and emits an event for each
 * one whose value changed. ValidaSaldos rejects a negative quantity or value unless
 * ESTOQUE_NEGATIVO is set. MovimentosDeEstoque exposes only new or altered rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Administracao;
using Domain.Estoques;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class FichaDeEstoqueBOTests
	{
		/// <summary>
		/// ValorOriginalMovimento starts equal to ValorMovimento, so a row counts as altered only
		/// when a test changes one of them. Id 0 marks a new row.
		/// </summary>
		static FichaDeEstoqueBO.Item L(int id, int dia, string natureza, decimal qtd, decimal valor, string origem = "NotaFiscal", int idOrigem = 0) =>
			new FichaDeEstoqueBO.Item { Id = id, DataReferencia = D(2024, 1, dia), Natureza = natureza, QuantidadeMovimento = qtd, ValorMovimento = valor, ValorOriginalMovimento = valor, Origem = origem, IdOrigem = idOrigem };

		/// <summary>
		/// The card starts with 10 units worth 100, an average of 10. Item 5 and location 3 supply
		/// the names used in error messages, and user 9 is the session user stamped on events.
		/// </summary>
		static FichaDeEstoqueBO Ficha(bool negativo, params FichaDeEstoqueBO.Item[] itens)
		{
			var repo = Repo();
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsBool("ESTOQUE_NEGATIVO")).Returns(negativo);
			repo.M(r => r.Usuarios).Setup(u => u.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 9 });
			repo.M(r => r.ItensDeEstoque).Setup(i => i.Consulta(5)).Returns(new ItemDeEstoqueBO { Nome = "Ureia" });
			repo.M(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(3)).Returns(new LocalDeArmazenagemBO { Nome = "Silo" });
			return new FichaDeEstoqueBO { Repositorio = repo.Object, IdItemDeEstoque = 5, IdLocalDeArmazenagem = 3, QuantidadeInicial = 10, ValorInicial = 100, Itens = itens.ToList() };
		}

		[Fact]
		public void C2_01_recalcula_saldos_e_custo_medio_e_avisa_saidas_com_valor_alterado()
		{
			// Trace: 10/100, then the entry of 10 for 300 gives 20/400 at an average of 20. The
			// AplicacaoDeInsumos exit of 5 is revalued to 5×20 = 100, leaving 15/300. The
			// ConsumoDeRacao exit of 15 becomes 15×20 = 300, leaving 0/0.
			var ficha = Ficha(false, L(0, 2, "ENTRADA", 10, 300), L(7, 3, "SAIDA", 5, 50, "AplicacaoDeInsumos", 70), L(8, 4, "SAIDA", 15, 1, "ConsumoDeRacao"));

			List<Domain.Evento.EventoBO> eventos = ficha.Recalcula();

			Assert.Equal(new[] { 20m, 15m, 0m }, ficha.Itens.Select(i => i.QuantidadeSaldo));
			Assert.Equal(new[] { 400m, 300m, 0m }, ficha.Itens.Select(i => i.ValorSaldo));
			Assert.Equal(100m, ficha.Itens[1].ValorMovimento);
			Assert.Equal(300m, ficha.Itens[2].ValorMovimento);
			// The events carry the row ids 7 and 8 as IdOrigem, not the rows' own IdOrigem values.
			Assert.Equal(new[] { 7, 8 }, eventos.Select(e => e.IdOrigem));
			Assert.Equal("ValorDeSaidaDeEstoqueAlterado", eventos[0].Classe);
			Assert.Contains("\"NovoValor\":100", eventos[0].Dados);
			Assert.Equal(9, eventos[0].IdUsuario);

			// A later CalculaSaldos keeps the revalued amounts.
			ficha.CalculaSaldos();
			Assert.Equal(0m, ficha.Itens.Last().ValorSaldo);
		}

		[Fact]
		public void C2_01_saida_de_outra_origem_mantem_o_valor_e_saldo_negativo_so_passa_com_o_parametro()
		{
			// A NotaFiscal exit of 12 from 10 units drives the quantity negative. Only
			// ESTOQUE_NEGATIVO lets this through.
			var ficha = Ficha(false, L(1, 2, "SAIDA", 12, 10));
			PtBr(() => Assert.Equal("Quantidade insuficiente de Ureia em Silo no dia 02/01/2024!", Assert.Throws<Exception>(() => ficha.Recalcula()).Message));

			ficha = Ficha(true, L(1, 2, "SAIDA", 12, 10));
			Assert.Empty(ficha.Recalcula());
			// This origin is not revalued, so its value 10 stays, no event is raised, and the
			// balance is 100-10 = 90.
			Assert.Equal(90m, ficha.Itens[0].ValorSaldo);
		}

		[Theory]
		[InlineData(11, 50, "Quantidade")]
		[InlineData(5, 150, "Valor")]
		public void C2_02_valida_saldos_recusa_quantidade_ou_valor_negativo(decimal qtd, decimal valor, string falta)
		{
			var ficha = Ficha(false, L(1, 2, "SAIDA", qtd, valor));
			ficha.CalculaSaldos();
			PtBr(() => Assert.Equal($"{falta} insuficiente de Ureia em Silo no dia 02/01/2024!", Assert.Throws<Exception>(() => ficha.ValidaSaldos()).Message));
			// The same rows pass once negative stock is allowed.
			Ficha(true, ficha.Itens.ToArray()).ValidaSaldos();
		}

		[Fact]
		public void C2_03_movimentos_so_das_linhas_novas_ou_alteradas_e_busca_por_origem()
		{
			// Row 0 is new, and row 6 is altered because its value changed from 20 to 25. Row 7 is
			// unchanged, so it produces no movement.
			var nova = L(0, 2, "ENTRADA", 4, 40, "Nota", 1);
			var alterada = L(6, 3, "SAIDA", 2, 20, "OS", 2);
			alterada.ValorMovimento = 25;
			var ficha = Ficha(false, nova, alterada, L(7, 4, "SAIDA", 1, 10, "OS", 3));
			ficha.CalculaSaldos();

			var movimentos = ficha.MovimentosDeEstoque;

			Assert.Equal(new[] { 0, 6 }, movimentos.Select(m => m.Id));
			Assert.Equal(25m, movimentos[1].Valor);
			// The movement's IdItem is the card's stock item 5.
			Assert.Equal(5, movimentos[0].IdItem);
			movimentos[0].Id = 44;
			// Setting the movement's id writes it back to the row it came from.
			Assert.Equal(44, nova.Id);

			// RecuperaItem and RemoveItem find a row by origin and origin id.
			Assert.Same(alterada, ficha.RecuperaItem("OS", 2));
			ficha.RemoveItem("OS", 2);
			ficha.RemoveItem(nova);
			Assert.Equal(new[] { 7 }, ficha.Itens.Select(i => i.Id));
		}
	}
}
