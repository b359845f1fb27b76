/*
 * Checks two behaviours of the obligation business object: how each periodicity name maps to a
 * recurrence step in days or months, and how linked clients follow the obligation's Id until they
 * are removed.
 */
using Domain.Obrigacoes;
using Xunit;

namespace Domain.Tests.C2
{
	public class ObrigacaoBOTests
	{
		/// <summary>
		/// Each row gives the periodicity name, then the expected daily flag, day-step flag,
		/// month-step flag, day step and month step. "Diária" still reports a twelve-month step
		/// even though its month-step flag is false.
		/// </summary>
		[Theory]
		[InlineData("Diária", true, true, false, 1, 12)]
		[InlineData("Semanal", false, true, false, 7, 12)]
		[InlineData("Mensal", false, false, true, 1, 1)]
		[InlineData("Bimestral", false, false, true, 1, 2)]
		[InlineData("Trimestral", false, false, true, 1, 3)]
		[InlineData("Semestral", false, false, true, 1, 6)]
		[InlineData("Anual", false, false, true, 1, 12)]
		public void C2_44_passo_da_recorrencia_pela_periodicidade(string periodicidade, bool diaria, bool incrementoDiario, bool incrementoMensal, int dias, int meses)
		{
			var obrigacao = new ObrigacaoBO { Periodicidade = periodicidade };
			Assert.Equal((diaria, incrementoDiario, incrementoMensal, dias, meses), (obrigacao.IsDiaria, obrigacao.IsIncrementoDiario, obrigacao.IsIncrementoMensal, obrigacao.IncrementoDiario, obrigacao.IncrementoMensal));
		}

		[Fact]
		public void C2_44_clientes_vinculados_seguem_o_id_da_obrigacao()
		{
			var obrigacao = new ObrigacaoBO { Id = 2 };
			var vinculado = new ObrigacaoBO.ClienteVinculado { IdCliente = 5 };
			// Adding the clients assigns the current Id 2 at once, and later Id changes keep
			// reaching them while they stay in the list.
			obrigacao.AdicionaClientesVinculados(new[] { vinculado, new ObrigacaoBO.ClienteVinculado { IdCliente = 6 } });
			Assert.Equal(2, vinculado.IdObrigacao);
			obrigacao.Id = 3;
			Assert.Equal(3, vinculado.IdObrigacao);
			// Once removed, the client keeps Id 3, so the change to 4 must not reach it.
			obrigacao.RemoveClienteVinculado(vinculado);
			obrigacao.Id = 4;
			Assert.Equal(3, vinculado.IdObrigacao);
			obrigacao.RemoveClientesVinculados();
			Assert.Empty(obrigacao.ClientesVinculados);
		}
	}
}
