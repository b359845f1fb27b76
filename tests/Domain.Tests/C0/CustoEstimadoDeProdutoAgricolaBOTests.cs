/*
 * Unit tests for the estimated crop product cost object: one checks that Atualiza copies every DTO
 * field and resolves the agricultural year through the repository mock, the other that changing
 * IdAnoAgricola refreshes the resolved year before change listeners run.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Graos;
using Moq;
using Xunit;

namespace Domain.Tests.C0
{
	public class CustoEstimadoDeProdutoAgricolaBOTests
	{
		[Fact]
		public void C0_17_atualiza_o_custo_estimado_e_carrega_o_ano()
		{
			var repo = Fakes.Repo();
			var ano = new AnoAgricolaBO { Id = 4 };
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(4)).Returns(ano);
			var bo = new CustoEstimadoDeProdutoAgricolaBO().Com(repo);
			bo.Atualiza(new CustoEstimadoDeProdutoAgricolaDTO { Id = 1, IdAnoAgricola = 4, IdProduto = 9, Safra = "23/24", CustoUnitario = 61.5m });
			Assert.Equal(new object[] { 1, 4, 9, "23/24", 61.5m }, new object[] { bo.Id, bo.IdAnoAgricola, bo.IdProduto, bo.Safra, bo.CustoUnitario });
			Assert.Same(ano, bo.AnoAgricola);
		}

		[Fact]
		public void C0_17_ouvinte_le_o_ano_novo()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(It.IsAny<int>())).Returns((int id) => new AnoAgricolaBO { Id = id });
			var bo = new CustoEstimadoDeProdutoAgricolaBO { IdAnoAgricola = 1 }.Com(repo);
			Assert.Equal(1, bo.AnoAgricola.Id);
			var lidos = new List<int>();
			// The handler reads AnoAgricola while the notification runs, so a year still cached
			// from id 1 would record 1 instead of 2.
			bo.PropertyChanged += (s, e) => { if (e.PropertyName == "AnoAgricola") lidos.Add(bo.AnoAgricola.Id); };
			bo.IdAnoAgricola = 2;
			Assert.Equal(new[] { 2 }, lidos);
		}
	}
}
