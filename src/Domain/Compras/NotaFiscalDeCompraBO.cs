/*
 * Adds derived values and child-management operations to a purchase invoice business object.
 * Computed properties read Itens, Integracoes and system parameters through repositorio to produce
 * totals, flags and filtered item lists, mostly recomputed on every read. The add methods attach a
 * child by giving it the repository and the note's Id and subscribing its NotaChanged handler to
 * the note's PropertyChanged event, and the remove methods undo both steps. MergeRetencoes
 * rebuilds the withholding list from tax names, reusing existing entries, and
 * CalculaValorEmMoedaEstrangeira fills each qualifying item's foreign-currency net value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Constants.VO;
using Domain.Estoques;
using Domain.Vendas;
using Domain.Financeiro;
using Infra.TypeExtension;

namespace Domain.Compras
{
    public partial class NotaFiscalDeCompraBO : BasicBO
    {
        /// <summary>
        /// Keeps items with a positive IPI value that also generate IPI credit; a null Itens yields
        /// a new empty list, so callers can iterate without a null check. A fresh list is built on
        /// each read, so changing the result does not change Itens.
        /// </summary>
        public List<NotaFiscalDeCompraBO.Item> ItensComIPIARecuperar
        {
            get
            {
                if (Itens != null)
                    return Itens.Where(i => i.ValorIpi > 0 && i.GeraCreditoIpi).ToList();

                return new List<NotaFiscalDeCompraBO.Item>();
            }
        }

        public List<NotaFiscalDeCompraBO.Item> ManutencoesDeAtivoFixo
        {
            get
            {
                // Destino is matched by exact string, so case and accents must be identical; an
                // item with a matching destination but no IdItemDeImobilizado is left out.
                return Itens.Where(i => (i.Destino == "Manutenção corretiva de ativo fixo" || i.Destino == "Manutenção preventiva de ativo fixo") && i.IdItemDeImobilizado.HasValue).ToList();
            }
        }

        public List<NotaFiscalDeCompraBO.Item> ItensComIndicacaoDeLocalDeArmazenagemDeOrigem
        {
            get
            {
                return Itens.Where(i => i.IdLocalDeArmazenagemDeOrigem.HasValue).ToList();
            }
        }

        /// <summary>
        /// Returns the client of the first item that has one, in list order, without comparing the
        /// others: items with clients 7 and 9 give 7. The All check guarantees First finds a match
        /// and cannot throw; null, empty or client-less Itens give null.
        /// </summary>
        public int? IdClienteVinculado
        {
            get
            {
                if (Itens == null)
                    return null;

                if (!Itens.Any())
                    return null;

                if (Itens.All(i => !i.IdCliente.HasValue))
                    return null;

                return Itens.First(i => i.IdCliente.HasValue).IdCliente.Value;
            }
        }

        public bool PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira
        {
            // An item with no currency id counts as not foreign here; only a set id other than 1
            // makes this true.
            get { return Itens.Any(i => i.IdMoedaDaOrdemDeCompra.HasValue && i.IdMoedaDaOrdemDeCompra.Value != 1); }
        }

        public decimal ValorNaoReembolsavel
        {
            get { return Itens.Sum(i => i.ValorNaoReembolsavel); }
        }

        /// <summary>
        /// Only the two reimbursable-expense entry types yield a value; any other type, including
        /// null, gives 0. With ValorLiquido 900, discounts 100 and non-reimbursable 200, the fleet
        /// type adds discounts back and gives 800, while the plain type gives 700.
        /// </summary>
        public decimal ValorReembolsavel
        {
            get 
            {
                if (TipoDeEntrada == null)
                    return 0M;

                if (TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
                    return ValorLiquido + ValorTotalDosDescontos - ValorNaoReembolsavel;

                if (TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis)
                    return ValorLiquido - ValorNaoReembolsavel;

                return 0M;
            }
        }

        public decimal ValorLiquidoDosItens
        {
            get
            {
                if (Itens != null)
                    return Itens.Sum(i => i.ValorLiquido);

                return 0M;
            }
        }

        public decimal ValorIntegrado
        {
            get
            {
                return Integracoes.Sum(i => i.Valor);
            }
        }

        /// <summary>
        /// Net value minus the sum of Integracoes: 1000 net with integrations of 300 and 200 leaves
        /// 500; it goes negative once integrations exceed the net value.
        /// </summary>
        public decimal SaldoAIntegrar
        {
            get
            {
                return ValorLiquido - ValorIntegrado;
            }
        }

        public decimal ValorTotalDosDescontos
        {
            get
            {
                if (Itens != null && Itens.Any())
                    return Itens.Sum(i => i.ValorDesconto);

                return 0M;
            }
        }

        public bool PossuiVinculoComOrdemDeCompra
        {
            get
            {
                if (Itens != null)
                    return Itens.Any(i => i.IdItemDeOrdemDeCompra.HasValue);

                return false;
            }
        }

        public bool PossuiVinculoComClienteDORNEVO
        {
            get
            {
                if (Itens != null)
                    return Itens.Any(i => i.IdCliente.HasValue);

                return false;
            }
        }

        /// <summary>
        /// Adds quantity times the unit's kg factor per item, skipping items without a unit or
        /// factor. Each product is truncated toward zero before summing, so two items of 0.6 kg
        /// give 0, not 1; a product beyond int range makes the decimal-to-int cast throw.
        /// </summary>
        public int PesoLiquido
        {
            get
            {
                int pesoLiquidoCalculado = 0;

                foreach (var item in Itens)
                {
                    if (item.UnidadeDeMedida != null)
                    {
                        if (item.UnidadeDeMedida.FatorDeConversaoParaKg != null)
                            pesoLiquidoCalculado = pesoLiquidoCalculado + (int)(item.Quantidade * (decimal)item.UnidadeDeMedida.FatorDeConversaoParaKg);
                    }
                }

                return pesoLiquidoCalculado;
            }
        }

        public string InformacoesComplementaresSemCaracteresDeControle
        {
            get
            {
                if (string.IsNullOrEmpty(this.InformacoesComplementares))
                    return null;

                // Trim and Truncate run once before the replacements, so line breaks or pipes that
                // become spaces at the edges are only removed by the last Trim; whitespace-only
                // text gives an empty string, not null.
                return this.InformacoesComplementares.Truncate(255).Trim().Replace("\n", " ").Replace("\r", " ").Replace("|", " ").Trim();
            }
        }

        public bool IsVerticalAgricola
        {
            // Queries the parameter on every read, unlike the cached ICMS and IPI flags below.
            get { return repositorio.ParametrosDeSistema.ValorDeParametro("VERTICAL") == "Agrícola"; }
        }

        public bool IsSpedAtivado
        {
            get { return repositorio.ParametrosDeSistema.ValorDeParametroAsBool("SPED_FISCAL_ICMS_IPI_ATIVADO"); }
        }

        public bool IsCompra
        {
            // These five checks compare IdTipoDeEntrada with the constant's Id, while the other
            // entry-type checks compare the TipoDeEntrada value itself.
            get { return this.IdTipoDeEntrada == TipoDeEntradaVO.Compra.Id; }
        }

        public bool IsFaturamentoAntecipado
        {
            get { return this.IdTipoDeEntrada == TipoDeEntradaVO.FaturamentoAntecipado.Id; }
        }

        public bool IsDespesasReembolsaveis
        {
            get { return this.IdTipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis.Id; }
        }

        public bool IsAcobertamentoDeCF
        {
            get { return this.IdTipoDeEntrada == TipoDeEntradaVO.AcobertamentoDeCF.Id; }
        }

        public bool IsOutrasEntradas
        {
            get { return this.IdTipoDeEntrada == TipoDeEntradaVO.OutrasEntradas.Id; }
        }

        public bool IsEntradaDeGestaoDeFrotas
        {
            get
            {
                return this.TipoDeEntrada == TipoDeEntradaVO.CompraGestaoDeFrotas ||
                    this.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas ||
                    this.TipoDeEntrada == TipoDeEntradaVO.DespesasNaoReembolsaveisGestaoDeFrotas;
            }
        }

        public bool IsCfopDeEntradaObrigatorio
        {
            // Required only when the SPED parameter is on and the note has a fiscal document code.
            get { return IsSpedAtivado && CodigoDocumentoFiscalIcms != null; }
        }

        public bool IsConsiderarIcmsARecuperar
        {
            get
            {
                // The first read stores the parameter result in isConsiderarIcmsARecuperar, so
                // later reads on this instance skip the repository and do not see a later change
                // to the parameter; the flag is true when the configured account number is above
                // 0.
                if (isConsiderarIcmsARecuperar.HasValue)
                    return isConsiderarIcmsARecuperar.Value;

                isConsiderarIcmsARecuperar = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("CONTA_CONTABIL_ICMS_A_RECUPERAR") > 0;

                return isConsiderarIcmsARecuperar.Value;
            } 
        }

        public bool IsConsiderarIpiARecuperar
        {
            get
            {
                // Same per-instance caching as the ICMS flag, driven by the IPI account parameter.
                if (isConsiderarIpiARecuperar.HasValue)
                    return isConsiderarIpiARecuperar.Value;

                isConsiderarIpiARecuperar = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("CONTA_CONTABIL_IPI_A_RECUPERAR") > 0;

                return isConsiderarIpiARecuperar.Value;
            }
        }

        public bool IsDeveGerarDispensaAutomaticaDeContasAPagar
        {
            get
            {
                // Exactly five entry types qualify; a null TipoDeEntrada matches none and gives
                // false.
                return this.TipoDeEntrada == TipoDeEntradaVO.Bonificacao ||
                    this.TipoDeEntrada == TipoDeEntradaVO.DevolucaoDeVenda ||
                    this.TipoDeEntrada == TipoDeEntradaVO.RecebimentoDeCompraJaFaturada ||
                    this.TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia ||
                    this.TipoDeEntrada == TipoDeEntradaVO.CompraComCFePosteriorEmissaoDeNF;
            }
        }

        public bool IsDevolucaoDeVenda
        {
            get { return this.TipoDeEntrada == TipoDeEntradaVO.DevolucaoDeVenda; }
        }

        public bool IsRemessaOuTransferencia
        {
            get { return this.TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia; }
        }

        public bool IsServicoRecorrente
        {
            get{ return this.IdTipoDeEntrada == TipoDeEntradaVO.ServicosRecorrentes.Id; }
        }

        public void AdicionaItem(NotaFiscalDeCompraBO.Item item)
        {
            // IdNota copies the current Id at call time, so an item added before the note has its
            // final Id keeps the older value. Each call subscribes again, so adding the same item
            // twice puts it twice in Itens with two subscriptions.
            item.Repositorio = repositorio;
            item.IdNota = Id;
            item.NotaFiscal = this;
            this.PropertyChanged += new PropertyChangedEventHandler(item.NotaChanged);
            this.Itens.Add(item);
        }

        public void AdicionaRetencao(NotaFiscalDeCompraBO.Retencao retencao)
        {
            // Unlike AdicionaItem, no back-reference to the note is set on the withholding.
            retencao.Repositorio = repositorio;
            retencao.IdNota = Id;
            this.PropertyChanged += new PropertyChangedEventHandler(retencao.NotaChanged);
            this.Retencoes.Itens.Add(retencao);
        }

        public void AdicionaNotaReferenciada(NotaFiscalDeCompraBO.NotaReferenciada notaReferenciada)
        {
            notaReferenciada.Repositorio = repositorio;
            notaReferenciada.IdNota = Id;
            this.PropertyChanged += new PropertyChangedEventHandler(notaReferenciada.NotaChanged);
            this.NotasReferenciadas.Add(notaReferenciada);
        }

        public void AdicionaItens(IEnumerable<NotaFiscalDeCompraBO.Item> itens)
        {
            foreach (var itemAAdicionar in itens)
                AdicionaItem(itemAAdicionar);
        }

        public void AdicionaRetencoes(IEnumerable<NotaFiscalDeCompraBO.Retencao> retencoes)
        {
            foreach (var retencaoAAdicionar in retencoes)
                AdicionaRetencao(retencaoAAdicionar);
        }

        public void AdicionaNotasReferenciadas(IEnumerable<NotaFiscalDeCompraBO.NotaReferenciada> notasReferenciadas)
        {
            foreach (var notaReferenciadaAAdicionar in notasReferenciadas)
                AdicionaNotaReferenciada(notaReferenciadaAAdicionar);
        }

        public void RemoveItem(NotaFiscalDeCompraBO.Item item)
        {
            try
            {
                this.Itens.Remove(item);
                // A new delegate for the same instance method equals the one added earlier, since
                // delegates compare by target and method, so -= removes one matching subscription.
                // If Remove throws, the catch skips the unsubscribe without any signal.
                this.PropertyChanged -= new PropertyChangedEventHandler(item.NotaChanged);
            }
            catch { }
        }

        public void RemoveRetencao(NotaFiscalDeCompraBO.Retencao retencao)
        {
            try
            {
                this.Retencoes.Itens.Remove(retencao);                
                this.PropertyChanged -= new PropertyChangedEventHandler(retencao.NotaChanged);
            }
            catch { }
        }

        public void RemoveNotaReferenciada(NotaFiscalDeCompraBO.NotaReferenciada notaReferenciada)
        {
            try
            {
                this.NotasReferenciadas.Remove(notaReferenciada);
                this.PropertyChanged -= new PropertyChangedEventHandler(notaReferenciada.NotaChanged);
            }
            catch { }
        }

        public void RemoveItens()
        {
            // Loops over a copy made by ToList, because RemoveItem changes Itens during the loop.
            foreach (var item in this.Itens.ToList())
                RemoveItem(item);
        }

        public void RemoveRetencoes()
        {
            foreach (var retencao in this.Retencoes.Itens.ToList())
                RemoveRetencao(retencao);
        }

        public void RemoveNotasReferenciadas()
        {
            foreach (var notaReferenciada in this.NotasReferenciadas.ToList())
                RemoveNotaReferenciada(notaReferenciada);
        }

        public void MergeRetencoes(IEnumerable<string> nomesDosImpostos)
        {
            // The old entries are copied before RemoveRetencoes empties the list and drops their
            // subscriptions, so they can be re-added below with their values intact.
            var retencoesAntigas = Retencoes.Itens.ToList();
            RemoveRetencoes();

            // The result follows the order of nomesDosImpostos, reusing the first old entry with a
            // matching name; old entries whose name is not listed are dropped. Old [IR, PIS] with
            // names [PIS, COFINS] gives [PIS as before, new COFINS]; a repeated name adds the same
            // old entry twice.
            foreach (var nomeDoImposto in nomesDosImpostos)
            {
                var retencao = retencoesAntigas.FirstOrDefault(r => r.NomeDoImposto == nomeDoImposto);
                if (retencao == null)
                {
                    retencao = new Retencao();
                    AdicionaRetencao(retencao);
                    retencao.NomeDoImposto = nomeDoImposto;
                }
                else
                    AdicionaRetencao(retencao);
            }
        }

        /// <summary>
        /// Only items with a unit and a purchase-order unit are processed. A missing order currency
        /// reads as 0 through GetValueOrDefault, so such items are converted too, unlike the null
        /// case in PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira.
        /// </summary>
        public void CalculaValorEmMoedaEstrangeira()
        {
            foreach (var item in this.Itens)
            {
                if (!item.IdUnidade.HasValue)
                    continue;

                //calcula o valor na moeda do pedido
                if (item.IdUnidadeDeMedidaDaOrdemDeCompra.HasValue &&
                    item.IdMoedaDaOrdemDeCompra.GetValueOrDefault() != 1)
                {
                    // An unknown order unit throws and ends the loop, leaving items already
                    // processed updated and the rest untouched.
                    var unidadeDaEntrada = repositorio.UnidadesDeMedida.ConsultaUnidade(item.IdUnidadeDeMedidaDaOrdemDeCompra.GetValueOrDefault());
                    if (unidadeDaEntrada == null)
                        throw new Exception("Unidade de medida do item da ordem de compra não encontrada!");

                    // A zero Multiplo skips the item and leaves its previous foreign-currency
                    // value as it was.
                    if (unidadeDaEntrada.Multiplo == 0)
                        continue;

                    // Converts the quantity from the note item's unit to the order's unit first,
                    // so the foreign value is priced in the unit the order used.
                    var quantidadeEquivalente = item.CalculaQuantidadeEquivalente(item.UnidadeDeMedida, unidadeDaEntrada);
                    item.ValorLiquidoEmMoedaEstrangeira = item.CalculaValorEmMoedaEstrangeira(quantidadeEquivalente);
                }
            }

        }
    }
}
