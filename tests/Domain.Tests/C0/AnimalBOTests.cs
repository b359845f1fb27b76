/*
 * Unit tests for the animal business object. They cover copying from and comparing with an
 * AnimalDTO, required-field validation, listing and deleting an animal's movements through a Moq
 * repository, and replacing its code while keeping the old one.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Pecuaria;
using Moq;
using Xunit;

namespace Domain.Tests.C0
{
	public class AnimalBOTests
	{
		/// <summary>
		/// A fully filled DTO, used as the valid reference for Equals and Valida.
		/// </summary>
		static AnimalDTO Dto() => new AnimalDTO { Id = 0, Categoria = "Novilha", Codigo = "BR1", Codigo2 = "c2", Codigo3 = "c3", CodigoAntigo = "X", IdRaca = 4, Lote = "L1", Procedencia = "Própria" };

		[Fact]
		public void C0_13_atualiza_compara_e_valida_o_animal()
		{
			var bo = new AnimalBO();
			bo.Atualiza(Dto());
			// Equals compares against the DTO values. A different Lote alone makes it unequal, and
			// null gives false rather than an exception.
			Assert.True(bo.Equals(Dto()));
			var outro = Dto(); outro.Lote = "L2";
			Assert.False(bo.Equals(outro));
			Assert.False(bo.Equals((AnimalDTO)null));
			bo.Valida();
			// An empty animal reports all three missing fields at once, one per line. Replace
			// turns the expected CRLF into the platform's newline.
			Assert.Equal("Identificação não informada!\r\nCategoria não informada!\r\nRaça não informada!\r\n".Replace("\r\n", Environment.NewLine),
				Assert.Throws<Exception>(() => new AnimalBO().Valida()).Message);
		}

		/// <summary>
		/// Wires animal 3's movement list and breed 4, "Nelore", into the mock. The later asserts
		/// expect Id 3 to remain after Atualiza, even though Dto() carries Id 0.
		/// </summary>
		static AnimalBO ComMovimentos(Mock<Domain.interfaces.IRepositorio> repo, params MovimentosDeAnimalDTO.Item[] itens)
		{
			repo.Setup(r => r.MovimentosDeAnimais.Lista(3)).Returns(new List<MovimentosDeAnimalDTO.Item>(itens));
			repo.Setup(r => r.RacasAnimais.Consulta(4)).Returns(new RacaAnimalBO { Nome = "Nelore" });
			var bo = new AnimalBO { Id = 3 }.Com(repo);
			bo.Atualiza(Dto());
			return bo;
		}

		[Fact]
		public void C0_14_lista_e_exclui_movimentos()
		{
			var repo = Fakes.Repo();
			var entrada = new MovimentosDeAnimalDTO.Item { IdMovimento = 10, IsEntrada = true, Data = new DateTime(2024, 1, 1), NumeroDaGTA = "G1", NomeDaEmpresaGTA = "E" };
			var saidaAnterior = new MovimentosDeAnimalDTO.Item { IdMovimento = 9, IsSaida = true, Data = new DateTime(2024, 2, 1) };
			var bo = ComMovimentos(repo, entrada, saidaAnterior);

			// Movimentos combines the animal's own data, the breed name and the GTA data of the
			// entry item, along with the item count.
			var m = bo.Movimentos;
			Assert.Equal(new object[] { 3, "BR1", "Novilha", "Própria", "Nelore", "G1", "E", 2 }, new object[] { m.IdAnimal, m.CodigoDoAnimal, m.CategoriaDoAnimal, m.ProcedenciaDoAnimal, m.RacaDoAnimal, m.NumeroDaGTA, m.NomeDaEmpresaGTA, m.Itens.Count });
			// Deleting entry 10 goes ahead even though the saída is dated a month later; that
			// saída's IdMovimento 9 is below 10. The repository receives the movement id first,
			// then the animal id.
			bo.ExcluiMovimento(10);
			repo.Verify(r => r.MovimentosDeAnimais.Exclui(10, 3));
			// An id that is not in the animal's list is rejected with this message.
			Assert.Equal("O animal 3 não consta no movimento 99 ou o movimento 99 não existe!", Assert.Throws<Exception>(() => bo.ExcluiMovimento(99)).Message);
		}

		[Fact]
		public void C0_14_recusa_excluir_entrada_com_saida_posterior()
		{
			var repo = Fakes.Repo();
			// Saída 11, on the same date as entrada 10, blocks the deletion, and Exclui is never
			// called.
			var bo = ComMovimentos(repo, new MovimentosDeAnimalDTO.Item { IdMovimento = 10, IsEntrada = true, Data = new DateTime(2024, 1, 1) },
				new MovimentosDeAnimalDTO.Item { IdMovimento = 11, IsSaida = true, Data = new DateTime(2024, 1, 1) });
			Assert.Equal("Operação não permitida devido à existência de movimentos de saída subsequentes!", Assert.Throws<Exception>(() => bo.ExcluiMovimento(10)).Message);
			repo.Verify(r => r.MovimentosDeAnimais.Exclui(It.IsAny<int>(), It.IsAny<int>()), Times.Never);
		}

		[Fact]
		public void C0_15_reatribui_codigo()
		{
			// Starting from code A1: a null first argument changes nothing. Z9 to B2 sets B2 and
			// moves A1 into CodigoAntigo. A1 to B2 then returns false with no change, and A1 to C3
			// throws.
			var bo = new AnimalBO { Codigo = "A1" };
			Assert.False(bo.ReatribuiCodigoSeNecessario(null, "B"));
			Assert.True(bo.ReatribuiCodigoSeNecessario("Z9", "B2"));
			Assert.Equal(new[] { "B2", "A1" }, new[] { bo.Codigo, bo.CodigoAntigo });
			Assert.False(bo.ReatribuiCodigoSeNecessario("A1", "B2"));
			Assert.Equal("Animal B2 já sofreu uma reatribuição de código!", Assert.Throws<Exception>(() => bo.ReatribuiCodigoSeNecessario("A1", "C3")).Message);
		}
	}
}
