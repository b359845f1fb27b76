/*
 * Builds a new supplier invoice with a fresh Uid. It is built either from several payables,
 * summing their values, or from a single payable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Financeiro;

namespace Domain.Compras
{
	public class FaturaDeFornecedorFactory
	{
		public FaturaDeFornecedorBO CriaFatura(IEnumerable<ContaAPagarBO> contasAPagar)
		{
			// The collection must not be empty, because First throws on an empty sequence. The
			// date and the supplier come from the first payable, whose DataEmissao must have a
			// value.
			return new FaturaDeFornecedorBO
			{
				DataDeEntrada = contasAPagar.First().DataEmissao.Value,
				IdFornecedor = contasAPagar.First().IdFornecedor,
				Uid = Guid.NewGuid(),
				Valor = contasAPagar.Sum(c => c.Valor)
			};
		}

		public FaturaDeFornecedorBO CriaFatura(entity.ContaAPagar contaAPagar)
		{
			return new FaturaDeFornecedorBO
			{
				DataDeEntrada = contaAPagar.DataEmissao.Value,
				IdFornecedor = contaAPagar.IdFornecedor,
				Uid = Guid.NewGuid(),
				Valor = contaAPagar.Valor
			};
		}
	}
}
