/*
 * Checks that an approval BO treats a fresh request and a later decision differently. On the first
 * update every request field is copied, with company and requesting user reduced to their Ids and
 * no evaluator yet. A later update carrying Id 4 takes only the decision: situation, evaluator and
 * evaluation date change, while Dados keeps "{x}".
 */
using System;
using DataTransfer.DTO;
using Domain.Administracao;
using Xunit;

namespace Domain.Tests.C0
{
	public class AprovacaoBOTests
	{
		[Fact]
		public void C0_01_nova_solicitacao_copia_tudo_e_avaliacao_so_a_decisao()
		{
			var dto = new AprovacaoDTO { CodigoDaOperacao = 5, CodigoDaSituacao = 1, Dados = "{x}", DataDaSolicitacao = new DateTime(2024, 3, 1),
				Empresa = new EmpresaDTO { Id = 2 }, IdOrigem = 77, UsuarioSolicitante = new UsuarioDTO { Id = 9 }, Justificativa = "j" };
			var bo = new AprovacaoBO();
			bo.Atualiza(dto);
			Assert.Equal(new object[] { 5, 1, "{x}", new DateTime(2024, 3, 1), 2, (int?)77, 9, null, "j" },
				new object[] { bo.CodigoDaOperacao, bo.CodigoDaSituacao, bo.Dados, bo.DataDaSolicitacao, bo.IdEmpresa, bo.IdOrigem, bo.IdUsuarioSolicitante, bo.IdUsuarioAvaliador, bo.Justificativa });

			bo.Atualiza(new AprovacaoDTO { Id = 4, CodigoDaSituacao = 2, DataDaAvaliacao = new DateTime(2024, 3, 2), UsuarioAvaliador = new UsuarioDTO { Id = 3 }, Dados = "outro" });
			Assert.Equal(2, bo.CodigoDaSituacao);
			Assert.Equal(3, bo.IdUsuarioAvaliador);
			Assert.Equal(new DateTime(2024, 3, 2), bo.DataDaAvaliacao);
			Assert.Equal("{x}", bo.Dados);

			// A decision with no evaluator still sets the situation code.
			bo.Atualiza(new AprovacaoDTO { Id = 4, CodigoDaSituacao = 4 });
			Assert.Equal(4, bo.CodigoDaSituacao);
		}
	}
}
