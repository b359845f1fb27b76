/*
 * Holds the per-line state of an Item inside a NotaFiscalDeCompraBO as change-notifying properties
 * over private backing fields. Every setter follows the same pattern: it compares the incoming
 * value with the stored one and returns early when they are equal, then stores the value, then
 * calls RaisePropertyChanged for each derived property that reads it, and finally for the property
 * itself. Setters for identifiers that have a companion object field (item, unit, lot, fixed
 * asset, entry CFOP) also set that object field to null. This keeps an object loaded for the
 * previous identifier from staying attached to the line.
 */
using System;
using System.Collections.Generic;
using DataTransfer;
using DataTransfer.DTO;
using Infra;
using Domain.Imobilizado;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;

namespace Domain.Compras
{
    public partial class NotaFiscalDeCompraBO : BasicBO
    {
        #region ============================ CLASSE ITEM ====================================

        public partial class Item : BasicBO, IEqualityComparer<Item>
        {
            private Int32? idItem;
            public Int32? IdItem
            {
                get
                {
                    return idItem;
                }
                // The early-return check compares the raw incoming value before the 0-to-null
                // mapping below. So assigning 0 while idItem is already null fails the check,
                // stores null again and raises all four notifications even though the stored value
                // is unchanged.
                set
                {
                    if (idItem == value)
                        return;
                    // Zero is stored as null, so the field never holds 0. For example, setting 5
                    // stores 5, setting 0 afterwards stores null, and a later read of IdItem
                    // returns null rather than 0.
                    idItem = value == 0 ? null : value;
                    // ItemDeEstoque, IsAbastecimento and CstIcmsDestinoCompleto are notified here
                    // because a change of item id affects all three, alongside IdItem itself.
                    RaisePropertyChanged(() => ItemDeEstoque);
                    RaisePropertyChanged(() => IsAbastecimento);
                    RaisePropertyChanged(() => CstIcmsDestinoCompleto);
                    RaisePropertyChanged(() => IdItem);
                    // Drops the ItemDeEstoqueBO held for the previous id. This happens after the
                    // notifications have been raised.
                    itemDeEstoque = null;
                }
            }

            private Int32 idNota;
            public Int32 IdNota
            {
                get
                {
                    return idNota;
                }
                set
                {
                    // Nullable-free int, so 0 is a legal stored value here, unlike IdItem; only
                    // the own name is notified.
                    if (idNota == value)
                        return;
                    idNota = value;
                    RaisePropertyChanged(() => IdNota);
                }
            }

            private MesDeReferenciaBO mesDeReferencia;
            public MesDeReferenciaBO MesDeReferencia
            {
                get
                {
                    return mesDeReferencia;
                }
                set
                {
                    // The static Object.Equals returns true for two nulls and for the same
                    // reference, and otherwise calls the instance Equals of mesDeReferencia. If
                    // MesDeReferenciaBO overrides Equals, an equal but distinct instance is
                    // therefore ignored and the old reference is kept.
                    if (Object.Equals(mesDeReferencia, value))
                        return;
                    mesDeReferencia = value;
                    RaisePropertyChanged(() => MesDeReferencia);
                }
            }

            private Int32? idLote;
            public Int32? IdLote
            {
                get
                {
                    return idLote;
                }
                set
                {
                    // Lifted Int32? comparison: null == null is true and null == 3 is false, so
                    // clearing a lot id to null still notifies.
                    if (idLote == value)
                        return;
                    idLote = value;
                    RaisePropertyChanged(() => Lote);
                    RaisePropertyChanged(() => IdLote);
                    // Clears the LoteDeEstoqueBO held for the previous lot id, after Lote has been
                    // notified.
                    lote = null;
                }
            }

            private Int32? idUnidade;
            public Int32? IdUnidade
            {
                get
                {
                    return idUnidade;
                }
                set
                {
                    // A unit change notifies four derived values. These are UnidadeDeMedida,
                    // AbreviaturaDaUnidade, PesoEmKg and IsVinculadoAOrdemDeCompra; the last
                    // depends on the unit as well as on the purchase-order link fields.
                    if (idUnidade == value)
                        return;
                    idUnidade = value;
                    RaisePropertyChanged(() => UnidadeDeMedida);
                    RaisePropertyChanged(() => AbreviaturaDaUnidade);
                    RaisePropertyChanged(() => PesoEmKg);
                    RaisePropertyChanged(() => IsVinculadoAOrdemDeCompra);
                    RaisePropertyChanged(() => IdUnidade);
                    // Clears the UnidadeDeMedidaBO for the previous unit id so it is not shown
                    // against the new one.
                    unidadeDeMedida = null;
                }
            }

            private decimal quantidade;
            public decimal Quantidade
            {
                get
                {
                    return quantidade;
                }
                set
                {
                    // decimal.Equals compares numeric value and ignores scale. If quantidade holds
                    // 1.0 and 1.00 is assigned, the check returns true, the field keeps 1.0 and no
                    // notification fires.
                    if (quantidade.Equals(value))
                        return;
                    quantidade = value;
                    // PesoEmKg is notified from both this setter and IdUnidade, since it depends
                    // on the quantity and on the unit.
                    RaisePropertyChanged(() => PesoEmKg);
                    RaisePropertyChanged(() => Quantidade);
                }
            }

            private decimal quantidadeDescontos;
            public decimal QuantidadeDescontos
            {
                get
                {
                    return quantidadeDescontos;
                }
                set
                {
                    // QuantidadeDescontos and QuantidadeLiquida are stored exactly as assigned.
                    // Changing Quantidade does not recompute either one, so whoever sets the
                    // quantity must also set these if they should stay consistent.
                    if (quantidadeDescontos.Equals(value))
                        return;
                    quantidadeDescontos = value;
                    RaisePropertyChanged(() => QuantidadeDescontos);
                }
            }

            private decimal quantidadeLiquida;
            public decimal QuantidadeLiquida
            {
                get
                {
                    return quantidadeLiquida;
                }
                set
                {
                    if (quantidadeLiquida.Equals(value))
                        return;
                    quantidadeLiquida = value;
                    RaisePropertyChanged(() => QuantidadeLiquida);
                }
            }

            private decimal valor;
            public decimal Valor
            {
                get
                {
                    return valor;
                }
                set
                {
                    // Valor, ValorUnitario and Quantidade are independent fields. For example,
                    // setting Quantidade to 4 with ValorUnitario at 2.5 leaves Valor at whatever
                    // it held before, not 10.
                    if (valor.Equals(value))
                        return;
                    valor = value;
                    RaisePropertyChanged(() => Valor);
                }
            }

            private decimal valorUnitario;
            public decimal ValorUnitario
            {
                get
                {
                    return valorUnitario;
                }
                set
                {
                    if (valorUnitario.Equals(value))
                        return;
                    valorUnitario = value;
                    RaisePropertyChanged(() => ValorUnitario);
                }
            }

            private Int32? idItemDeOrdemDeCompra;
            public Int32? IdItemDeOrdemDeCompra
            {
                get
                {
                    return idItemDeOrdemDeCompra;
                }
                set
                {
                    // Linking or unlinking a purchase-order item changes
                    // IsVinculadoAOrdemDeCompra, so that value is notified before the id itself.
                    if (idItemDeOrdemDeCompra == value)
                        return;
                    idItemDeOrdemDeCompra = value;
                    RaisePropertyChanged(() => IsVinculadoAOrdemDeCompra);
                    RaisePropertyChanged(() => IdItemDeOrdemDeCompra);
                }
            }

            private Int32? idLocalDeArmazenagemDeOrigem;
            public Int32? IdLocalDeArmazenagemDeOrigem
            {
                get
                {
                    return idLocalDeArmazenagemDeOrigem;
                }
                set
                {
                    // Origin and destination storage ids are plain values. Setting either does not
                    // update NomeDoLocalDeArmazenagemDeOrigem or NomeDoLocalDeArmazenagem, which
                    // are assigned separately.
                    if (idLocalDeArmazenagemDeOrigem == value)
                        return;
                    idLocalDeArmazenagemDeOrigem = value;
                    RaisePropertyChanged(() => IdLocalDeArmazenagemDeOrigem);
                }
            }

            private Int32? idLocalDeArmazenagem;
            public Int32? IdLocalDeArmazenagem
            {
                get
                {
                    return idLocalDeArmazenagem;
                }
                set
                {
                    if (idLocalDeArmazenagem == value)
                        return;
                    idLocalDeArmazenagem = value;
                    RaisePropertyChanged(() => IdLocalDeArmazenagem);
                }
            }

            private Int32? idClassificaoDeProduto;
            public Int32? IdClassificaoDeProduto
            {
                get
                {
                    return idClassificaoDeProduto;
                }
                set
                {
                    // Stored as given with only its own notification; null is accepted and
                    // compares equal to a stored null.
                    if (idClassificaoDeProduto == value)
                        return;
                    idClassificaoDeProduto = value;
                    RaisePropertyChanged(() => IdClassificaoDeProduto);
                }
            }

            private string especificacoes;
            public string Especificacoes
            {
                get
                {
                    return especificacoes;
                }
                set
                {
                    // String == compares content ordinally, so null and an empty string differ.
                    // Changing from null to "" therefore counts as a change and notifies.
                    if (especificacoes == value)
                        return;
                    especificacoes = value;
                    RaisePropertyChanged(() => Especificacoes);
                }
            }

            private decimal valorDesconto;
            public decimal ValorDesconto
            {
                get
                {
                    return valorDesconto;
                }
                set
                {
                    // ValorDesconto, ValorLiquido, ValorFinalLiquido and ValorRateioFrete hold
                    // whatever is assigned. Setting one never changes another, so a caller
                    // updating the discount or freight share must set the resulting net values
                    // too.
                    if (valorDesconto.Equals(value))
                        return;
                    valorDesconto = value;
                    RaisePropertyChanged(() => ValorDesconto);
                }
            }

            private decimal valorLiquido;
            public decimal ValorLiquido
            {
                get
                {
                    return valorLiquido;
                }
                set
                {
                    if (valorLiquido.Equals(value))
                        return;
                    valorLiquido = value;
                    RaisePropertyChanged(() => ValorLiquido);
                }
            }

            private string destino;
            public string Destino
            {
                get
                {
                    return destino;
                }
                set
                {
                    // A change of destination notifies four derived values: IsManutencao,
                    // IsAbastecimento, DescricaoDoDestino and IsDestinoEstoque. IsAbastecimento is
                    // also notified from IdItem, so it depends on both the destination and the
                    // item.
                    if (destino == value)
                        return;
                    destino = value;
                    RaisePropertyChanged(() => IsManutencao);
                    RaisePropertyChanged(() => IsAbastecimento);
                    RaisePropertyChanged(() => DescricaoDoDestino);
                    RaisePropertyChanged(() => IsDestinoEstoque);
                    RaisePropertyChanged(() => Destino);
                }
            }

            private decimal valorFinalLiquido;
            public decimal ValorFinalLiquido
            {
                get
                {
                    return valorFinalLiquido;
                }
                set
                {
                    if (valorFinalLiquido.Equals(value))
                        return;
                    valorFinalLiquido = value;
                    RaisePropertyChanged(() => ValorFinalLiquido);
                }
            }

            private decimal valorRateioFrete;
            public decimal ValorRateioFrete
            {
                get
                {
                    return valorRateioFrete;
                }
                set
                {
                    if (valorRateioFrete.Equals(value))
                        return;
                    valorRateioFrete = value;
                    RaisePropertyChanged(() => ValorRateioFrete);
                }
            }

            private Int32? idItemDeImobilizado;
            public Int32? IdItemDeImobilizado
            {
                get
                {
                    return idItemDeImobilizado;
                }
                set
                {
                    // Lifted nullable comparison as in the other id setters; assigning null over a
                    // stored id is a change.
                    if (idItemDeImobilizado == value)
                        return;
                    idItemDeImobilizado = value;
                    // Only IdItemDeImobilizado is announced. The object field cleared next has no
                    // notification raised for it in this setter.
                    RaisePropertyChanged(() => IdItemDeImobilizado);
                    // Drops the ItemDeImobilizadoBO loaded for the previous asset id.
                    itemDeImobilizado = null;
                }
            }

            private Decimal leituraHorimetro;
            public Decimal LeituraHorimetro
            {
                get
                {
                    return leituraHorimetro;
                }
                set
                {
                    // Same value comparison as the other decimals: a reading of 100.0 replaced by
                    // 100.00 is ignored.
                    if (leituraHorimetro.Equals(value))
                        return;
                    leituraHorimetro = value;
                    RaisePropertyChanged(() => LeituraHorimetro);
                }
            }

            private String especialidade;
            public String Especialidade
            {
                get
                {
                    return especialidade;
                }
                set
                {
                    // Ordinal string comparison; case differences such as "A" versus "a" count as
                    // a change.
                    if (especialidade == value)
                        return;
                    especialidade = value;
                    RaisePropertyChanged(() => Especialidade);
                }
            }

            private decimal valorIcms;
            public decimal ValorIcms
            {
                get
                {
                    return valorIcms;
                }
                set
                {
                    // The ICMS, ICMS-ST, IPI, freight, insurance, other-expense and adjustment
                    // values are each stored independently. None of these setters recomputes a
                    // total or notifies another property.
                    if (valorIcms.Equals(value))
                        return;
                    valorIcms = value;
                    RaisePropertyChanged(() => ValorIcms);
                }
            }

            private decimal valorIcmsSt;
            public decimal ValorIcmsSt
            {
                get
                {
                    return valorIcmsSt;
                }
                set
                {
                    if (valorIcmsSt.Equals(value))
                        return;
                    valorIcmsSt = value;
                    RaisePropertyChanged(() => ValorIcmsSt);
                }
            }

            private decimal valorIpi;
            public decimal ValorIpi
            {
                get
                {
                    return valorIpi;
                }
                set
                {
                    if (valorIpi.Equals(value))
                        return;
                    valorIpi = value;
                    RaisePropertyChanged(() => ValorIpi);
                }
            }

            private decimal valorFrete;
            public decimal ValorFrete
            {
                get
                {
                    return valorFrete;
                }
                set
                {
                    if (valorFrete.Equals(value))
                        return;
                    valorFrete = value;
                    RaisePropertyChanged(() => ValorFrete);
                }
            }

            private decimal valorSeguro;
            public decimal ValorSeguro
            {
                get
                {
                    return valorSeguro;
                }
                set
                {
                    if (valorSeguro.Equals(value))
                        return;
                    valorSeguro = value;
                    RaisePropertyChanged(() => ValorSeguro);
                }
            }

            private decimal valorOutrasDespesas;
            public decimal ValorOutrasDespesas
            {
                get
                {
                    return valorOutrasDespesas;
                }
                set
                {
                    if (valorOutrasDespesas.Equals(value))
                        return;
                    valorOutrasDespesas = value;
                    RaisePropertyChanged(() => ValorOutrasDespesas);
                }
            }

            private decimal valorAcrescimosEDescontos;
            public decimal ValorAcrescimosEDescontos
            {
                get
                {
                    return valorAcrescimosEDescontos;
                }
                set
                {
                    if (valorAcrescimosEDescontos.Equals(value))
                        return;
                    valorAcrescimosEDescontos = value;
                    RaisePropertyChanged(() => ValorAcrescimosEDescontos);
                }
            }

            private Int32? cfopSaida;
            public Int32? CfopSaida
            {
                get
                {
                    return cfopSaida;
                }
                set
                {
                    // The exit CFOP has no companion object field, so only its own name is
                    // notified; contrast the entry CFOP below.
                    if (cfopSaida == value)
                        return;
                    cfopSaida = value;
                    RaisePropertyChanged(() => CfopSaida);
                }
            }

            private Int32? cfopEntrada;
            public Int32? CfopEntrada
            {
                get
                {
                    return cfopEntrada;
                }
                set
                {
                    // Entry CFOP changes notify CfopEntradaBO before CfopEntrada, so the derived
                    // object is announced together with the code.
                    if (cfopEntrada == value)
                        return;
                    cfopEntrada = value;
                    RaisePropertyChanged(() => CfopEntradaBO);
                    RaisePropertyChanged(() => CfopEntrada);
                    // Clears the CfopBO held for the previous code. A null code is accepted and
                    // also clears it.
                    cfopEntradaBO = null;
                }
            }

            private bool geraCreditoIcms;
            public bool GeraCreditoIcms
            {
                get
                {
                    return geraCreditoIcms;
                }
                set
                {
                    // The three credit flags for ICMS, ICMS-ST and IPI are independent booleans.
                    // Setting one does not touch the matching tax amount, and the amount setters
                    // do not touch the flags.
                    if (geraCreditoIcms == value)
                        return;
                    geraCreditoIcms = value;
                    RaisePropertyChanged(() => GeraCreditoIcms);
                }
            }

            private bool geraCreditoIcmsSt;
            public bool GeraCreditoIcmsSt
            {
                get
                {
                    return geraCreditoIcmsSt;
                }
                set
                {
                    if (geraCreditoIcmsSt == value)
                        return;
                    geraCreditoIcmsSt = value;
                    RaisePropertyChanged(() => GeraCreditoIcmsSt);
                }
            }

            private bool geraCreditoIpi;
            public bool GeraCreditoIpi
            {
                get
                {
                    return geraCreditoIpi;
                }
                set
                {
                    if (geraCreditoIpi == value)
                        return;
                    geraCreditoIpi = value;
                    RaisePropertyChanged(() => GeraCreditoIpi);
                }
            }

            private string codigoDeFrota;
            public String CodigoDeFrota
            {
                get
                {
                    return codigoDeFrota;
                }
                set
                {
                    // Fleet code and asset description are plain strings. Changing
                    // IdItemDeImobilizado does not refresh DescricaoDeItemDeImobilizado; it has to
                    // be assigned separately.
                    if (codigoDeFrota == value)
                        return;
                    codigoDeFrota = value;
                    RaisePropertyChanged(() => CodigoDeFrota);
                }
            }

            private string descricaoDeItemDeImobilizado;
            public string DescricaoDeItemDeImobilizado
            {
                get
                {
                    return descricaoDeItemDeImobilizado;
                }
                set
                {
                    if (descricaoDeItemDeImobilizado == value)
                        return;
                    descricaoDeItemDeImobilizado = value;
                    RaisePropertyChanged(() => DescricaoDeItemDeImobilizado);
                }
            }

            private Int32? idOrdemDeCompra;
            public Int32? IdOrdemDeCompra
            {
                get
                {
                    return idOrdemDeCompra;
                }
                set
                {
                    // Unlike IdItemDeOrdemDeCompra and IdUnidadeDeMedidaDaOrdemDeCompra, a change
                    // here does not notify IsVinculadoAOrdemDeCompra.
                    if (idOrdemDeCompra == value)
                        return;
                    idOrdemDeCompra = value;
                    RaisePropertyChanged(() => IdOrdemDeCompra);
                }
            }

            private String nomeDoLocalDeArmazenagem;
            public String NomeDoLocalDeArmazenagem
            {
                get
                {
                    return nomeDoLocalDeArmazenagem;
                }
                set
                {
                    // The destination storage name feeds DescricaoDoDestino, so that is notified
                    // before the name itself.
                    if (nomeDoLocalDeArmazenagem == value)
                        return;
                    nomeDoLocalDeArmazenagem = value;
                    RaisePropertyChanged(() => DescricaoDoDestino);
                    RaisePropertyChanged(() => NomeDoLocalDeArmazenagem);
                }
            }

            private String nomeDoLocalDeArmazenagemDeOrigem;
            public String NomeDoLocalDeArmazenagemDeOrigem
            {
                get
                {
                    return nomeDoLocalDeArmazenagemDeOrigem;
                }
                set
                {
                    if (nomeDoLocalDeArmazenagemDeOrigem == value)
                        return;
                    // The origin name raises only its own notification; no derived value is
                    // announced for it.
                    nomeDoLocalDeArmazenagemDeOrigem = value;
                    RaisePropertyChanged(() => NomeDoLocalDeArmazenagemDeOrigem);
                }
            }

            private string numeroESerieDaNotaFiscal;
            public string NumeroESerieDaNotaFiscal
            {
                get
                {
                    return numeroESerieDaNotaFiscal;
                }
                set
                {
                    // Ordinal string comparison; whitespace differences count as a change.
                    if (numeroESerieDaNotaFiscal == value)
                        return;
                    numeroESerieDaNotaFiscal = value;
                    RaisePropertyChanged(() => NumeroESerieDaNotaFiscal);
                }
            }

            private DateTime dataDaNotaFiscal;
            public DateTime DataDaNotaFiscal
            {
                get
                {
                    return dataDaNotaFiscal;
                }
                set
                {
                    // DateTime.Equals compares ticks only and ignores Kind. The same instant
                    // assigned as Utc after Local is treated as equal and the stored Kind stays
                    // unchanged.
                    if (dataDaNotaFiscal.Equals(value))
                        return;
                    dataDaNotaFiscal = value;
                    RaisePropertyChanged(() => DataDaNotaFiscal);
                }
            }

            private Int32? idMoedaDaOrdemDeCompra;
            public Int32? IdMoedaDaOrdemDeCompra
            {
                get
                {
                    return idMoedaDaOrdemDeCompra;
                }
                set
                {
                    // The purchase-order currency id, average unit price and foreign-currency net
                    // value are stored as given. No conversion between ValorLiquido and
                    // ValorLiquidoEmMoedaEstrangeira happens in these setters.
                    if (idMoedaDaOrdemDeCompra == value)
                        return;
                    idMoedaDaOrdemDeCompra = value;
                    RaisePropertyChanged(() => IdMoedaDaOrdemDeCompra);
                }
            }

            private decimal valorUnitarioMedioDaOrdemDeCompra;
            public decimal ValorUnitarioMedioDaOrdemDeCompra
            {
                get
                {
                    return valorUnitarioMedioDaOrdemDeCompra;
                }
                set
                {
                    if (valorUnitarioMedioDaOrdemDeCompra.Equals(value))
                        return;
                    valorUnitarioMedioDaOrdemDeCompra = value;
                    RaisePropertyChanged(() => ValorUnitarioMedioDaOrdemDeCompra);
                }
            }

            private Decimal? valorLiquidoEmMoedaEstrangeira;
            public Decimal? ValorLiquidoEmMoedaEstrangeira
            {
                get
                {
                    return valorLiquidoEmMoedaEstrangeira;
                }
                set
                {
                    // Lifted Decimal? equality: null == null is true, null == 0 is false. So
                    // moving from null to 0 counts as a change, and 1.0 versus 1.00 does not.
                    if (valorLiquidoEmMoedaEstrangeira == value)
                        return;
                    valorLiquidoEmMoedaEstrangeira = value;
                    RaisePropertyChanged(() => ValorLiquidoEmMoedaEstrangeira);
                }
            }

            private string numeroDoPedido;
            public string NumeroDoPedido
            {
                get
                {
                    return numeroDoPedido;
                }
                set
                {
                    // NumeroDoPedido and IdCliente are plain stored values that notify only
                    // themselves.
                    if (numeroDoPedido == value)
                        return;
                    numeroDoPedido = value;
                    RaisePropertyChanged(() => NumeroDoPedido);
                }
            }

            private Int32? idCliente;
            public Int32? IdCliente
            {
                get
                {
                    return idCliente;
                }
                set
                {
                    if (idCliente == value)
                        return;
                    idCliente = value;
                    RaisePropertyChanged(() => IdCliente);
                }
            }

            private Int32? idUnidadeDeMedidaDaOrdemDeCompra;
            public Int32? IdUnidadeDeMedidaDaOrdemDeCompra
            {
                get
                {
                    return idUnidadeDeMedidaDaOrdemDeCompra;
                }
                set
                {
                    // The purchase-order unit takes part in IsVinculadoAOrdemDeCompra along with
                    // IdUnidade and IdItemDeOrdemDeCompra. Any of the three changing triggers a
                    // re-read of that value.
                    if (idUnidadeDeMedidaDaOrdemDeCompra == value)
                        return;
                    idUnidadeDeMedidaDaOrdemDeCompra = value;
                    RaisePropertyChanged(() => IsVinculadoAOrdemDeCompra);
                    RaisePropertyChanged(() => IdUnidadeDeMedidaDaOrdemDeCompra);
                }
            }

            private decimal valorNaoReembolsavel;
            public decimal ValorNaoReembolsavel
            {
                get
                {
                    return valorNaoReembolsavel;
                }
                set
                {
                    // Stored independently of ValorLiquido and the other totals; no other property
                    // is notified.
                    if (valorNaoReembolsavel.Equals(value))
                        return;
                    valorNaoReembolsavel = value;
                    RaisePropertyChanged(() => ValorNaoReembolsavel);
                }
            }

            private Decimal valorPis;
            public Decimal ValorPis
            {
                get
                {
                    return valorPis;
                }
                set
                {
                    // PIS, PIS-ST, COFINS and COFINS-ST amounts are separate stored decimals. Each
                    // setter uses value equality and notifies only its own name.
                    if (valorPis.Equals(value))
                        return;
                    valorPis = value;
                    RaisePropertyChanged(() => ValorPis);
                }
            }

            private Decimal valorPisSt;
            public Decimal ValorPisSt
            {
                get
                {
                    return valorPisSt;
                }
                set
                {
                    if (valorPisSt.Equals(value))
                        return;
                    valorPisSt = value;
                    RaisePropertyChanged(() => ValorPisSt);
                }
            }

            private Decimal valorCofins;
            public Decimal ValorCofins
            {
                get
                {
                    return valorCofins;
                }
                set
                {
                    if (valorCofins.Equals(value))
                        return;
                    valorCofins = value;
                    RaisePropertyChanged(() => ValorCofins);
                }
            }

            private Decimal valorCofinsSt;
            public Decimal ValorCofinsSt
            {
                get
                {
                    return valorCofinsSt;
                }
                set
                {
                    if (valorCofinsSt.Equals(value))
                        return;
                    valorCofinsSt = value;
                    RaisePropertyChanged(() => ValorCofinsSt);
                }
            }

            private string cstIcmsOrigem;
            public string CstIcmsOrigem
            {
                get { return cstIcmsOrigem; }
                // Same pattern as the other setters, written with a one-line getter. It notifies
                // only CstIcmsOrigem; no derived value is announced.
                set
                {
                    if (cstIcmsOrigem == value)
                        return;
                    cstIcmsOrigem = value;
                    RaisePropertyChanged(() => CstIcmsOrigem);
                }
            }
            
            private string cstIcmsDestino;
            public string CstIcmsDestino
            {
                get { return cstIcmsDestino; }
                set
                {
                    if (cstIcmsDestino == value)
                        return;
                    cstIcmsDestino = value;
                    // CstIcmsDestinoCompleto depends on the destination CST and, through the
                    // IdItem setter, on the item. It is notified from both places.
                    RaisePropertyChanged(() => CstIcmsDestinoCompleto);
                    RaisePropertyChanged(() => CstIcmsDestino);
                }
            }

            #region ======================== OBJETOS COMPLEXOS ==============================
            /// <summary>
            /// Object held for IdItem; set to null whenever IdItem changes.
            /// </summary>
            private ItemDeEstoqueBO itemDeEstoque;

            /// <summary>
            /// Object held for IdUnidade; set to null whenever IdUnidade changes.
            /// </summary>
            private UnidadeDeMedidaBO unidadeDeMedida;

            /// <summary>
            /// Object held for IdItemDeImobilizado; set to null whenever that id changes.
            /// </summary>
            private ItemDeImobilizadoBO itemDeImobilizado;

            /// <summary>
            /// Object held for CfopEntrada; set to null whenever the entry code changes.
            /// </summary>
            private CfopBO cfopEntradaBO;

            /// <summary>
            /// Object held for IdLote; set to null whenever IdLote changes.
            /// </summary>
            private LoteDeEstoqueBO lote;
            #endregion

            /// <summary>
            /// These two fields have no notifying setter, so assigning them raises no change
            /// notification. No id setter clears them.
            /// </summary>
            private NotaFiscalDeCompraBO notaFiscal;
            private ClassificacaoContabilDTO classificacaoContabil;
        }
        #endregion
    }
}
