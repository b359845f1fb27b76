/*
 * Checks that Atualiza copies each DTO field of the payroll-parameter and vehicle-owner objects
 * onto them.
 */
using DataTransfer.DTO;
using Domain.Financeiro;
using Domain.Vendas;
using Xunit;

namespace Domain.Tests.C4b
{
	public class CadastrosTests
	{
		[Fact]
		public void C4_84_atualiza_parametro_de_folha_de_pagamento()
		{
			var parametro = new ParametroDeFolhaDePagamentoBO();

			parametro.Atualiza(new ParametroDeFolhaDePagamentoDTO { IdContaContabil = 7, IdFornecedor = 8, IsAgruparPorCEI = true });

			Assert.Equal((7, 8, true), (parametro.IdContaContabil, parametro.IdFornecedor, parametro.IsAgruparPorCEI));
		}

		[Fact]
		public void C4_88_atualiza_proprietario_de_veiculo()
		{
			var proprietario = new ProprietarioDeVeiculoBO();

			proprietario.Atualiza(new ProprietarioDeVeiculoDTO { Cnpj = "12345678000199", Cpf = "12345678901", IdFornecedor = 3, IdUnidadeDaFederacao = 41, InscricaoEstadual = "ISENTO", IsAtivo = true, Natureza = "J", Nome = "Transp", Rntrc = "RN1", TipoDeProprietario = "TAC" });

			Assert.Equal(("12345678000199", "12345678901", (int?)3, 41, "ISENTO", true), (proprietario.Cnpj, proprietario.Cpf, proprietario.IdFornecedor, proprietario.IdUnidadeDaFederacao, proprietario.InscricaoEstadual, proprietario.IsAtivo));
			Assert.Equal(("J", "Transp", "RN1", "TAC"), (proprietario.Natureza, proprietario.Nome, proprietario.Rntrc, proprietario.TipoDeProprietario));
		}
	}
}
