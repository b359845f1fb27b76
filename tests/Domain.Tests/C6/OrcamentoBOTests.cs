/*
 * Tests the budget business object. Atualiza loads the title, period, scope, ids and budget lines
 * from an OrcamentoDTO. Valida requires a title and a start month no later than the end month,
 * reporting each problem as a newline-terminated line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Xunit;
using V = DataTransfer.DTO.BudgetDTO.Verba;

namespace Domain.Tests.C6
{
	public class OrcamentoBOTests
	{
		[Fact]
		public void C6_22_Orcamento_Atualiza_carrega_periodo_abrangencia_e_verbas()
		{
			var dto = new OrcamentoDTO { Id = 5, Titulo = "Despesas 2024", DataInicial = new DateTime(2024, 1, 1), DataFinal = new DateTime(2024, 12, 1), Abrangencia = "EMPRESA",
				IdsEmpresas = new List<int> { 1 }, IdsUnidadesDeNegocio = new List<int>(), IdsCentrosDeCustos = new List<int> { 9 },
				Verbas = new List<OrcamentoDTO.Verba> { new OrcamentoDTO.Verba { IdConta = 30, Valor03 = 7m, Valor12 = 9m, ValorTotal = 16m } } };
			var orcamento = new OrcamentoBO();

			orcamento.Atualiza(dto);
			// Id is set only after Atualiza, yet the budget line reports IdOrcamento 50. So the
			// line follows the budget's current Id rather than a copy taken earlier.
			orcamento.Id = 50;

			Assert.Equal(new object[] { "Despesas 2024", new DateTime(2024, 1, 1), new DateTime(2024, 12, 1), "EMPRESA", 9 },
				new object[] { orcamento.Titulo, orcamento.DataInicial, orcamento.DataFinal, orcamento.Abrangencia, orcamento.IdsCentrosDeCustos.Single() });
			var verba = Assert.Single(orcamento.Verbas);
			Assert.Equal(new object[] { 30, 7m, 9m, 16m, 50 }, new object[] { verba.IdConta, verba.Valor03, verba.Valor12, verba.ValorTotal, verba.IdOrcamento });
		}

		[Theory]
		[InlineData("", 1, 1, "Título não informado!\r\n")]
		[InlineData("Despesas", 3, 2, "Mês inicial superior ao mês final!\r\n")]
		public void C6_23_Orcamento_Valida_exige_titulo_e_periodo_crescente(string titulo, int mesInicial, int mesFinal, string erro)
		{
			var orcamento = new OrcamentoBO { Titulo = titulo, DataInicial = new DateTime(2024, mesInicial, 1), DataFinal = new DateTime(2024, mesFinal, 1) };
			Assert.Equal(erro.Replace("\r\n", Environment.NewLine), Assert.Throws<Exception>(() => orcamento.Valida()).Message);
			// Equal start and end months are accepted.
			new OrcamentoBO { Titulo = "Despesas", DataInicial = new DateTime(2024, 2, 1), DataFinal = new DateTime(2024, 2, 1) }.Valida();
		}
	}
}
