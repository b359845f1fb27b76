/*
 * Builds rebate charges with origin "Rebate sobre nota fiscal" from paid payables. It loads the
 * supplier-invoice integrations of the payables, the purchase invoices they point to, customers by
 * trade name, and the totals already billed per invoice, excluding cancelled charges. Each payable
 * with positive principal, not yet billed for its installment, yields one FaturavelBO per linked
 * invoice that has discounts and a purchase-order link. Each charge takes the invoice's discount
 * in proportion to the integration's value. A running total per invoice absorbs small rounding
 * remainders, and the charges are returned to the caller.
 */
namespace Domain.Frotas
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DataTransfer.DTO;
    using Domain.Compras;
    using Domain.Financeiro;
    using Domain.Vendas;
    using Domain.interfaces;
    using Domain.entity;

    public class FaturavelDeRebateService
    {
        private readonly IRepositorio repositorio;

        public FaturavelDeRebateService(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }
        public List<FaturavelBO> GeraFaturaveis(IEnumerable<ContaAPagarBO> contasAPagar)
        {
            var faturaveis = new List<FaturavelBO>();
            var idsDasContasAPagar = contasAPagar.Select(t => t.Id).ToList();
            var integracoes = repositorio.IntegracoesDeNotasFiscaisDeFornecedores.ListaIntegracoesDasContasAPagar(idsDasContasAPagar);
            // A lookup yields an empty group for an unknown key, so a payable with no integration
            // is skipped below instead of throwing.
            var integracoesPorIdDaContaAPagar = integracoes.ToLookup(i => i.IdObjeto);
            // Only customers are kept; when several share a trade name, the first one is used.
            var clientesPorNomeFantasia = repositorio.ClientesFornecedores.ListaClientesFornecedores().Where(c => c.IsCliente).ToLookup(c => c.NomeFantasia);
            var idsDasNotasFiscaisDeCompra = integracoes.Select(i => i.IdNotaFiscal).Distinct().ToList();
            var notasDeCompra = repositorio.NotasFiscaisDeCompra.ListaNotas(idsDasNotasFiscaisDeCompra).ToDictionary(n => n.Id);
            repositorio.Associa(notasDeCompra.Values);
            // Keyed by invoice id. This dictionary is then updated in memory as charges are made,
            // so later payables on the same invoice see earlier ones.
            var totaisFaturados = repositorio.Faturaveis.ListaFaturaveisDasOrigens("Rebate sobre nota fiscal", idsDasNotasFiscaisDeCompra).Where(f=>f.Situacao != "Cancelado")
                .GroupBy(f => f.IdOrigem).Select(grupo => new TotalFaturado { IdOrigem = grupo.Key, Valor = grupo.Sum(f => f.ValorTotal) }).ToDictionary(f => f.IdOrigem);
            // Payables with zero or negative principal produce nothing.
            foreach (var contaAPagar in contasAPagar.Where(t => t.ValorPrincipal > 0))
            {
                var integracoesDaContaAPagar = integracoesPorIdDaContaAPagar[contaAPagar.Id];
                var integracoesDeNotaFiscalDeFornecedor = integracoesDaContaAPagar as IntegracaoDeNotaFiscalDeFornecedor[] ?? integracoesDaContaAPagar.ToArray();
                if (!integracoesDeNotaFiscalDeFornecedor.Any())
                    continue;
                var idsNotasFiscaisDeCompraDaConta=contaAPagar.IntegracoesDeNotasFiscais.Select(i=>i.IdNotaFiscal).Distinct().ToList();
                // Detection is a substring match on "parcela N" in the description built below, so
                // that text format and this check must change together.
                var jaFaturado = repositorio.Faturaveis.ListaFaturaveisDasOrigens("Rebate sobre nota fiscal", idsNotasFiscaisDeCompraDaConta).Where(f => f.Descricao.Contains("parcela "+contaAPagar.NumeroParcela)).Any();
                if (jaFaturado)
                    continue;
                foreach (var integracao in integracoesDeNotaFiscalDeFornecedor)
                {
                    if (!notasDeCompra.ContainsKey(integracao.IdNotaFiscal))
                        continue;
                    var notaFiscal = notasDeCompra[integracao.IdNotaFiscal];
                    // Invoices without discounts or without a purchase-order link produce no
                    // charge.
                    if (notaFiscal.ValorTotalDosDescontos == 0m || !notaFiscal.PossuiVinculoComOrdemDeCompra)
                        continue;
                    // An unknown Tag1 throws, and the whole batch is lost.
                    var cliente = clientesPorNomeFantasia[contaAPagar.Tag1].FirstOrDefault();
                    if (cliente == null)
                        throw new Exception($"Cliente com nome fantasia {contaAPagar.Tag1} não encontrado!");
                    cliente.Repositorio = cliente.Repositorio ?? repositorio;
                    // Share of the invoice's net value carried by this integration. Example: 400
                    // of 1000 gives 0.4, so discounts of 50 yield 20.00. A zero ValorLiquido
                    // throws DivideByZeroException.
                    var indice = integracao.Valor / notaFiscal.ValorLiquido;
                    // Last() requires at least one payment on the payable; new charges start as
                    // "Aguardando autorização".
                    var faturavel = new FaturavelBO
                    {
                        DataDeVencimento = DateTime.Today,
                        Descricao = $"Taxa administrativa parcela {contaAPagar.NumeroParcela} referente à NF {notaFiscal.NumeroNotaFiscal} de {notaFiscal.Fornecedor.Nome} emitida em {notaFiscal.DataDeEmissao:dd/MM/yyyy} para atendimento à ordem de serviço {contaAPagar.NumeroDoPedido} de {cliente.Nome} quitada em {contaAPagar.Pagamentos.Last().DataPagamento:dd/MM/yyyy}.",
                        IdCliente = cliente.Id,
                        IdEmpresa = contaAPagar.IdEmpresa,
                        IdOrigem = notaFiscal.Id,
                        Origem = "Rebate sobre nota fiscal",
                        Situacao = "Aguardando autorização",
                        IdSacado = contaAPagar.IdFornecedor,
                        ValorTotal = decimal.Round(notaFiscal.ValorTotalDosDescontos * indice, 2),
                        DataDeCriacao = DateTime.Today                
                    };
                    faturaveis.Add(faturavel);
                    if(!totaisFaturados.ContainsKey(notaFiscal.Id))
                        totaisFaturados.Add(notaFiscal.Id, new TotalFaturado { IdOrigem = notaFiscal.Id, Valor = 0m });
                    var totalFaturado = totaisFaturados[notaFiscal.Id];
                    var novoValorDoFaturavel = faturavel.ValorTotal;
                    // Example: discounts of 100.00 split into three charges of 33.33. The first
                    // two leave remainders of 66.67 and 33.34. The third leaves 0.01, under 0.1,
                    // so it becomes 33.34.
                    var dif = notaFiscal.ValorTotalDosDescontos - totalFaturado.Valor - novoValorDoFaturavel;
                    if(dif != 0 && Math.Abs(dif) < new decimal(0.1))
                    {
                        faturavel.ValorTotal += dif;
                        novoValorDoFaturavel = faturavel.ValorTotal;
                    }
                    // The running total grows by the final value, whether or not it was adjusted.
                    totalFaturado.Valor += novoValorDoFaturavel;
                }
            }
            return faturaveis;
        }
        /// <summary>
        /// A mutable holder, so the dictionary entry can be updated in place.
        /// </summary>
        private class TotalFaturado
        {
            public int IdOrigem { get; set; }
            public decimal Valor { get; set; }
        }
    }
}
