/*
 * Builds a tree of initial balances for a company at a reference date. It walks the account
 * hierarchy from its root accounts down and attaches each account's debit and credit, matched by
 * account id from a flat balance list. CriaContainer selects the roots and hands each subtree to
 * carregaSaldosSubordinados, which recurses and uses criaSaldo for every node. Root accounts are
 * always kept. Subordinate accounts that are childless, inactive and have no nonzero value are
 * dropped.
 */
using DataTransfer.DTO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.IRPF
{
    public class SaldosIniciaisIRPFFactory
    {
        public DataTransfer.DTO.SaldosIniciaisIRPFContainerDTO CriaContainer(int idEmpresa, string nomeDaEmpresa, DateTime dataDeReferencia, IEnumerable<ContaIRPFBO> contas, IEnumerable<SaldoIRPFDTO> saldos)
        {
            // ToDictionary throws if two balances share an IdConta. Accounts with no entry get
            // null debit and credit.
            var saldosDic = saldos.ToDictionary(s => s.IdConta);

            var container = new SaldosIniciaisIRPFContainerDTO()
            {
                IdEmpresa = idEmpresa,
                NomeDaEmpresa = nomeDaEmpresa,
                DataDeReferencia = dataDeReferencia,
                Saldos = new List<SaldosIniciaisIRPFContainerDTO.Saldo>()
            };

            // Roots are the accounts with no parent id, ordered by Classificacao. Below the roots,
            // children come from ContasSubordinadas, not from IdContaMae.
            var contasRaiz = contas.Where(c => !c.IdContaMae.HasValue).OrderBy(c => c.Classificacao);

            foreach (var contaRaiz in contasRaiz.ToList())
            {
                var saldo = this.criaSaldo(contaRaiz, saldosDic.ContainsKey(contaRaiz.Id) ? saldosDic[contaRaiz.Id] : null);
                saldo.Saldos = this.carregaSaldosSubordinados(contaRaiz, saldosDic);

                container.Saldos.Add(saldo);
            }

            return container;
        }

        private SaldosIniciaisIRPFContainerDTO.Saldo criaSaldo(ContaIRPFBO conta, SaldoIRPFDTO saldoIRPF)
        {
            return new SaldosIniciaisIRPFContainerDTO.Saldo()
            {
                ContaAtiva = conta.Ativa,
                Classificacao = conta.Classificacao,
                CodigoReduzido = conta.CodigoReduzido,
                Grau = conta.Grau,
                IdConta = conta.Id,
                Nome = conta.Nome,
                ValorCredito = saldoIRPF?.ValorCredito,
                ValorDebito = saldoIRPF?.ValorDebito
            };
        }

        private List<SaldosIniciaisIRPFContainerDTO.Saldo> carregaSaldosSubordinados(ContaIRPFBO conta, IDictionary<int, SaldoIRPFDTO> saldosDic)
        {
            var contasCopy = conta.ContasSubordinadas.OrderBy(c => c.Classificacao).ToList();

            // Returning null rather than an empty list marks a leaf, and the filter below relies
            // on this. An account whose children were all dropped keeps an empty list and is
            // therefore kept itself.
            if (!contasCopy.Any()) // Se não tem contas alinha, termina aqui
                return null;

            var saldos = new List<SaldosIniciaisIRPFContainerDTO.Saldo>();

            foreach(var c in contasCopy)
            {
                var saldo = this.criaSaldo(c, saldosDic.ContainsKey(c.Id) ? saldosDic[c.Id] : null);
                saldo.Saldos = this.carregaSaldosSubordinados(c, saldosDic);

                // Example: an inactive leaf with debit null and credit 0 is skipped. The same leaf
                // with debit 5, or marked active, is kept.
                if (saldo.Saldos == null
                    && (saldo.ValorDebito ?? 0) == 0
                    && (saldo.ValorCredito ?? 0) == 0
                    && !saldo.ContaAtiva)
                    continue;

                saldos.Add(saldo);
            }

            return saldos;
        }
    }
}
