/*
 * Tests that CriaMovimentacaoParcelada turns one financial movement into one movement per
 * installment. Header fields are copied to each, while value and due date come from the
 * installment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class MovimentacaoFinanceiraFactoryTests
	{
		/// <summary>
		/// Natureza decides the operation id: SAIDA gives 2 and ENTRADA gives 1.
		/// </summary>
		[Theory]
		[InlineData("SAIDA", 2)]
		[InlineData("ENTRADA", 1)]
		public void C3_55_divide_movimentacao_em_parcelas(string natureza, int idOperacao)
		{
			var origem = new MovimentacaoFinanceiraDTO
			{
				Natureza = natureza, Descricao = "COMPRA DE TRATOR", Data = D(2024, 5, 2), IdContaCorrente = 3, IdClienteFornecedor = 9, IdAnoAgricola = 2, NumeroDoDocumento = "NF 10",
				LancamentoContabil = new LancamentoContabilDTO { IdEmpresa = 1 },
				Parcelamento = new ParcelamentoDTO { Parcelas = new List<ParcelamentoDTO.Parcela>
				{
					new ParcelamentoDTO.Parcela { Numero = 1, Valor = 600m, Vencimento = D(2024, 6, 1) },
					new ParcelamentoDTO.Parcela { Numero = 2, Valor = 400m, Vencimento = D(2024, 7, 1) },
				} },
			};

			var parcelas = new MovimentacaoFinanceiraFactory().CriaMovimentacaoParcelada(origem);

			// Each description gets " PARC.n/total", where total is the number of installments.
			Assert.Equal(new[] { "COMPRA DE TRATOR PARC.1/2", "COMPRA DE TRATOR PARC.2/2" }, parcelas.Select(p => p.Descricao));
			Assert.Equal(new[] { 600m, 400m }, parcelas.Select(p => p.Valor));
			var segunda = parcelas[1];
			// The second installment keeps the original Data and takes its own due date. IdEmpresa
			// comes from the nested LancamentoContabil.
			Assert.Equal((D(2024, 5, 2), D(2024, 7, 1), 1, 9, 3, idOperacao, natureza), (segunda.Data, segunda.DataVencimento, segunda.IdEmpresa, segunda.IdClienteFornecedor, segunda.IdContaCorrente, segunda.IdOperacao, segunda.Natureza));
			// Without Parcelamento the factory throws instead of returning an empty list.
			origem.Parcelamento = null;
			Assert.Equal("A movimentação não é parcelada!", Assert.Throws<Exception>(() => new MovimentacaoFinanceiraFactory().CriaMovimentacaoParcelada(origem)).Message);
		}
	}
}
