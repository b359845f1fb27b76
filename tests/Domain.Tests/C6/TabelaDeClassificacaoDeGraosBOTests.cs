/*
 * Checks how a grain classification table is built from a DTO and later updated and trimmed. Each
 * variable carries parameters and deductions, and these are linked back to their owning variable.
 * A second update matches variables by id, and the test then removes children before their
 * variable.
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
	public class TabelaDeClassificacaoDeGraosBOTests
	{
		/// <summary>
		/// Parameter and deduction ids are derived from the variable id (×10 and ×100), so a
		/// variable built with id 0 gets children with id 0 as well.
		/// </summary>
		static T.Variavel Variavel(int id, string nome, int sequencia)
			=> new T.Variavel { Id = id, IdTabela = 4, Nome = nome, Sequencia = sequencia, Tolerancia = 14m,
				Parametros = new List<T.Parametro> { new T.Parametro { Id = id * 10, Tolerancia = 14.5m, Desconto = 0.5m } },
				Deducoes = new List<T.Deducao> { new T.Deducao { Id = id * 100, IdVariavelDeducao = 2, NomeVariavelDeducao = "Impureza" } } };

		[Fact]
		public void C6_25_monta_tabela_de_classificacao_e_renumera_variaveis()
		{
			var tabela = new TabelaDeClassificacaoDeGraosBO();
			// Both variables arrive with id 0 and sequence numbers 5 and 9. The assertions below
			// expect them renumbered 1 and 2 in list order.
			tabela.Atualiza(new T { Nome = "Soja", IdCultura = 2, Ativa = true, Variaveis = new List<T.Variavel> { Variavel(0, "Umidade", 5), Variavel(0, "Impureza", 9) } });
			tabela.Variaveis[0].Id = 11;
			tabela.Id = 4;

			Assert.Equal(new[] { "Umidade", "Impureza" }, tabela.Variaveis.Select(v => v.Nome));
			Assert.Equal(new[] { 1, 2 }, tabela.Variaveis.Select(v => v.Sequencia));
			Assert.All(tabela.Variaveis, v => Assert.Equal(4, v.IdTabela));
			var parametro = tabela.Variaveis[0].Parametros.Single();
			// The parameter reports id 11, the value given to its variable only after Atualiza
			// ran, so the child follows its variable's current id rather than a copy.
			Assert.Equal((14.5m, 0.5m, 11), (parametro.Tolerancia, parametro.Desconto, parametro.IdVariavel));
			Assert.Equal(("Impureza", 11), (tabela.Variaveis[0].Deducoes.Single().NomeVariavelDeducao, tabela.Variaveis[0].Deducoes.Single().IdVariavel));

			var umidade = tabela.Variaveis[0];
			// The update carries one variable with id 11: the existing instance is kept and
			// renamed, while the id-0 variable missing from the DTO is dropped.
			tabela.Atualiza(new T { Nome = "Soja", Variaveis = new List<T.Variavel> { Variavel(11, "Umidade 2", 1) } });
			Assert.Same(umidade, tabela.Variaveis.Single());
			Assert.Equal("Umidade 2", umidade.Nome);
			// Parameters and deductions are removed from the variable first, and then the variable
			// is removed from the table.
			umidade.RemoveParametro(umidade.Parametros[0]);
			umidade.RemoveDeducoes(umidade.Deducoes.ToList());
			tabela.RemoveVariavel(umidade);
			Assert.Empty(tabela.Variaveis);
			Assert.Empty(umidade.Parametros);
		}
	}
}
