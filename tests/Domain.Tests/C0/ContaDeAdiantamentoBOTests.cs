/*
 * Checks that an advance-account BO copies its DTO fields but keeps its own Nome.
 * DataDaUltimaBaixa is read through the repository from the last write-off of the account's Id:
 * the date for Id 3 and null for Id 4, which has no setup. Without an attached repository, reading
 * it throws.
 */
using System;
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;

namespace Domain.Tests.C0
{
	public class ContaDeAdiantamentoBOTests
	{
		[Fact]
		public void C0_22_atualiza_sem_o_nome_e_le_a_data_da_ultima_baixa()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.AdiantamentosAFornecedores.ConsultaUltimaBaixa(3)).Returns(new AdiantamentoAFornecedorBO { Data = new DateTime(2024, 4, 5) });
			var dto = Fakes.Preenchido<ContaDeAdiantamentoDTO>();
			var bo = new ContaDeAdiantamentoBO { Id = 3, Nome = "ANTIGO" }.Com(repo);
			bo.Atualiza(dto);
			Fakes.Copiou(dto, bo);
			Assert.Equal("ANTIGO", bo.Nome);
			Assert.Equal(new DateTime(2024, 4, 5), bo.DataDaUltimaBaixa);
			Assert.Null(new ContaDeAdiantamentoBO { Id = 4 }.Com(repo).DataDaUltimaBaixa);
			Assert.Equal("Falha no acesso ao repositório de contas de adiantamento!", Assert.Throws<Exception>(() => new ContaDeAdiantamentoBO().DataDaUltimaBaixa).Message);
		}
	}
}
