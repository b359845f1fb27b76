/*
 * Tests the maintenance, herd-movement and transfer business objects through their Atualiza and
 * Valida methods. Each test checks three things: DTO fields copied onto the BO, child items
 * replaced or merged, and the parent id pushed down to the children, including after a later Id
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Imobilizado;
using Domain.Pecuaria;
using Xunit;

namespace Domain.Tests.C4a
{
	public class PecuariaEImobilizadoTests
	{
		[Fact]
		public void C4_15_atualiza_manutencao_de_ativo_fixo_e_itens()
		{
			// The "antigo" item exists only to show that Atualiza replaces the item list rather
			// than appending to it.
			var manutencao = new ManutencaoDeAtivoFixoBO { Id = 4 };
			manutencao.AdicionaItem(new ManutencaoDeAtivoFixoBO.Item { Descricao = "antigo" });
			manutencao.Atualiza(new ManutencaoDeAtivoFixoDTO { DataReferencia = new DateTime(2024, 6, 1), HorimetroOdometro = 1500, IdAnoAgricola = 2, Notas = "revisão", Tipo = "Corretiva",
				ItemDeImobilizado = new ItemDeImobilizadoDTO { Id = 30 }, Fornecedor = null,
				Itens = new List<ManutencaoDeAtivoFixoDTO.Item> { new ManutencaoDeAtivoFixoDTO.Item { Descricao = "filtro", Quantidade = 2, Unidade = "UN", Valor = 80 }, new ManutencaoDeAtivoFixoDTO.Item { Descricao = "óleo", Quantidade = 15, Unidade = "L", Valor = 300 } } });

			Assert.Equal(new[] { "filtro", "óleo" }, manutencao.Itens.Select(i => i.Descricao));
			Assert.All(manutencao.Itens, i => Assert.Equal(4, i.IdManutencao));
			Assert.Equal(30, manutencao.IdItemDeImobilizado);
			// A null Fornecedor in the DTO leaves IdFornecedor null.
			Assert.Null(manutencao.IdFornecedor);
			Assert.Equal(1500, manutencao.HorimetroOdometro);
			Assert.Equal("Corretiva", manutencao.Tipo);

			// Changing the parent Id afterwards must propagate to items that are already attached.
			manutencao.Id = 5;
			Assert.All(manutencao.Itens, i => Assert.Equal(5, i.IdManutencao));
			manutencao.RemoveItens(manutencao.Itens.Take(1).ToList());
			Assert.Equal("óleo", manutencao.Itens.Single().Descricao);
		}

		/// <summary>
		/// The item Id is derived as idAnimal - 100, so animal 101 gives item Id 1. The animal code
		/// is "B" followed by the animal id.
		/// </summary>
		static MovimentoDeRebanhoDTO.Item ItemDTO(int idAnimal, decimal peso) =>
			new MovimentoDeRebanhoDTO.Item { Id = idAnimal - 100, Animal = new AnimalDTO { Id = idAnimal, Codigo = "B" + idAnimal, Categoria = "Bezerro", IdRaca = 3, Procedencia = "Compra" }, Peso = peso, Valor = 2000, Idade = 8 };

		[Fact]
		public void C4_17_atualiza_entrada_criando_animais()
		{
			// Movement type 2 is an entry, so Atualiza also creates the Animal objects described
			// in the DTO items.
			var movimento = new MovimentoDeRebanhoBO();
			movimento.Atualiza(new MovimentoDeRebanhoDTO { Data = new DateTime(2024, 2, 1), Id = 0, IdLocal = 5, IdTipoDeMovimento = 2, NumeroDaGTA = "GTA1", PrecoUnitario = 12,
				Itens = new List<MovimentoDeRebanhoDTO.Item> { ItemDTO(101, 210), ItemDTO(102, 198) } });

			Assert.True(movimento.IsEntrada);
			Assert.Equal(new[] { 101, 102 }, movimento.IdsDosAnimaisMovimentados);
			Assert.Equal(new[] { "B101", "B102" }, movimento.Animais.Select(a => a.Codigo));
			Assert.Equal(3, movimento.Animais[0].IdRaca);
			Assert.True(movimento.Contem(102));
			Assert.False(movimento.Contem(103));
			// The date given in the DTO is stored with Kind Utc.
			Assert.Equal(DateTimeKind.Utc, movimento.Data.Kind);

			// Switching to type 3 turns it into an exit, which clears Animais. The item for animal
			// 101 keeps the DTO item's Id 1 and takes the new weight 215.
			movimento.Atualiza(new MovimentoDeRebanhoDTO { Data = new DateTime(2024, 2, 1), IdLocal = 5, IdTipoDeMovimento = 3, Itens = new List<MovimentoDeRebanhoDTO.Item> { ItemDTO(101, 215) } });
			Assert.True(movimento.IsSaida);
			Assert.Empty(movimento.Animais);
			Assert.Equal(215m, movimento.Itens.Single().Peso);
			Assert.Equal(1, movimento.Itens.Single().Id);
		}

		/// <summary>
		/// For a transfer, an exit (type 3) is placed at the origin local 10 and an entry (type 2)
		/// at the destination local 20.
		/// </summary>
		[Theory]
		[InlineData(3, 10)]
		[InlineData(2, 20)]
		public void C4_18_lado_da_transferencia_define_o_local(int idTipo, int idLocal)
		{
			var movimento = new MovimentoDeRebanhoBO { Id = 9, IdTipoDeMovimento = idTipo };
			var existente = new MovimentoDeRebanhoBO.Item { IdAnimal = 101, Observacoes = "manca" };
			// The existing item for animal 101 must be reused, not replaced. The test checks this
			// by reference and by its updated weight.
			movimento.AdicionaItem(existente);

			movimento.Atualiza(new TransferenciaDeAnimaisDTO { Data = new DateTime(2024, 2, 1), IdLocalDeOrigem = 10, IdLocalDeDestino = 20, NumeroDaGTA = "GTA2", NumeroDocumento = "T-1",
				Itens = new List<TransferenciaDeAnimaisDTO.Item> { new TransferenciaDeAnimaisDTO.Item { IdAnimal = 101, Peso = 230 }, new TransferenciaDeAnimaisDTO.Item { IdAnimal = 102, Peso = 190 } } });

			Assert.Equal(idLocal, movimento.IdLocal);
			Assert.Equal("GTA2", movimento.NumeroDaGTA);
			Assert.Same(existente, movimento.Itens[0]);
			Assert.Equal(230m, existente.Peso);
			Assert.Equal(new[] { 9, 9 }, movimento.Itens.Select(i => i.IdMovimento));
		}

		[Fact]
		public void C4_19_valida_movimento_itens_e_animais()
		{
			// An empty movement dated tomorrow collects all four errors into one exception, in
			// this order, joined by newlines.
			var vazio = new MovimentoDeRebanhoBO { Data = DateTime.Today.AddDays(1) };
			Assert.Equal(new[] { "A data está no futuro!", "Tipo de movimento não informado!", "Local não informado!", "Não constam os animais movimentados!" },
				Assert.Throws<Exception>(() => vazio.Valida()).Message.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));

			var movimento = new MovimentoDeRebanhoBO();
			movimento.Atualiza(new MovimentoDeRebanhoDTO { Data = new DateTime(2024, 2, 1), IdLocal = 5, IdTipoDeMovimento = 2, Itens = new List<MovimentoDeRebanhoDTO.Item> { ItemDTO(101, 0), ItemDTO(102, 0) } });
			movimento.Animais[1].IdRaca = 0;
			// Both items lack a weight, but the weight error appears once. Only the second animal
			// lacks a breed.
			Assert.Equal(new[] { "Peso não informado!", "Raça não informada!" }, Assert.Throws<Exception>(() => movimento.Valida()).Message.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));

			// After the weights and breed are filled in, Valida must not throw.
			movimento.Itens.ForEach(i => i.Peso = 200);
			movimento.Animais[1].IdRaca = 3;
			movimento.Valida();
		}
	}
}
