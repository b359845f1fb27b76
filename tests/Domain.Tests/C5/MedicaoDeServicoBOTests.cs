/*
 * Tests MedicaoDeServicoBO: Atualiza copying a DTO, the approval flags derived from Aprovacao, and
 * the transaction log read through the repository set on the entity.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Compras;
using Xunit;

namespace Domain.Tests.C5
{
	public class MedicaoDeServicoBOTests
	{
		[Fact]
		public void C5_08_Atualiza_copia_a_medicao()
		{
			var medicao = new MedicaoDeServicoBO();
			medicao.Atualiza(new MedicaoDeServicoDTO { Aprovacao = 2, DataDeRealizacao = Fakes.D(2024, 1, 3), IdItemDeOrdemDeCompra = 6,
				PrecoUnitario = 12.5m, QuantidadeMedida = 4m, ValorTotal = 50m });

			// Aprovacao 2 gives IsAprovada; the other test shows 1 as pending, 3 as refused and 4
			// as cancelled.
			Assert.True(medicao.IsAprovada);
			Assert.Equal(Fakes.D(2024, 1, 3), medicao.DataDeRealizacao);
			Assert.Equal(6, medicao.IdItemDeOrdemDeCompra);
			Assert.Equal(12.5m, medicao.PrecoUnitario);
			Assert.Equal(4m, medicao.QuantidadeMedida);
			Assert.Equal(50m, medicao.ValorTotal);
		}

		[Fact]
		public void C5_09_situacao_e_log_da_inclusao()
		{
			var repo = Fakes.Repo();
			var inclusao = new TransacaoRealizadaBO { Transacao = "INCLUSÃO" };
			// Logs come from ListaTransacoes keyed by the screen name and the measurement Id 8,
			// and LogDaInclusao is the INCLUSÃO entry even though it is not first in the list.
			repo.Sub(r => r.TransacoesRealizadas).Setup(t => t.ListaTransacoes("MEDIÇÕES DE SERVIÇOS", 8))
				.Returns(new List<TransacaoRealizadaBO> { new TransacaoRealizadaBO { Transacao = "ALTERAÇÃO" }, inclusao });
			var medicao = new MedicaoDeServicoBO { Id = 8, Aprovacao = 1, Repositorio = repo.Object };

			Assert.Equal(2, medicao.Logs.Count);
			Assert.Same(inclusao, medicao.LogDaInclusao);
			Assert.True(medicao.IsPendente);
			medicao.Aprovacao = 3;
			Assert.True(medicao.IsIndeferida && !medicao.IsPendente);
			medicao.Aprovacao = 4;
			Assert.True(medicao.IsCancelada);
		}
	}
}
