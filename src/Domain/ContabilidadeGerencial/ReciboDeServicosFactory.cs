/*
 * Builds one service receipt from a set of billable items. The due date, client and company come
 * from the first item, and the receipt is dated with today's local date. Each billable then adds
 * one receipt item with its description, revenue account, business unit and total. An empty
 * sequence throws from First, and items for other clients or companies still land under the first
 * item's header.
 */
using System.Collections.Generic;
using System.Linq;

using Domain.Servicos;
using Domain.Vendas;

namespace Domain.ContabilidadeGerencial
{
    public class ReciboDeServicosFactory
    {
        public ReciboDeServicosBO CriaRecibo(IEnumerable<FaturavelBO> faturaveis)
        {
            var primeiroFaturavel = faturaveis.First();

            var recibo = new ReciboDeServicosBO
            {
                DataDeEmissao    = System.DateTime.Today,
                DataDeVencimento = primeiroFaturavel.DataDeVencimento,
                IdCliente        = primeiroFaturavel.IdCliente,
                IdEmpresa        = primeiroFaturavel.IdEmpresa
            };

            foreach (var faturavel in faturaveis)
            {
                var item = new ReciboDeServicosBO.Item
                {
                    Descricao         = faturavel.Descricao,
                    IdContaCredito    = faturavel.IdContaDeReceita,
                    IdUnidadeDeNegocio = faturavel.IdUnidadeDeNegocio,
                    Valor             = faturavel.ValorTotal
                };

                recibo.AdicionaItem(item);
            }

            return recibo;
        }
    }
}
