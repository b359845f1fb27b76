/*
 * Splits each note's net value across the given payables in proportion to their principal and ties
 * every share to one invoice Uid. It then adds each note's remaining SaldoAIntegrar to that note's
 * last integration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Financeiro;

namespace Domain.Compras
{
	public class IntegracaoDeNotaFiscalDeFornecedorFactory
	{
		public List<IntegracaoDeNotaFiscalDeFornecedorBO> CriaIntegracoes(IEnumerable<NotaFiscalDeCompraBO> notas, IEnumerable<ContaAPagarBO> contasAPagar, Guid uidFatura)
		{
			decimal valorTotal = contasAPagar.Sum(conta => conta.ValorPrincipal);

			List<IntegracaoDeNotaFiscalDeFornecedorBO> integracoes = new List<IntegracaoDeNotaFiscalDeFornecedorBO>();

			foreach (var nota in notas)
			{
				foreach (var conta in contasAPagar)
				{
					// For example, principals of 100 and 200 give shares of 1/3 and 2/3, so a net
					// value of 100.00 yields 33.33 and 66.67. A zero total throws
					// DivideByZeroException here.
					decimal percentual = conta.ValorPrincipal / valorTotal;

					var integracao = new IntegracaoDeNotaFiscalDeFornecedorBO
					{
						Data = DateTime.Today,
						IdNotaFiscal = nota.Id,
						IdObjeto = conta.Id,
						TipoDeIntegracao = "CONTA A PAGAR",
						Valor = Decimal.Round(nota.ValorLiquido * percentual, 2),
						UidFatura = uidFatura
					};

					nota.Integracoes.Add(integracao);

					integracoes.Add(integracao);
				}
			}

			foreach (var nota in notas)
			{
				if (nota.SaldoAIntegrar == 0) continue;

				var ultimaIntegracao = nota.Integracoes.LastOrDefault();

				if (ultimaIntegracao != null)
				{
					ultimaIntegracao.Valor += nota.SaldoAIntegrar;
				}
			}

			// The batch is rejected if any share rounded to zero, and nothing is returned.
			if (integracoes.Any(i => i.Valor == 0))
				throw new Exception("Valor de integração zerado!");

			return integracoes;
		}
	}
}
