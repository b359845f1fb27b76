/*
 * Checks that an AjusteDeEstoqueDTO turns a MovimentoDeEstoqueBO into a manual stock adjustment.
 * Ids come from the nested item, place and lot DTOs, and the user comes from the session lookup.
 */
using System;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Xunit;

namespace Domain.Tests.C0
{
	public class MovimentoDeEstoqueBOTests
	{
		[Fact]
		public void C0_59_ajuste_manual_de_estoque()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 7 });
			var m = new MovimentoDeEstoqueBO { IdOrigem = 5 }.Com(repo);
			m.Atualiza(new AjusteDeEstoqueDTO { Item = new ItemDeEstoqueDTO { Id = 20, IdUnidade = 3 }, Local = new LocalDeArmazenagemDTO { Id = 1 }, Lote = new LoteDeEstoqueDTO { Id = 4 },
				Natureza = "ENTRADA", NumeroDoDocumento = "AJ1", DataReferencia = new DateTime(2024, 5, 10), Quantidade = 12m, CustoMedio = 2.5m, Valor = 30m, Historico = "INVENTÁRIO" });
			// IdOrigem starts at 5 but is expected as 0. NumeroDeVolumes repeats the quantity 12,
			// both unit ids come from the item's IdUnidade 3, and Multiplo is 1.
			Assert.Equal(new object[] { 20, 1, (int?)4, "ENTRADA", "AJ1", 12m, 12m, 2.5m, 30m, "INVENTÁRIO", "Ajuste", 0, 3, 3, 7, 1m },
				new object[] { m.IdItem, m.IdLocal, m.IdLote, m.Natureza, m.NumeroDocumento, m.Quantidade, m.NumeroDeVolumes, m.CustoMedio, m.Valor, m.Historico, m.Origem, m.IdOrigem, m.IdUnidadeDeMedida, m.IdUnidadeDeVolume, m.IdUsuario, m.Multiplo });
		}
	}
}
