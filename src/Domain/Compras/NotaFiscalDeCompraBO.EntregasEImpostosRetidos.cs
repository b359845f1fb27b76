/*
 * Handles the parts of a purchase invoice that turn into follow-up records: accounts payable for
 * taxes withheld at source, debit entries for the accounting posting, deliveries against purchase
 * orders, and links to the fiscal coupons the invoice covers. Most methods read the invoice's own
 * state (items, retentions, entry type, accounting entry) and the shared `repositorio`, then
 * either change repository-tracked objects in place or return new objects for the caller to
 * persist. The order checks throw on the first rule broken. `ContabilizaOrigem` and
 * `ContabilizaEstoques` only build debit lists.
 */
using Constants.VO;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.entity;
using Domain.Estoques;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Compras
{
    public partial class NotaFiscalDeCompraBO : BasicBO
    {
        /// <summary>
        /// Get-only and created with the object, so callers fill these collections in place and
        /// never replace them or see them as null.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();
        public RetencoesDeImpostos Retencoes { get; } = new RetencoesDeImpostos();
        public List<NotaReferenciada> NotasReferenciadas { get; } = new List<NotaReferenciada>();

        public void AtualizaContasAPagarDeImpostosRetidos()
        {
            // These six origin labels limit the lookup to payables this method manages for
            // withheld taxes. Payables with other origins on the same invoice are never loaded or
            // touched.
            var impostos = new List<string> { "Retenção IR", "Retenção PIS", "Retenção COFINS", "Retenção CSLL", "Retenção ISS", "Retenção INSS" };
            // Keyed by `Origem`, so each tax has at most one payable per invoice. If two stored
            // payables share an origin, `ToDictionary` throws.
            var contasExistentes = repositorio.ContasAPagar
                .ListaContasAPagarPorOrigem(impostos, Id)
                .ToDictionary(c => c.Origem);
            // Builds an unsaved single-installment payable for one retention. It rejects the tax
            // parameter if it lacks an account, a due day or a supplier.
            ContaAPagar criaContaAPagar(Retencao retencao, ParametrosDasRetencoesDeImpostosDTO.Parametro parametro, string origem, int idAnoAgricola, string formaDeCobranca)
            {
                if (parametro.IdConta == 0)
                {
                    throw new Exception("Conta contábil para provisionamento do tributo " + retencao.NomeDoImposto + " não informada!");
                }
                if (parametro.DiaDeVencimento == 0)
                {
                    throw new Exception("Dia de vencimento do tributo " + retencao.NomeDoImposto + " não informado!");
                }
                if (parametro.IdFornecedor == 0)
                {
                    throw new Exception("Fornecedor para provisionamento do tributo " + retencao.NomeDoImposto + " não informado!");
                }
                // ISS is always dated from the emission date. The other taxes use the invoice due
                // date and fall back to the emission date when there is none.
                var dataDeReferencia = retencao.NomeDoImposto == "ISS" || !DataDeVencimento.HasValue ? DataDeEmissao : DataDeVencimento.Value;

                var dia = parametro.DiaDeVencimento;
                // Due date falls on the configured day of the month after the reference date. For
                // a December reference, month becomes 1 and the year moves forward by one.
                var mes = dataDeReferencia.Month < 12 ? dataDeReferencia.Month + 1 : 1;
                var ano = dataDeReferencia.Month < 12 ? dataDeReferencia.Year : dataDeReferencia.Year + 1;
                var vencimento = MyDate.GetNewDate(dia, mes, ano);
                // Steps the due date back one day at a time until `IsDiaUtil` accepts it, so a
                // non-business due day is paid earlier, never later.
                for (var hely = new MyDate(); !hely.IsDiaUtil(vencimento); vencimento = vencimento.AddDays(-1)) ;
                var conta = new ContaAPagar();
                conta.DataEmissao = DataDeEmissao;
                conta.DataFluxoDeCaixa = vencimento;
                conta.DataVencimento = vencimento;
                conta.IdAnoAgricola = idAnoAgricola;
                conta.IdEmpresa = (int)IdEmpresa;
                conta.IdFornecedor = (int)parametro.IdFornecedor;
                conta.IdMoeda = 1;
                conta.IdOrigem = Id;
                conta.IdUnidadeDeNegocio = IdUnidadeDeNegocio;
                // The custom format `#,###` prints nothing for a zero number, unlike `#,##0` used
                // in `HistoricoDoLancamento`.
                conta.NumeroDocumento = $"NF {NumeroNotaFiscal:#,###}";
                conta.NumeroParcela = "1/1";
                conta.Observacoes = $"{retencao.NomeDoImposto} RETIDO NA FONTE {Fornecedor.Nome} - CNPJ {Fornecedor.CpfCnpjFormatado}";
                conta.Origem = origem;
                conta.Tipo = "Titulo";
                conta.Valor = retencao.Valor;
                conta.ValorPrincipal = retencao.Valor;
                conta.FormaDeCobranca = formaDeCobranca;
                return conta;
            }

            var parametros = repositorio.ParametrosDeSistema.ConsultaParametrosDasRetencoesDeImpostos();
            // Takes the agricultural year from the existing accounting entry when there is one.
            // Otherwise it resolves the year from the emission date.
            var anoAgricola = LancamentoContabil?.AnoAgricola;
            if (anoAgricola == null)
            {
                anoAgricola = repositorio.AnosAgricolas.ConsultaOuCriaAno(DataDeEmissao);
                // An Id of 0 means the year was just built and not yet stored. It is saved and
                // submitted at once so it has a real Id to put on the payables, and the cache is
                // cleared so later lookups see it.
                if (anoAgricola.Id == 0)
                {
                    repositorio.AnosAgricolas.SalvaAno(anoAgricola);
                    repositorio.SubmitChanges();
                    repositorio.AnosAgricolas.LimpaCache();
                }
            }
            foreach (var retencao in Retencoes.Itens)
            {
                var parametro = parametros.ParametroDoImposto(retencao.NomeDoImposto);
                var origem = new Constants.Constants.OrigemDeContaAPagar().OrigemPorNomeDeImpostoRetido(retencao.NomeDoImposto);
                var contaExistente = contasExistentes.ContainsKey(origem) ? contasExistentes[origem] : null;
                // A retention with no value, a fleet reimbursable-expense entry, or a tax with no
                // configured supplier must not keep a payable. Any existing one is removed.
                if (retencao.Valor == 0 || TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas || parametro.IdFornecedor == 0)
                {
                    if (contaExistente != null)
                    {
                        // A payable with any amount paid blocks the whole update instead of being
                        // deleted.
                        if (contaExistente.ValorPago > 0)
                        {
                            throw new Exception($"Conta a pagar ref. {contaExistente.Origem} já está paga!");
                        }
                        repositorio.ContasAPagar.ExcluiContaAPagar(contaExistente, false);
                    }
                }
                else if (parametro.IdFornecedor != 0)
                {
                    if (contaExistente == null)
                    {
                        // New payables are created only through `criaContaAPagar`, so its
                        // parameter checks and due-date rule apply to them alone.
                        contaExistente = criaContaAPagar(retencao, parametro, origem, anoAgricola.Id, Fornecedor.FormaDeCobranca);
                        repositorio.ContasAPagar.SalvaNovaContaAPagar(contaExistente, false);
                    }
                    else
                    {
                        // Existing payables get the current amount, company, supplier and notes.
                        // Their due dates are left as they are.
                        contaExistente.DataEmissao = DataDeEmissao;
                        contaExistente.Valor = retencao.Valor;
                        contaExistente.ValorPrincipal = retencao.Valor;
                        contaExistente.IdEmpresa = (int)IdEmpresa;
                        contaExistente.IdFornecedor = parametro.IdFornecedor;
                        contaExistente.IdUnidadeDeNegocio = IdUnidadeDeNegocio;
                        contaExistente.Observacoes = $"{retencao.NomeDoImposto} RETIDO NA FONTE {Fornecedor.Nome} - CNPJ {Fornecedor.CpfCnpjFormatado}";
                    }
                }
            }
        }

        internal string HistoricoDoLancamento()
        {
            // The history template comes from a system parameter and defaults to just the invoice
            // number. Each placeholder is replaced by the invoice value it names, and the result
            // is cut to 150 characters.
            var historico = repositorio.ParametrosDeSistema.ValorDeParametro("HISTORICO_NOTAS_FISCAIS_DE_ENTRADA")
                ?? "NF [NumeroNF]";
            return historico.Replace("[NumeroNF]", NumeroNotaFiscal.ToString("#,##0"))
                .Replace("[NomeDoFornecedor]", Fornecedor.Nome)
                .Replace("[Observacoes]", Observacao)
                .Truncate(150);
        }

        /// <summary>
        /// Builds one debit per accounting-classification share of each user-classified item.
        /// Creditable ICMS and IPI are taken out of each share in proportion to its weight.
        /// </summary>
        List<LancamentoContabilBO.Partida> ContabilizaOrigem()
        {
            var partidasDebito = new List<LancamentoContabilBO.Partida>();
            foreach (var i in ItensClassificadosPeloUsuario)
            {
                var unidadeMedida = i.IdUnidade != null ? repositorio.UnidadesDeMedida.ConsultaUnidade((int)i.IdUnidade) : null;
                // Zero quantities drop both the number and the unit, leaving a history like "DE
                // <specifications>".
                var textoQtde = i.Quantidade == 0 ? string.Empty : i.Quantidade.ToString("#,###.####");
                var abrUnidade = i.Quantidade == 0 || unidadeMedida == null ? string.Empty : unidadeMedida.Abreviatura;
                var historicoItem = $"{textoQtde} {abrUnidade} DE {i.Especificacoes}";
                historicoItem = historicoItem.Trim().ToUpper().Replace("\n", " ");
                historicoItem = historicoItem.Truncate(100);
                // ICMS is deducted only when it is non-zero, the invoice is set to consider it
                // recoverable and the item generates credit. The IPI line applies the same three
                // conditions.
                var valorIcms = i.ValorIcms == 0 || !IsConsiderarIcmsARecuperar || !i.GeraCreditoIcms ? 0 : i.ValorIcms;
                var valorIpi = i.ValorIpi == 0 || !IsConsiderarIpiARecuperar || !i.GeraCreditoIpi ? 0 : i.ValorIpi;
                var debitos = new List<LancamentoContabilBO.Partida>();
                foreach (var parcela in i.ClassificacaoContabil.Itens)
                {
                    // The share's weight in the item total. For a 100.00 item with a 60.00 share
                    // and 10.00 creditable ICMS, p is 0.6, icms is 6.00 and the debit is 54.00.
                    var p = parcela.Valor / i.ValorLiquido;
                    var icms = Math.Round((decimal)(p * valorIcms), 2);
                    var ipi = Math.Round((decimal)(p * valorIpi), 2);
                    // Shares without an account produce no debit. Their value then flows into the
                    // last debit through the balancing step below.
                    if (parcela.IdContaContabil != null)
                    {
                        var d = new LancamentoContabilBO.Partida
                        {
                            IdContaContabil = (int)parcela.IdContaContabil,
                            IdCentroDeCustos = parcela.IdCentroDeCustos,
                            IdUnidadeDeNegocios = parcela.IdUnidadeDeNegocio,
                            IdClienteFornecedor = parcela.IdClienteFornecedor,
                            IdImovelRural = parcela.IdImovelRural,
                            ValorDebito = parcela.Valor - icms - ipi,
                            TipoDeVinculo = "Item NF Fornecedor",
                            IdVinculo = i.Id,
                            Historico = historicoItem,
                        };
                        debitos.Add(d);
                        partidasDebito.Add(d);
                    }
                }
                if (debitos.Any())
                {
                    // Makes the item's debits plus the deducted taxes add up exactly to
                    // `ValorLiquido`. For example, shares of 33.33, 33.33 and 33.34 with ICMS
                    // 10.00 give debits of 30.00, 30.00 and 30.01, totaling 100.01. The difference
                    // of -0.01 then brings the last debit to 30.00.
                    var somaDebitos = debitos.Sum(d => (decimal)d.ValorDebito);
                    var valorImpostos = valorIcms + valorIpi;
                    var totalGeral = somaDebitos + valorImpostos;
                    var diferenca = i.ValorLiquido - totalGeral;
                    if (diferenca != 0)
                    {
                        debitos.Last().ValorDebito += diferenca;
                    }
                }
            }
            return partidasDebito;
        }

        /// <summary>
        /// Produces one debit per stock item on its stock group's account, for the net value minus
        /// creditable ICMS and IPI. It does no proportional split or balancing.
        /// </summary>
        List<LancamentoContabilBO.Partida> ContabilizaEstoques()
        {
            var debitos = new List<LancamentoContabilBO.Partida>();
            foreach (var i in ItensAEstocar)
            {
                // Without a stock item there is no stock group account to debit, so the whole
                // posting is rejected.
                if (i.IdItem == null)
                {
                    throw new Exception("Item de estoque não informado para " + i.Especificacoes);
                }
                var unidadeMedida = i.IdUnidade != null ? repositorio.UnidadesDeMedida.ConsultaUnidade((int)i.IdUnidade) : null;
                var textoQtde = i.Quantidade == 0 ? string.Empty : i.Quantidade.ToString("#,###.####");
                var abrUnidade = i.Quantidade == 0 || unidadeMedida == null ? string.Empty : unidadeMedida.Abreviatura;
                var historicoItem = textoQtde + " " + abrUnidade + " DE " + i.Especificacoes;
                historicoItem = historicoItem.Trim().ToUpper().Replace("\n", " ");
                var valorIcms = i.ValorIcms == 0 || !IsConsiderarIcmsARecuperar || !i.GeraCreditoIcms ? 0 : i.ValorIcms;
                var valorIpi = i.ValorIpi == 0 || !IsConsiderarIpiARecuperar || !i.GeraCreditoIpi ? 0 : i.ValorIpi;
                // The rural property comes from the item's first classification share. If there is
                // none, it falls back to the state registration's main property.
                var idImovel = i.ClassificacaoContabil?.Itens?.FirstOrDefault()?.IdImovelRural;
                var d = new LancamentoContabilBO.Partida
                {
                    Historico = historicoItem.Truncate(100),
                    IdContaContabil = i.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    IdImovelRural = idImovel ?? InscricaoEstadual?.ImovelPrincipal?.Id,
                    IdVinculo = i.Id,
                    TipoDeVinculo = "Item NF Fornecedor",
                    ValorDebito = i.ValorLiquido - valorIcms - valorIpi
                };
                debitos.Add(d);
            }
            return debitos;
        }

        public List<EntregaDeCompraBO> GeraEntregas()
        {
            // Advance-billing entries generate no deliveries.
            if (TipoDeEntrada == TipoDeEntradaVO.FaturamentoAntecipado)
            {
                return new List<EntregaDeCompraBO>();
            }
            // Loads units of measure from the purchase order before `GeraEntrega` runs on each
            // item. Only items linked to an order are considered, and items whose `GeraEntrega`
            // returns null are skipped.
            repositorio.NotasFiscaisDeCompra.CarregaUnidadesDeMedidaDaOrdemDeCompra(this);
            var entregas = new List<EntregaDeCompraBO>();
            foreach (var i in Itens.Where(i => i.IsVinculadoAOrdemDeCompra))
            {
                var entrega = i.GeraEntrega();
                if (entrega != null)
                {
                    entregas.Add(entrega);
                }
            }
            return entregas;
        }

        /// <summary>
        /// Validates invoices against regular purchase orders. It rejects recurring-service orders
        /// and any ordered item whose recorded delivered total exceeds the quantity ordered.
        /// </summary>
        public void VerificaQuantidadesDaOrdemDeCompra()
        {
            var ordens = repositorio.OrdensDeCompras.ListaOrdensRelacionadasANotaFiscalDeCompra(Id);
            if (!ordens.Any())
            {
                return;
            }
            repositorio.Associa(ordens);
            // This check and the one in `VerificaOrdensDeComprasDeServicosRecorrentes` are
            // opposites. One invoice's orders must be either all regular or all recurring
            // services.
            if (ordens.Any(o => o.TipoDeOrdem == "Serviços recorrentes"))
            {
                throw new Exception("Tipo de ordem incompatível com o tipo de entrada da nota!");
            }
            // Duplicate order-item ids are collapsed so each item's totals are queried once.
            var idsDosItens = Itens.Where(i => i.IdItemDeOrdemDeCompra != null).Select(i => (int)i.IdItemDeOrdemDeCompra).Distinct().ToList();
            if (!idsDosItens.Any())
            {
                return;
            }
            if (repositorio.EntregasDeCompras.ListaTotaisEntreguesPorItemDeOrdem(idsDosItens).Any(e => e.QuantidadeEntregue > e.QuantidadePedida))
            {
                throw new Exception("Quantidade(s) acima da ordem de compra!");
            }
        }

        /// <summary>
        /// Validates invoices against recurring-service orders, one reference month per item. A
        /// month with more than one recorded delivery throws. A month with exactly one is checked
        /// against that month's financial installment.
        /// </summary>
        public void VerificaOrdensDeComprasDeServicosRecorrentes()
        {
            var ordens = repositorio.OrdensDeCompras.ListaOrdensRelacionadasANotaFiscalDeCompra(Id);
            if (!ordens.Any())
            {
                return;
            }
            repositorio.Associa(ordens);
            if (ordens.Any(o => o.TipoDeOrdem != "Serviços recorrentes"))
            {
                throw new Exception("Tipo de ordem incompatível com o tipo de entrada da nota!");
            }
            var idsDosItens = Itens.Where(i => i.IdItemDeOrdemDeCompra != null).Select(i => (int)i.IdItemDeOrdemDeCompra).Distinct().ToList();
            if (!idsDosItens.Any())
            {
                return;
            }
            var entregas = repositorio.EntregasDeCompras.ListaEntregasDeItensDeOrdensDeCompras(idsDosItens);
            repositorio.Associa(entregas);
            var entregasPorItem = entregas.ToLookup(e => e.IdItemDeOrdemDeCompra);
            foreach (var item in Itens)
            {
                if (item.IdItemDeOrdemDeCompra == null || item.MesDeReferencia == null)
                {
                    continue;
                }
                // Normalizes the reference month to its first day so it compares equal to the
                // stored delivery and installment months.
                var mesDeReferencia = new DateTime(item.MesDeReferencia.Ano, item.MesDeReferencia.Mes, 1);
                var entrega = entregasPorItem[(int)item.IdItemDeOrdemDeCompra].Where(e => e.MesDeReferencia == mesDeReferencia);
                // A month with no recorded delivery is skipped and not checked against the
                // installment.
                if (!entrega.Any())
                {
                    continue;
                }
                if (entrega.Count() > 1)
                {
                    throw new Exception($"Serviço já lançado para o mês {item.MesDeReferencia.Mes}/{item.MesDeReferencia.Ano}!");
                }
                var ordemDeCompra = ordens.FirstOrDefault(o => o.ContemItem((int)item.IdItemDeOrdemDeCompra));
                if (ordemDeCompra == null)
                {
                    continue;
                }
                var parcela = ordemDeCompra.Parcelas.FirstOrDefault(p => p.MesDeReferencia == mesDeReferencia);
                if (parcela == null)
                {
                    throw new Exception($"A ordem de compra não possui previsão financeira para {mesDeReferencia.Month:00}/{mesDeReferencia.Year}!");
                }
                // Allowed variation is a percentage above the installment. With an installment of
                // 1000 and a variation of 5, anything above 1050 is rejected.
                if (item.ValorFinalLiquido > parcela.Valor * (1 + ordemDeCompra.VariacaoPercentualPermitida / 100))
                {
                    throw new Exception("Valor superior à previsão financeira do mês!");
                }
            }
        }

        /// <summary>
        /// True when any item of this invoice has the given Id.
        /// </summary>
        public bool ContemItem(int idItem)
        {
            return Itens.Any(i => i.Id == idItem);
        }

        /// <summary>
        /// Finds the account of the debit linked to this item in the accounting entry. It returns
        /// null when there is no entry or no linked debit.
        /// </summary>
        public ContaContabilBO ContaContabilSped(int idItem)
        {
            return LancamentoContabil?.Debitos.FirstOrDefault(d => d.IdVinculo != null && (int)d.IdVinculo == idItem)?.ContaContabil;
        }

        /// <summary>
        /// Builds an integration record that marks the invoice as settled without a payable. It
        /// requires that the invoice has no dispensation or payable yet and, except for transfers
        /// and sales returns, an accounting entry. The record is returned, not stored.
        /// </summary>
        public IntegracaoDeNotaFiscalDeFornecedorBO DispensaLancamentoEmContasAPagar()
        {
            if (Integracoes.Any(i => i.IsLancamentoContabil || i.IsRemessaOuTransferencia))
            {
                throw new Exception(string.Format("Nota {0} já dispensada!", NumeroNotaFiscal));
            }
            if (Integracoes.Any(i => i.IsContasAPagar))
            {
                throw new Exception(string.Format("Nota {0} já lançada em contas a pagar!", NumeroNotaFiscal));
            }
            if (TipoDeEntrada != TipoDeEntradaVO.RemessaOuTransferencia && TipoDeEntrada != TipoDeEntradaVO.DevolucaoDeVenda
                && LancamentoContabil == null)
            {
                throw new Exception(string.Format("Nota {0} não contabilizada!", NumeroNotaFiscal));
            }
            return new IntegracaoDeNotaFiscalDeFornecedorBO
            {
                Data = DateTime.Today,
                IdNotaFiscal = Id,
                TipoDeIntegracao = TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia ? "REMESSA OU TRANSFERÊNCIA" : "LANCAMENTO CONTABIL",
                IdObjeto = TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia ? 0 : LancamentoContabil?.Id ?? 0,
                Valor = TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia ? ValorLiquido : LancamentoContabil?.Valor ?? 0,
            };
        }

        /// <summary>
        /// Works out which coupons change their link to this invoice and returns only those. For
        /// example, with stored coupons {1, 2} and coupons {2, 3} passed in, coupon 3 is linked,
        /// coupon 1 is unlinked and coupon 2 is left out.
        /// </summary>
        public List<NotaFiscalDeCompraBO> AcobertaCuponsFiscais(NotaFiscalDeCompraDTO notaDTO)
        {
            var idsDosCupons = notaDTO.CuponsFiscaisAcobertados == null
                ? new List<int>() : notaDTO.CuponsFiscaisAcobertados.Select(c => (int)c.Id).ToList();
            var cuponsPassados = idsDosCupons.Any()
                ? repositorio.NotasFiscaisDeCompra.ListaNotas(idsDosCupons) : new List<NotaFiscalDeCompraBO>();
            // An unsaved invoice (DTO Id of 0) has no stored coupons, so every coupon passed in is
            // treated as new.
            var cuponsArmazenados = notaDTO.Id == 0 ? new Dictionary<int, NotaFiscalDeCompraBO>()
                : repositorio.NotasFiscaisDeCompra.ListaCuponsFiscaisAcobertados(Id).ToDictionary(c => c.Id);
            var cuponsAlterados = new List<NotaFiscalDeCompraBO>();
            foreach (var c in cuponsPassados)
            {
                // `Remove` returns true only for coupons already linked. Removing them leaves just
                // the coupons that must be unlinked after the loop.
                if (!cuponsArmazenados.Remove(c.Id))
                {
                    c.IdNotaMae = Id;
                    cuponsAlterados.Add(c);
                }
            }
            foreach (var c in cuponsArmazenados.Values)
            {
                c.IdNotaMae = null;
                cuponsAlterados.Add(c);
            }
            return cuponsAlterados;
        }
    }
}
