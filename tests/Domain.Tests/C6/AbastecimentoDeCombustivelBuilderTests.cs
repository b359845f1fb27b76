/*
 * Tests AbastecimentoDeCombustivelBuilder, which turns external fueling records into fuelings. It
 * maps each external code (fuel, vehicle, station, operation) to a local id through repository
 * lists, and finds the agricultural year from the date. Every mapping failure across all records
 * is gathered into one exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.Estoques;
using Domain.Frota;
using Domain.Graos;
using Domain.Imobilizado;
using Domain.interfaces;
using Domain.Nuntec;
using Infra.Type;
using Moq;
using Xunit;
using T = DataTransfer.DTO.TabelaDeClassificacaoDeGraosDTO;

namespace Domain.Tests.C6
{
	public class AbastecimentoDeCombustivelBuilderTests
	{
		/// <summary>
		/// Sample record: 08:30 on the given day of May 2024, hourmeter 1520.7, station 3 and 80.5
		/// units of the given fuel code.
		/// </summary>
		static fuelings.fueling Abastecimento(int id, string combustivel, int veiculo, int operacao, int dia)
			=> new fuelings.fueling { Id = id, StartAt = new DateTime(2024, 5, dia, 8, 30, 0), Hourmeter = 1520.7m, Odometer = 90000m, Station = 3, VehicleId = veiculo, OperationId = operacao,
				Pointing = new fuelings.pointing { FuelId = combustivel, Amount = 80.5m } };

		static Mock<IRepositorio> RepoNuntec()
		{
			var repo = Fakes.Repo(new UsuarioBO { Id = 6 });
			// Fuel code 1 maps to item 50. Item 51 has no fuel info, so it matches no code.
			// Vehicle 42 maps to 70, station 3 to 30 and operation 9 to 90. Any May date maps to
			// year 24, and user 6 is the current user.
			repo.Setup(r => r.ItensDeEstoque.Lista()).Returns(new List<ItemDeEstoqueBO> { new ItemDeEstoqueBO { Id = 50, InfoCombustivel = new ItemDeEstoqueBO.InfoCombustivelBO { CodigoNuntec = 1 } }, new ItemDeEstoqueBO { Id = 51 } });
			repo.Setup(r => r.ItensDoImobilizado.ListaItensAtivos()).Returns(new List<ItemDeImobilizadoBO> { new ItemDeImobilizadoBO { Id = 70, CodigoNuntec = 42 } });
			repo.Setup(r => r.LocaisDeArmazenagem.ListaLocais()).Returns(new List<LocalDeArmazenagemBO> { new LocalDeArmazenagemBO { Id = 30, CodigoNuntec = 3 } });
			repo.Setup(r => r.OperacoesAgricolas.Lista()).Returns(new List<OperacaoAgricolaBO> { new OperacaoAgricolaBO { Id = 90, CodigoNuntec = 9 } });
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.Is<DateTime>(d => d.Month == 5))).Returns(new AnoAgricolaBO { Id = 24 });
			return repo;
		}

		[Fact]
		public void C6_24_importa_abastecimentos_da_Nuntec_mapeando_os_codigos()
		{
			var repo = RepoNuntec();
			var lista = new AbastecimentoDeCombustivelBuilder(repo.Object).Build(new fuelings { Itens = new List<fuelings.fueling> { Abastecimento(8, "1", 42, 0, 2), Abastecimento(7, "1", 42, 9, 1) } });

			// Records 8 (day 2) and 7 (day 1) come back as 7 and then 8.
			Assert.Equal(new int?[] { 7, 8 }, lista.Select(a => a.IdOrigem));
			var a1 = lista[0];
			// The date drops the 08:30 time, the hourmeter 1520.7 becomes 1520 and the amount 80.5
			// comes out negative, as −80.5.
			Assert.Equal(new object[] { new DateTime(2024, 5, 1), 1520, 24, 50, 70, 30, 90, 6, "Nuntec", -80.5m },
				new object[] { a1.DataReferencia, a1.HorimetroOdometro, a1.IdAnoAgricola, a1.IdItemDeEstoque, a1.IdItemDeImobilizado, a1.IdLocalDeArmazenagem, a1.IdOperacao, a1.IdUsuario, a1.Origem, a1.Quantidade });
			// Operation code 0 gives a null operation instead of an error.
			Assert.Null(lista[1].IdOperacao);
		}

		[Fact]
		public void C6_24_reune_todos_os_erros_de_mapeamento()
		{
			// The Portuguese culture formats the date in the message as 01/06/2024.
			Fakes.EmPtBr(() =>
			{
				var builder = new AbastecimentoDeCombustivelBuilder(RepoNuntec().Object);
				var ruim = Abastecimento(5, "2", 43, 8, 3);
				ruim.StartAt = new DateTime(2024, 6, 1);
				ruim.Station = 4;
				var erro = Assert.Throws<Exception>(() => builder.Build(new fuelings { Itens = new List<fuelings.fueling> { ruim, Abastecimento(7, "1", 42, 0, 1) } }));
				var n = Environment.NewLine;
				// Each failed lookup of record 5 gives one line, in this order: year, item,
				// vehicle, station, operation. Each line ends with NewLine. The valid record 7
				// adds nothing.
				Assert.Equal("Fueling id 5: Ano exercício relativo a 01/06/2024 não cadastrado" + n + "Fueling id 5: Item de estoque relacionado ao código Nuntec 2 não cadastrado" + n
					+ "Fueling id 5: Veículo/máquina relacionado ao código Nuntec 43 não cadastrado" + n + "Fueling id 5: Local de armazenagem relacionado ao código Nuntec 4 não cadastrado" + n
					+ "Fueling id 5: Operação relacionada ao código Nuntec 8 não cadastrado" + n, erro.Message);
				// A fuelings object with no records set gives an empty result instead of failing.
				Assert.Empty(builder.Build(new fuelings()));
			});
		}
	}
}
