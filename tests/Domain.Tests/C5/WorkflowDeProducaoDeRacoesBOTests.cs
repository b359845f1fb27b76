/*
 * Tests WorkflowDeProducaoDeRacoesBO. Atualiza replaces the steps from a DTO, and each step's
 * workflow id follows the workflow's current Id. The workflow reads the batches for its production
 * date from the repository. It flags medicated feed through the categories of the batch items. It
 * also exposes the six steps through named properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.Racoes;
using Xunit;

namespace Domain.Tests.C5
{
	public class WorkflowDeProducaoDeRacoesBOTests
	{
		[Fact]
		public void C5_64_Atualiza_recria_as_etapas()
		{
			var workflow = new WorkflowDeProducaoDeRacoesBO { Id = 8 };
			// Step 9 exists before the update and must not survive it.
			workflow.AdicionaEtapa(new WorkflowDeProducaoDeRacoesBO.EtapaBO { NumeroDaEtapa = 9 });

			workflow.Atualiza(new WorkflowDeProducaoDeRacoesDTO { DataDeProducao = Fakes.D(2024, 7, 1), Etapas = new List<WorkflowDeProducaoDeRacoesDTO.Etapa> {
				new WorkflowDeProducaoDeRacoesDTO.Etapa { NumeroDaEtapa = 1, Log = new WorkflowDeProducaoDeRacoesDTO.Etapa.LogDTO { DataEHoraRealizacao = new DateTime(2024, 7, 1, 6, 0, 0), IdUsuario = 5 } },
				new WorkflowDeProducaoDeRacoesDTO.Etapa { NumeroDaEtapa = 2 } } });

			Assert.Equal(new[] { 1, 2 }, workflow.Etapas.Select(e => e.NumeroDaEtapa));
			// A step's Log supplies its completion time and user. Step 2 has no Log, so its time
			// stays null.
			Assert.Equal((new DateTime(2024, 7, 1, 6, 0, 0), 5), (workflow.Etapas[0].DataEHoraRealizacao.Value, workflow.Etapas[0].IdUsuario.Value));
			Assert.Null(workflow.Etapas[1].DataEHoraRealizacao);
			Assert.All(workflow.Etapas, e => Assert.Equal(8, e.IdWorkflow));
			// Changing Id after the update changes every step's IdWorkflow too, so the value is
			// read from the workflow rather than copied once.
			workflow.Id = 3;
			Assert.All(workflow.Etapas, e => Assert.Equal(3, e.IdWorkflow));
		}

		[Fact]
		public void C5_65_bateladas_do_dia_racoes_medicadas_e_etapas()
		{
			// Item 1 belongs to category 4 and item 2 to category 5. Only category 5 is marked as
			// medicated.
			var repo = Fakes.Repo().ComItens(new ItemDeEstoqueBO { Id = 1, IdCategoriaDeRacao = 4 }, new ItemDeEstoqueBO { Id = 2, IdCategoriaDeRacao = 5 });
			var categorias = repo.Sub(r => r.CategoriasDeRacoes);
			categorias.Setup(c => c.ConsultaCategoria(4)).Returns(new CategoriaDeRacaoBO());
			categorias.Setup(c => c.ConsultaCategoria(5)).Returns(new CategoriaDeRacaoBO { IsMedicada = true });
			var bateladas = repo.Sub(r => r.BateladasDeRacao);
			// Returns is given a lambda, so each query gets a fresh list.
			bateladas.Setup(b => b.ListaBateladasDaData(Fakes.D(2024, 7, 1))).Returns(() => new List<BateladaDeRacaoBO> { new BateladaDeRacaoBO { IdItemDeEstoque = 1 }, new BateladaDeRacaoBO { IdItemDeEstoque = 2 } });
			bateladas.Setup(b => b.ListaBateladasDaData(Fakes.D(2024, 7, 2))).Returns(() => new List<BateladaDeRacaoBO> { new BateladaDeRacaoBO { IdItemDeEstoque = 1 } });
			var workflow = new WorkflowDeProducaoDeRacoesBO { DataDeProducao = Fakes.D(2024, 7, 1), Repositorio = repo.Object };
			workflow.AdicionaEtapas(Enumerable.Range(1, 6).Select(n => new WorkflowDeProducaoDeRacoesBO.EtapaBO { NumeroDaEtapa = n }));

			Assert.Equal(2, workflow.Bateladas.Count);
			// On 1 July, the batch of item 2 (category 5) makes the flag true. On 2 July, only
			// item 1 is produced, so the flag becomes false, which shows it is worked out again
			// for the new date.
			Assert.True(workflow.IsContemRacoesMedicadas);
			workflow.DataDeProducao = Fakes.D(2024, 7, 2);
			Assert.False(workflow.IsContemRacoesMedicadas);
			// The named properties map, in order, to step numbers 1 through 6.
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, new[] { workflow.EtapaDePlanejamentoDaProducao, workflow.EtapaDeVerificacaoDeIngredientes, workflow.EtapaDePesagemDeMedicamentos,
				workflow.EtapaDePesagemDeMicroIngredientes, workflow.EtapaDeConferenciaDaPesagem, workflow.EtapaDeMisturaEArmazenamento }.Select(e => e.NumeroDaEtapa));
		}
	}
}
