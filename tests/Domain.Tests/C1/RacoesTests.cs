/*
 * Tests the feed-related business objects: the assembler that builds a sensitivity grade over
 * every ordered pair of feed categories, the grade's update from a DTO and its link to its
 * sensibilidades, and the link between a feed order and its items. Repositories come from
 * Repos.Novo, and lookups not set up there are expected to fail with a "não encontrada" message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Racoes;
using Xunit;
using Sensibilidade = DataTransfer.DTO.GradeDeSensibilidadeDTO.SensibilidadeDTO;

namespace Domain.Tests.C1
{
	public class RacoesTests
	{
		/// <summary>
		/// Ids follow the argument order starting at 1, so the same names in two calls get matching
		/// ids.
		/// </summary>
		static List<CategoriaDeRacaoBO> Categorias(params string[] nomes) => nomes.Select((n, i) => new CategoriaDeRacaoBO { Id = i + 1, Nome = n }).ToList();

		[Fact]
		public void C1_25_Assemble_cria_todos_os_pares_e_a_versao_seguinte_mantem_as_marcas()
		{
			// Two categories yield 2 × 2 = 4 ordered pairs, self-pairs included, grouped by
			// anterior category, and in a first version all are marked as needing line cleaning.
			var grade = new GradeDeSensibilidadeAssembler().Assemble(Categorias("INICIAL", "CRESCIMENTO"), "ana");
			Assert.Equal(new object[] { true, 1, "ana", 4 }, new object[] { grade.IsAtiva, grade.NumeroDaVersao, grade.NomeDoUsuarioCriador, grade.Sensibilidades.Count });
			Assert.Equal(new[] { "INICIAL>INICIAL", "INICIAL>CRESCIMENTO", "CRESCIMENTO>INICIAL", "CRESCIMENTO>CRESCIMENTO" }, grade.Sensibilidades.Select(s => s.CategoriaAnterior.Nome + ">" + s.CategoriaSeguinte.Nome));
			Assert.All(grade.Sensibilidades, s => Assert.True(s.IsExigeLimpezaDeLinha));

			var repo = Repos.Novo();
			// The original grade resolves its categories through the repository, so ids 1 and 2
			// must be set up.
			foreach (var c in Categorias("INICIAL", "CRESCIMENTO"))
				repo.Setup(r => r.CategoriasDeRacoes.ConsultaCategoria(c.Id)).Returns(c);
			var original = new GradeDeSensibilidadeBO { NumeroDaVersao = 3, Repositorio = repo.Object };
			original.AdicionaSensibilidades(new[] {
				new GradeDeSensibilidadeBO.SensibilidadeBO { IdCategoriaAnterior = 1, IdCategoriaSeguinte = 2, IsExigeLimpezaDeLinha = true },
				new GradeDeSensibilidadeBO.SensibilidadeBO { IdCategoriaAnterior = 2, IdCategoriaSeguinte = 1, IsExigeLimpezaDeLinha = false } });

			// From version 3 the new grade becomes 4 and holds 3 × 3 = 9 pairs. Only the pair
			// marked true in the original stays marked, so 2>1, the self-pairs and every pair with
			// MEDICADA come out false.
			var nova = new GradeDeSensibilidadeAssembler().Assemble(Categorias("INICIAL", "CRESCIMENTO", "MEDICADA"), original, "bia");

			Assert.Equal(new object[] { 4, "bia", 9 }, new object[] { nova.NumeroDaVersao, nova.NomeDoUsuarioCriador, nova.Sensibilidades.Count });
			Assert.Equal(new[] { "INICIAL>CRESCIMENTO" }, nova.Sensibilidades.Where(s => s.IsExigeLimpezaDeLinha).Select(s => s.CategoriaAnterior.Nome + ">" + s.CategoriaSeguinte.Nome));
		}

		[Fact]
		public void C1_26_Atualiza_refaz_as_sensibilidades_ligadas_a_grade()
		{
			var grade = new GradeDeSensibilidadeBO();
			var antiga = new GradeDeSensibilidadeBO.SensibilidadeBO();
			grade.AdicionaSensibilidade(antiga);
			var nomes = Fakes.Notificacoes(grade);
			// The old sensibilidade is dropped and the DTO's single one takes its place, with its
			// category ids read from the nested CategoriaDTO objects.
			grade.Atualiza(new GradeDeSensibilidadeDTO { DataEHoraDeCriacao = new DateTime(2024, 1, 1), IsAtiva = true, NomeDoUsuarioCriador = "ana", NumeroDaVersao = 2,
				Sensibilidades = new List<Sensibilidade> { new Sensibilidade { Id = 5, IdGrade = 8, IsExigeLimpezaDeLinha = true,
					CategoriaAnterior = new GradeDeSensibilidadeDTO.CategoriaDTO { Id = 1 }, CategoriaSeguinte = new GradeDeSensibilidadeDTO.CategoriaDTO { Id = 2 } } } });

			Assert.Equal(new object[] { new DateTime(2024, 1, 1), true, "ana", 2 }, new object[] { grade.DataEHoraDeCriacao, grade.IsAtiva, grade.NomeDoUsuarioCriador, grade.NumeroDaVersao });
			var s = Assert.Single(grade.Sensibilidades);
			Assert.Equal(new object[] { 5, 1, 2, 8, true }, new object[] { s.Id, s.IdCategoriaAnterior, s.IdCategoriaSeguinte, s.IdGrade, s.IsExigeLimpezaDeLinha });
			// Atualiza is expected to raise a change notification naming NumeroDaVersao.
			Assert.Contains("NumeroDaVersao", nomes);

			var repo = Repos.Novo();
			// Setting the grade Id and repository reaches only the sensibilidades still attached;
			// the one replaced by Atualiza keeps IdGrade 0.
			grade.Id = 9;
			grade.Repositorio = repo.Object;
			Assert.Equal(new[] { 9, 0 }, new[] { s.IdGrade, antiga.IdGrade });
			// Category 1 is not set up in this repository, so reading CategoriaAnterior throws.
			Assert.Equal("Categoria 1 não encontrada!", Assert.Throws<Exception>(() => s.CategoriaAnterior).Message);
			grade.RemoveSensibilidade(s);
			Assert.Empty(grade.Sensibilidades);
		}

		[Fact]
		public void C1_27_itens_do_pedido_seguem_o_id_do_pedido()
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.Granjas.ConsultaGranja(4)).Returns(new GranjaBO { Id = 4 });
			// Items added to the order take its Id. After an item is removed it keeps the last Id
			// it got (3), while the remaining one follows the change to 6.
			var pedido = new PedidoDeRacaoBO { Id = 3, IdGranja = 4, Repositorio = repo.Object };
			var i1 = new PedidoDeRacaoBO.Item { Id = 10 };
			var i2 = new PedidoDeRacaoBO.Item { Id = 11 };
			pedido.AdicionaItens(new[] { i1, i2 });
			Assert.Equal(new[] { 3, 3 }, new[] { i1.IdPedido, i2.IdPedido });
			Assert.True(pedido.Contains(11));

			pedido.RemoveItem(i2);
			pedido.Id = 6;
			Assert.Equal(new[] { 6, 3 }, new[] { i1.IdPedido, i2.IdPedido });
			Assert.False(pedido.Contains(11));
			Assert.Equal(4, pedido.Granja.Id);
			pedido.IdGranja = 5;
			Assert.Equal("Granja 5 não encontrada!", Assert.Throws<Exception>(() => pedido.Granja).Message);
			pedido.RemoveItens();
			Assert.Empty(pedido.Itens);
		}
	}
}
