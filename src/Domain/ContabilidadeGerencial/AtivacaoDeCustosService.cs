/*
 * Runs a cost-activation command, one item at a time. Each item creates and saves an
 * `AtivacaoDeCustosBO`, reads the costs to activate and saves the activation entry. If the command
 * asks to zero the culture-in-formation accounts, it also splits that account's remaining balance
 * between CMV and stock for the month of the period end. Changes are submitted per item. The
 * reader properties must be assigned before calling `AtivaCustos`. `AtivaCustos` stores the
 * command and user in fields that the per-item helpers read.
 */
using System;
using System.Collections.Generic;
using Domain.interfaces;
using System.Linq;
using Domain;
using Domain.service;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace Domain.ContabilidadeGerencial
{
    public class AtivacaoDeCustosService: BasicService
    {
        #region Propriedades

        public ICustoAAtivarReader CustoAAtivarReader { get; set; }
        public IMovimentoContabilReader MovimentoContabilReader { get; set; }
        public ISumarioDeProducaoPorMesReader SumarioDeProducaoReader { get; set; }
        public ISumarioDeVendasPorMesReader SumarioDeVendasReader { get; set; }
        public ISaldoEmEstoquePorAnoDeBalancoReader SaldoEmEstoqueReader { get; set; }
        /// <summary>
        /// Set by `AtivaCustos` and read by `ativaCustos` and the stock-movement step; a second
        /// call overwrites them.
        /// </summary>
        private DataTransfer.DTO.ComandoDeAtivacaoDeCustosDTO comando;
        private int idUsuario;

        #endregion

        #region Métodos

        public void AtivaCustos(DataTransfer.DTO.ComandoDeAtivacaoDeCustosDTO comando, int idUsuario)
        {
            this.comando = comando;
            this.idUsuario = idUsuario;

            // Items run in order of agricultural year and then period end, and each is submitted
            // before the next one starts.
            comando.Itens = comando.Itens.OrderBy(i => i.IdAnoAgricola).ThenBy(i=> i.Periodo.DataFinal).ToList();

            foreach (var item in comando.Itens)
            {
                ativaCustos(item);
            }
        }

        private void ativaCustos(DataTransfer.DTO.ComandoDeAtivacaoDeCustosDTO.ItemDTO itemDeComando)
        {
            var ativacao = new AtivacaoDeCustosBO
            {
                IdEmpresa = itemDeComando.IdEmpresa,
                IdAnoAgricola = itemDeComando.IdAnoAgricola,
                IdCultura = itemDeComando.IdCultura,
                Repositorio = repositorio
            };

            // The activation record is saved before its entries are built and saved.
            repositorio.AtivacoesDeCustos.SalvaAtivacao(ativacao);

            var custos = CustoAAtivarReader.ListaCustosAAtivar(itemDeComando.IdEmpresa, itemDeComando.IdAnoAgricola, itemDeComando.IdCultura, itemDeComando.Periodo);

            // The entry is dated at the end of the item's period.
            var lancamentoDeAtivacao = ativacao.ContabilizaAtivacao(custos, itemDeComando.Periodo.DataFinal);

            Repositorio.LancamentosContabeis.Salva(lancamentoDeAtivacao);

            if (comando.IsZerarContasDeCulturasEmFormacao)
                ajusta(ativacao, itemDeComando, custos);

            // Everything from this item, including any adjustments, is committed together.
            Repositorio.SubmitChanges();
        }

        private void ajusta(AtivacaoDeCustosBO ativacao, ComandoDeAtivacaoDeCustosDTO.ItemDTO itemDeComando, List<CustoAAtivarDTO> custos)
        {
            const int saldoZero = 0;
            var mes = itemDeComando.Periodo.DataFinal.Month;
            var ano = itemDeComando.Periodo.DataFinal.Year;

            // Accumulated movement of the formation account up to the period end. Without it there
            // is nothing to settle.
            var movimento = MovimentoContabilReader.ConsultaMovimentoAte(ativacao.Cultura.IdContaCulturasEmFormacao.Value, itemDeComando.IdEmpresa, itemDeComando.IdAnoAgricola, itemDeComando.Periodo.DataFinal);

            if (movimento == null)
                return;

            var sumarios = SumarioDeProducaoReader.ListaSumarios(itemDeComando.IdEmpresa, itemDeComando.IdAnoAgricola, itemDeComando.IdCultura);
            var vendas = SumarioDeVendasReader.ListaSumarios(itemDeComando.IdEmpresa, itemDeComando.IdAnoAgricola, itemDeComando.IdCultura);
            var estoques = SaldoEmEstoqueReader.ListaSaldos(itemDeComando.IdEmpresa, itemDeComando.IdCultura);

            var totalProducao = sumarios.Any() ? sumarios.Sum(p => p.Quantidade) : 0;
            // With no production recorded, the adjustment stops after a submit.
            if (totalProducao == saldoZero)
            {
                Repositorio.SubmitChanges();
                return;
            }

            var somaDoCustoAAtivar = custos.Sum(c => c.Valor);
            // The just-saved activation entry changes the formation account by exactly the sum of
            // the costs. Adding it gives the balance that must be cleared.
            var valorDoAjusteContabil = movimento.ValorDebito - movimento.ValorCredito + somaDoCustoAAtivar;
            if (valorDoAjusteContabil == 0)
                return;

            var vendasLookup = vendas.ToLookup(p => (p.Ano, p.Mes));
            var estoquesLookup = estoques.ToLookup(e => (e.Ano, e.Mes));

            // Sales and stock are taken only for the month and year of the period end.
            var totalVendas = vendasLookup.Contains((ano, mes)) ? vendasLookup[(ano, mes)].Sum(v => v.Quantidade) : 0;
            var saldoEmEstoqueNoMes = estoquesLookup.Contains((ano, mes)) ? estoquesLookup[(ano, mes)].Sum(e => e.QuantidadeSaldo) : 0;
            var totalDoSaldoDeVendasEEstoque = totalVendas + saldoEmEstoqueNoMes;
            if (totalDoSaldoDeVendasEEstoque == saldoZero)
                return;

            // The CMV share is the adjustment times the sold part of (sold + in stock), rounded to
            // cents. It is zero when nothing was sold.
            var valorDoAjusteDeCmv = totalVendas == 0 ? 0 : decimal.Round(valorDoAjusteContabil * (totalVendas/totalDoSaldoDeVendasEEstoque), 2);

            // These local functions capture `valorDoAjusteDeCmv` and the stock step changes it, so
            // the stock step must run before the CMV step.
            void contabilizaAjusteDeEstoque()
            {
                var diferenca = valorDoAjusteContabil - valorDoAjusteDeCmv;
                var valoresDosAjustes = new Dictionary<(int, int), decimal>();
                var saldosEmEstoquePorItemELocal = estoquesLookup[(ano, mes)].ToList();

                foreach (var saldoDeEstoque in saldosEmEstoquePorItemELocal)
                {
                    if (saldoDeEstoque.QuantidadeSaldo == saldoZero)
                        continue;

                    // Each item with stock gets the part of the non-CMV difference matching its
                    // share of the month's stock quantity.
                    var valor = decimal.Round(diferenca * (saldoDeEstoque.QuantidadeSaldo / saldoEmEstoqueNoMes), 2);

                    if (valor < 0)
                    {
                        // When the item's stock value is already negative, the item gets no stock
                        // adjustment and its share is folded into the CMV amount.
                        if (saldoDeEstoque.ValorSaldo < 0)
                        {
                            valorDoAjusteDeCmv = valorDoAjusteDeCmv + Math.Abs(valor);
                            continue;
                        }

                        // A reduction larger than the item's stock value is capped at that value,
                        // and the excess goes to CMV. Example: share -50 on a value of 20 gives
                        // -20 to stock and -30 to CMV.
                        if (Math.Abs(valor) > saldoDeEstoque.ValorSaldo)
                        {
                            var diferencaArecuperar = Math.Abs(valor) - saldoDeEstoque.ValorSaldo;
                            valor = -saldoDeEstoque.ValorSaldo;
                            valorDoAjusteDeCmv = valorDoAjusteDeCmv - diferencaArecuperar;
                        }
                    }

                    valoresDosAjustes.Add((saldoDeEstoque.IdItem, saldoDeEstoque.IdLocal), valor);
                }

                var somaDosDiferencasLancadasEmEstoque = valoresDosAjustes.Values.Sum() + valorDoAjusteDeCmv;

                // Rounding and the shifts above can leave a residue. Moving it into CMV makes
                // stock adjustments plus CMV equal `valorDoAjusteContabil` exactly.
                var diferencaAposNormalizacao = valorDoAjusteContabil - somaDosDiferencasLancadasEmEstoque;

                if (diferencaAposNormalizacao != 0)
                    valorDoAjusteDeCmv = valorDoAjusteDeCmv + diferencaAposNormalizacao;

                var lancamentoContabilDeAjustes = ativacao.ContabilizaAjusteFinanceiroDeEstoque(saldosEmEstoquePorItemELocal, valoresDosAjustes, itemDeComando.Periodo.DataFinal);

                Repositorio.LancamentosContabeis.Salva(lancamentoContabilDeAjustes);

                // One value-only stock movement per adjusted item and location, matching the lines
                // of the ledger entry.
                foreach(var saldoDeEstoque in saldosEmEstoquePorItemELocal)
                {
                    if (!valoresDosAjustes.ContainsKey((saldoDeEstoque.IdItem, saldoDeEstoque.IdLocal)))
                        continue;

                    var valor = valoresDosAjustes[(saldoDeEstoque.IdItem, saldoDeEstoque.IdLocal)];

                    var movimentoDeEstoque = ativacao.CriaMovimentoDeAjusteFinanceiroDeEstoque(saldoDeEstoque, idUsuario, valor, itemDeComando.Periodo.DataFinal);

                    Repositorio.MovimentosDeEstoque.SalvaMovimento(movimentoDeEstoque);
                }
            }

            void contabilizaAjusteDeCmv()
            {
                // A zero CMV amount, whether computed or left after the stock step, produces no
                // entry.
                if (valorDoAjusteDeCmv == 0)
                    return;

                var vendasDoAnoEMes = vendasLookup[(ano, mes)].ToList();
                // The CMV entry is dated at the last day of the sales month, not at the period
                // end.
                var dataDeReferencia = MyDate.UltimoDiaDoMes(mes, ano);

                var lancamentoDeAjusteDeCmv = ativacao.ContabilizaAjusteDeCmv(valorDoAjusteDeCmv, vendasDoAnoEMes, dataDeReferencia);

                Repositorio.LancamentosContabeis.Salva(lancamentoDeAjusteDeCmv);
            }

            // The stock step runs only when the month has positive stock quantity; otherwise the
            // whole adjustment stays in the CMV amount.
            if (saldoEmEstoqueNoMes > saldoZero)
                contabilizaAjusteDeEstoque();

            contabilizaAjusteDeCmv();
        }

        #endregion
    }
}
