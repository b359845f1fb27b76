/*
 * Builds stock movements and accounting entries for a purchase invoice.
 * GeraMovimentosDeDevolucaoParaEstoque creates entry movements for goods returned from a sale.
 * Each movement is priced at the average cost of the outbound movements of the referenced output
 * invoices. ContabilizaDevolucaoParaEstoque takes a set of such return movements. It debits each
 * item's stock group account and splits the matching credit to the parametrized CMV account across
 * business units. GeraSaidasDeEstoque creates outbound transfer movements from each item's origin
 * storage location. ContabilizaNota assembles the main entry from partidas chosen by
 * TipoDeEntrada, checks its debits against the invoice total and updates the linked accounting
 * integration.
 */
using Constants.VO;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.Vendas;
using Infra.TypeExtension;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Compras
{
    /// <summary>
    /// Classe que representa uma nota fiscal de compra.
    /// </summary>
    public partial class NotaFiscalDeCompraBO : BasicBO
    {
        /// <summary>
        /// Devolve os movimentos de devolução desta nota fiscal de compra de devolução de venda.
        /// </summary>
        /// <param name="idUsuario">Id do usuário logado.</param>
        /// <returns>Os movimentos de devolução desta nota fiscal de compra de devolução de venda.</returns>
        public List<MovimentoDeEstoqueBO> GeraMovimentosDeDevolucaoParaEstoque(int idUsuario)
        {
            // Only referenced notes that point to an output invoice contribute ids. Other
            // references are ignored here.
            var idNotasDeSaida = NotasReferenciadas.Where(n => n.IdNotaDeSaidaReferenciada.HasValue).Select(n => n.IdNotaDeSaidaReferenciada.Value);
            // Loads every outbound movement recorded under origin "Nota Fiscal de Saída" for those
            // invoices. Each item below is matched against this set by IdItem.
            var movimentosDeOrigem = repositorio.MovimentosDeEstoque.ListaMovimentos("Nota Fiscal de Saída", idNotasDeSaida);
            var movimentos = new List<MovimentoDeEstoqueBO>();

            foreach (var item in Itens)
            {
                // Items with no storage location, or with location 0, produce no movement. The
                // returned list can therefore be shorter than Itens, or empty.
                if (item.IdLocalDeArmazenagem.HasValue && item.IdLocalDeArmazenagem != 0)
                {
                    // The unit is checked first because its Multiplo is read below whenever the
                    // item's unit differs from the stock item's unit.
                    if (item.UnidadeDeMedida == null) throw new Exception("Unidade de medida não encontrada!");

                    var movimentosDeSaidaOrigem = movimentosDeOrigem.Where(m => m.IdItem == item.IdItem).ToList();

                    // Every stocked item must have at least one original outbound movement. A
                    // single unmatched item aborts the whole generation with an exception naming
                    // it.
                    if (!movimentosDeSaidaOrigem.Any())
                    {
                        throw new Exception("Movimentos de saída de " + item.ItemDeEstoque.Nome + " não encontrados!");
                    }

                    var valorTotalDaOrigem = movimentosDeSaidaOrigem.Sum(m => m.Valor);
                    var quantidadeTotalDaOrigem = movimentosDeSaidaOrigem.Sum(m => m.Quantidade);
                    // The divisor falls back to 1 when the summed quantity is zero or negative, so
                    // the average cannot divide by zero.
                    var quantidadeTotalDaOrigemDivisor = quantidadeTotalDaOrigem > 0 ? quantidadeTotalDaOrigem : 1;
                    // Average cost is total value over total quantity, rounded to 4 decimals.
                    // Example: outbound movements of 10 units worth 50 and 5 units worth 40 give
                    // 90 / 15 = 6.0000.
                    var custoMedioDevolucao = decimal.Round(valorTotalDaOrigem / quantidadeTotalDaOrigemDivisor, 4);

                    // The net quantity is used when it is positive; otherwise the gross quantity
                    // is used.
                    var quantidade = item.QuantidadeLiquida > 0 ? item.QuantidadeLiquida : item.Quantidade;
                    // The conversion factor is 1 when the invoice item already uses the stock
                    // item's unit. Otherwise the invoice unit's Multiplo converts volumes into
                    // stock units.
                    var multiplo = item.IdUnidade == item.ItemDeEstoque.IdUnidade ? 1 : item.UnidadeDeMedida.Multiplo;
                    // Example: 3 volumes of a unit with Multiplo 12 give 36 stock units.
                    var quantidadeAbsoluta = quantidade * multiplo;

                    // The movement is an ENTRADA whose Quantidade is in stock units and whose
                    // NumeroDeVolumes is in the invoice unit. Continuing the example, Valor = 36 ×
                    // 6.0000 = 216.0000. The "NF number/series" text is cut to 20 characters.
                    var movimento = new MovimentoDeEstoqueBO()
                    {
                        IdItem = item.IdItem.Value,
                        IdLocal = item.IdLocalDeArmazenagem.Value,
                        IdUsuario = idUsuario,
                        DataEHora = DateTime.Now,
                        Natureza = "ENTRADA",
                        NumeroDocumento = string.Format("NF {0}/{1}", this.NumeroNotaFiscal, this.SerieNotaFiscal).Truncate(20),
                        DataReferencia = this.DataDeEntrada,
                        Quantidade = quantidadeAbsoluta,
                        NumeroDeVolumes = quantidade,
                        IdLote = item.Lote?.Id,
                        CustoMedio = custoMedioDevolucao,
                        Valor = decimal.Round(quantidadeAbsoluta * custoMedioDevolucao, 4),
                        Historico = "DEVOLUÇÃO DE VENDA DE " + item.ItemDeEstoque.Nome + " A " + this.Fornecedor.Nome.ToUpper(),
                        Origem = "NotaFiscalDeFornecedor",
                        IdOrigem = this.Id,
                        IdUnidadeDeVolume = item.IdUnidade.Value,
                        IdUnidadeDeMedida = item.ItemDeEstoque.IdUnidade,
                        Multiplo = multiplo,
                        Repositorio = this.repositorio
                    };

                    movimentos.Add(movimento);
                }
            }

            return movimentos;
        }

        /// <summary>
        /// Devolve os movimentos de estoques relacionados a saídas de itens por transferência entre armazenagens
        /// de uma vendas de NF de entrada.
        /// </summary>
        /// <returns>Os movimentos de estoques relacionados a saídas de itens por transferência entre armazenagens
        /// de uma vendas de NF de entrada.</returns>
        public List<MovimentoDeEstoqueBO> GeraSaidasDeEstoque()
        {
            var resultado = new List<MovimentoDeEstoqueBO>();

            // Only items that indicate an origin storage location are turned into outbound
            // movements here.
            foreach (var itemDeCompra in ItensComIndicacaoDeLocalDeArmazenagemDeOrigem)
            {
                // Missing item or unit stops the generation, and the message identifies the line
                // by its Especificacoes text.
                if (!itemDeCompra.IdItem.HasValue)
                {
                    throw new Exception("Item de estoque não informado para " + itemDeCompra.Especificacoes + "!");
                }

                if (!itemDeCompra.IdUnidade.HasValue)
                {
                    throw new Exception("Unidade de medida não informada para " + itemDeCompra.Especificacoes + "!");
                }

                // The invoice unit must either be the stock item's unit or have it as its base
                // unit. Any other unit is rejected, because no conversion factor to stock units
                // would apply.
                if (itemDeCompra.UnidadeDeMedida.Id != itemDeCompra.ItemDeEstoque.IdUnidade
                    && itemDeCompra.UnidadeDeMedida.IdUnidadeBasica != itemDeCompra.ItemDeEstoque.IdUnidade)
                {
                    throw new Exception("A unidade de medida " + itemDeCompra.UnidadeDeMedida.Abreviatura + " não é compatível com " + itemDeCompra.ItemDeEstoque.Unidade.Abreviatura + "!");
                }

                // As in the return movements, the factor is 1 for the stock unit itself and the
                // unit's Multiplo otherwise.
                var multiplo = itemDeCompra.IdUnidade == itemDeCompra.ItemDeEstoque.IdUnidade ? 1 : itemDeCompra.UnidadeDeMedida.Multiplo;

                // The whole net line value leaves the origin location. CustoMedio is that value
                // divided by the converted quantity rounded to 2 decimals. Example: 2 volumes ×
                // Multiplo 25 = 50.00 units, and a net value of 500 gives a cost of 10. The user
                // is taken from the current session rather than from a parameter. NumeroDocumento
                // omits the series, while Historico includes it trimmed.
                var movimento = new MovimentoDeEstoqueBO()
                {
                    CustoMedio = itemDeCompra.ValorLiquido / decimal.Round(itemDeCompra.Quantidade * multiplo, 2),
                    DataEHora = DateTime.Now,
                    DataReferencia = this.DataDeEntrada.Date,
                    Historico = string.Format("SAÍDA POR TRANSFERÊNCIA, NF {0}/{1}", this.NumeroNotaFiscal, this.SerieNotaFiscal.Trim()),
                    IdItem = itemDeCompra.IdItem.Value,
                    IdLocal = itemDeCompra.IdLocalDeArmazenagemDeOrigem.Value,
                    IdOrigem = this.Id,
                    IdUnidadeDeMedida = itemDeCompra.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = itemDeCompra.IdUnidade.Value,
                    IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                    Multiplo = multiplo,
                    Natureza = "SAIDA",
                    NumeroDeVolumes = itemDeCompra.Quantidade,
                    NumeroDocumento = string.Format("NF {0}", this.NumeroNotaFiscal),
                    IdLote = itemDeCompra.Lote?.Id,
                    Origem = "NotaFiscalDeFornecedor",
                    Quantidade = decimal.Round(itemDeCompra.Quantidade * multiplo,2),
                    Valor = itemDeCompra.ValorLiquido,
                    Repositorio = repositorio
                };

                resultado.Add(movimento);
            }

            return resultado;
        }

        /// <summary>
        /// Contabiliza esta nota fiscal deste fornecedor.
        /// </summary>
        /// <param name="idUsuario">Id do usuário logado.</param>
        /// <returns>O lançamento contábil gerado para esta nota fiscal.</returns>
        public LancamentoContabilBO ContabilizaNota(int idUsuario)
        {
            var lancamento = new LancamentoContabilBO()
            {
                DataReferencia = this.DataDeEntrada,
                Historico = TipoDeEntrada.RetornaHistoricoContabil(this)
            };

            // Carries the Id of the entry already linked to this invoice, or 0 when there is none.
            lancamento.Id = LancamentoContabil?.Id ?? 0;
            lancamento.IdAnoAgricola = this.IdAnoAgricola;
            lancamento.IdEmpresa = this.IdEmpresa.Value;
            lancamento.IdOrigem = this.Id;
            // A forecast entry is one whose purchase-without-order status is set and differs from
            // the approved code. A null status means a definitive entry. The same rule is applied
            // again after validation.
            lancamento.IsPrevisao = this.SituacaoDeCompraSemOrdem.HasValue ? this.SituacaoDeCompraSemOrdem != SituacaoDeAprovacaoVO.Aprovada.Codigo : false;
            lancamento.NumeroDocumento = NumeroNotaFiscal.ToString("#,##0");
            lancamento.Origem = "NotaFiscalDeFornecedor";
            lancamento.Repositorio = repositorio;

            // Partidas da origem.
            if (ItensClassificadosPeloUsuario.Any() && !TipoDeEntrada.IsDebitoAutomatico)
            {
                // Origin partidas are added only when the user classified items and the entry type
                // is not automatic debit.
                lancamento.AdicionaPartidas(this.ContabilizaOrigem());
            }

            // Partidas de estoques.
            if (ItensAEstocar.Any() && TipoDeEntrada != TipoDeEntradaVO.DevolucaoDeVenda)
            {
                // Return-of-sale invoices skip the stock partidas here and receive their own
                // partidas further below.
                lancamento.AdicionaPartidas(this.ContabilizaEstoques());
            }

            // Despesas reembolsáveis.
            if (TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis)
            {
                lancamento.AdicionaPartida(this.ContabilizaDespesasReembolsaveis());
            }

            // Devolução de venda.
            if (TipoDeEntrada == TipoDeEntradaVO.DevolucaoDeVenda)
            {
                lancamento.AdicionaPartidas(this.ContabilizaDevolucaoDeVenda());
            }

            //Compra gestão de frotas
            if (TipoDeEntrada == TipoDeEntradaVO.CompraGestaoDeFrotas)
            {
                lancamento.AdicionaPartida(this.ContabilizaCompraGestaoDeFrotas());
            }

            //Despesas reembolsáveis gestão de frotas
            if (TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
            {
                lancamento.AdicionaPartida(this.ContabilizaDespesasReembolsaveisGestaoDeFrotas());
            }

            //Despesas não reembolsáveis gestão de frotas
            if (TipoDeEntrada == TipoDeEntradaVO.DespesasNaoReembolsaveisGestaoDeFrotas)
            {
                lancamento.AdicionaPartida(this.ContabilizaDespesasNaoReembolsaveisGestaoDeFrotas());
            }

            // Faturamento antecipado.
            if (TipoDeEntrada == TipoDeEntradaVO.FaturamentoAntecipado)
            {
                lancamento.AdicionaPartidas(this.ContabilizaFatAntecipado());
            }

            // Acobertamento.
            if (TipoDeEntrada == TipoDeEntradaVO.AcobertamentoDeCF)
            {
                lancamento.AdicionaPartida(this.ContabilizaAcobertamentoDeCf());
            }

            // Partidas dos créditos de ICMS a recuperar.
            if (ItensComICMSARecuperar.Any())
            {
                lancamento.AdicionaPartidas(this.ContabilizaICMSARecuperar());
            }

            // Partidas dos créditos de IPI a recuperar.
            if (ItensComIPIARecuperar.Any())
            {
                lancamento.AdicionaPartidas(this.ContabilizaIPIARecuperar());
            }

            // Partida de fornecedor.
            if (IsCompra || IsFaturamentoAntecipado || IsDespesasReembolsaveis || IsAcobertamentoDeCF || IsServicoRecorrente || IsOutrasEntradas)
            {
                // The supplier counter-partida is added for the purchase-like kinds listed. Fleet
                // management kinds get a separate supplier partida below.
                lancamento.AdicionaPartida(this.ContabilizaFornecedor());
            }

            // Partidas para compra já faturada.
            if (TipoDeEntrada == TipoDeEntradaVO.RecebimentoDeCompraJaFaturada)
            {
                lancamento.AdicionaPartida(this.ContabilizaCompraJaFaturada());
            }

            // Partidas para devolução de venda.
            if (TipoDeEntrada == TipoDeEntradaVO.DevolucaoDeVenda)
            {
                lancamento.AdicionaPartida(this.ContabilizaDevolucao());
            }

            //Partidas para compra gestão de frotas
            if (TipoDeEntrada == TipoDeEntradaVO.CompraGestaoDeFrotas ||
                TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas || 
                TipoDeEntrada == TipoDeEntradaVO.DespesasNaoReembolsaveisGestaoDeFrotas)
            {
                lancamento.AdicionaPartida(this.ContabilizaFornecedorGestaoDeFrotas());
            }

            //Partidas para bonificação
            if (TipoDeEntrada == TipoDeEntradaVO.Bonificacao)
            {
                lancamento.AdicionaPartidas(this.ContabilizaBonificacao());
            }

            //Partidas para compra com CF e Emissão posterior de NF
            if (TipoDeEntrada == TipoDeEntradaVO.CompraComCFePosteriorEmissaoDeNF)
            {
                lancamento.AdicionaPartida(this.ContabilizaCompraComCFEPosteriorEmissaoDeNF());
            }

            // Partidas de descontos.
            if (this.ValorDoDesconto > 0)
            {
                lancamento.AdicionaPartidas(this.ContabilizaDescontos());
            }

            // Partidas de rebates XML.
            if (ValorTotalDosDescontos > 0 && PossuiVinculoComOrdemDeCompra && PossuiVinculoComClienteDORNEVO && RegraDeContabilizacaoDORNEVO.IdContaCreditoRebates != null)
            {
                // Rebate partidas require a discount total, a purchase order link, a link to the
                // DORNEVO client and a configured rebate credit account.
                lancamento.AdicionaPartida(this.ContabilizaRebates());
            }

            // Partidas das retenções.
            if (Retencoes.Itens.Any() && TipoDeEntrada != TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
            {
                // The two retention branches are mutually exclusive on the fleet reimbursable
                // type. Only that type's variant receives the entry built so far.
                lancamento.AdicionaPartidas(this.ContabilizaRetencoes());
            }

            // Partidas das retenções de IRRF
            if (Retencoes.Itens.Any() && TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
            {
                lancamento.AdicionaPartidas(this.ContabilizaRetencoesDespesasReembolsaveisGestaoDeFrotas(lancamento));
            }

            // Validando a contabilização.
            lancamento.Valor = lancamento.Debitos.Sum(l => l.ValorDebito.Value);
            // The entry value is the sum of all debits added above.
            var valorDosDebitos = lancamento.Valor;
            // Expected total = net value − non-reimbursable value + total discounts (fleet entries
            // only) + ValorDoDesconto + retentions. Example: net 1000, non-reimbursable 0,
            // discount 50, retentions 15 give 1065, which the debits must match exactly.
            var valorTotalDaNota = ValorLiquido - ValorNaoReembolsavel + (this.IsEntradaDeGestaoDeFrotas ? ValorTotalDosDescontos : 0) + ValorDoDesconto + Retencoes.ValorTotal;
            if (valorDosDebitos != valorTotalDaNota)
            {
                var usuario = repositorio.Usuarios.Consulta(idUsuario);
                // On a mismatch the user's profile is checked for functionality permission 223.
                var permissao = repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 223);

                if (permissao == null)
                {
                    // With no permission record the method returns null instead of an entry, so
                    // callers must handle a null result.
                    return null;
                }
                
                // When the permission record exists, an unbalanced entry is rejected with an
                // exception.
                throw new Exception("Contabilização incompleta!");
            }

            // Debits and credits are recalculated only after the balance check has passed.
            lancamento.RecalculaDebitos();
            lancamento.RecalculaCreditos();
            lancamento.IsPrevisao = SituacaoDeCompraSemOrdem.HasValue && SituacaoDeCompraSemOrdem != SituacaoDeAprovacaoVO.Aprovada.Codigo;

            // Every partida gets the same forecast flag as the entry.
            foreach (var partida in lancamento.Partidas)
            {
                partida.IsPrevisao = SituacaoDeCompraSemOrdem.HasValue && SituacaoDeCompraSemOrdem != SituacaoDeAprovacaoVO.Aprovada.Codigo;
            }

            // Validar o lançamento contábil antes de criar as integrações de lançamento contábil.
            lancamento.Valida();

            // Integrações.
            if (Integracoes.Any(i => i.IsLancamentoContabil))
            {
                // Only the first integration marked as an accounting entry is updated with the
                // entry's Id and value and then saved.
                var integracao = Integracoes.First(i => i.IsLancamentoContabil);
                integracao.IdObjeto = lancamento.Id;
                integracao.Valor = lancamento.Valor.Value;
                repositorio.IntegracoesDeNotasFiscaisDeFornecedores.SalvaIntegracao(integracao);
            }

            return lancamento;
        }

        /// <summary>
        /// Contabiliza a devolução para estoque desta nota fiscal de fornecedor.
        /// </summary>
        /// <param name="movimentosDeDevolucao">Os movimentos de devolução desta nota fiscal de compra.</param>
        /// <returns>O lançamento contábil gerado para esta nota fiscal de devolução de venda.</returns>
        public LancamentoContabilBO ContabilizaDevolucaoParaEstoque(IEnumerable<MovimentoDeEstoqueBO> movimentosDeDevolucao)
        {
            // The CMV account comes from the CONTA_CONTABIL_CMV parameter and must exist before
            // anything is built.
            var contaDeCMVParaCredito = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CMV");
            if (contaDeCMVParaCredito == null)
            {
                throw new Exception("Conta contábil para crédito do CMV não encontrada!");
            }

            // At least one referenced output invoice is required to find the business units to
            // credit.
            var idNotasDeSaida = NotasReferenciadas.Where(n => n.IdNotaDeSaidaReferenciada.HasValue).Select(n => n.IdNotaDeSaidaReferenciada.Value);

            if (!idNotasDeSaida.Any())
            {
                throw new Exception("Notas fiscais de saída referenciadas não informadas!");
            }

            var notasSaida = repositorio.NotasFiscaisDeSaida.Lista(idNotasDeSaida);

            // The number of loaded output invoices must equal the number of referenced ids;
            // otherwise the method throws.
            if (notasSaida.Count != idNotasDeSaida.Count())
            {
                throw new Exception("Notas fiscais de saída referenciadas não encontradas!");
            }

            var itensDeNotasSaida = new List<NotaFiscalDeSaidaBO.Item>();
            foreach (var notaDeSaida in notasSaida)
            {
                // Only output items whose credit coding carries a business unit take part in the
                // split. Items without one are ignored.
                itensDeNotasSaida.AddRange(notaDeSaida.Itens.Where(i => i.CodificacaoDoCredito.IdUnidadeDeNegocio.HasValue));
            }

            // The entry value is the sum of the return movements' values. That sum is also the
            // amount the credits are adjusted to at the end.
            var lancamento = new LancamentoContabilBO()
            {
                DataReferencia = this.DataDeEntrada,
                Historico = "DEVOLUÇÃO DE VENDA A " + this.Fornecedor.Nome + " " + this.Observacao,
                IdAnoAgricola = this.IdAnoAgricola,
                IdEmpresa = this.IdEmpresa.Value,
                IdOrigem = this.Id,
                NumeroDocumento = this.NumeroNotaFiscal.ToString("#,##0"),
                Origem = "NotaFiscalDeFornecedorDevolucaoDeVenda",
                Repositorio = repositorio,
                Valor = movimentosDeDevolucao.Sum(m => m.Valor)
            };

            foreach (var movimento in movimentosDeDevolucao)
            {
                // Each movement debits its full value to the account of its stock item's group.
                var partidaDeDebito = new LancamentoContabilBO.Partida()
                {
                    IdContaContabil = movimento.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    Repositorio = this.repositorio,
                    ValorDebito = movimento.Valor
                };

                lancamento.AdicionaPartida(partidaDeDebito);

                // Output items of the same stock item are grouped by business unit, summing their
                // ValorTotal. A movement with no matching output items gets no credit partidas.
                var totaisPorUnidadesDeNegocio = itensDeNotasSaida
                    .Where(itemDeNota => itemDeNota.IdItem == movimento.IdItem)
                    .GroupBy(itemDeNota => itemDeNota.CodificacaoDoCredito.IdUnidadeDeNegocio)
                    .Select(grupo => new
                    {
                        IdUnidadeDeNegocio = grupo.Key.Value,
                        Valor = grupo.Sum(i => i.ValorTotal)
                    })
                    .ToList();

                var totalGeral = totaisPorUnidadesDeNegocio.Sum(i => i.Valor);
                foreach (var total in totaisPorUnidadesDeNegocio)
                {
                    // Each unit's share is its total over the item's overall total. Example: a
                    // 216.00 movement with units at 300 and 100 gives 75% and 25%, which are
                    // credits of 162.00 and 54.00.
                    var percentual = total.Valor / totalGeral;

                    var partidaDeCredito = new LancamentoContabilBO.Partida()
                    {
                        IdContaContabil = contaDeCMVParaCredito.Id,
                        IdUnidadeDeNegocios = total.IdUnidadeDeNegocio,
                        Repositorio = this.repositorio,
                        ValorCredito = decimal.Round(movimento.Valor * percentual, 2)
                    };

                    lancamento.AdicionaPartida(partidaDeCredito);
                }
            }

            // Credits are rounded to 2 decimals per share, so their sum can differ from Valor by
            // cents. For example, three equal shares of 100.00 give 33.33 each and 99.99 in total.
            // The total is passed to AjustaCreditos before the partidas are consolidated.
            lancamento.AjustaCreditos(lancamento.Valor.Value);
            lancamento.ConsolidaPartidas();

            return lancamento;
        }
    }
}
