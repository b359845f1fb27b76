/*
 * Builds double-entry accounting postings (LancamentoContabilBO) from an outgoing invoice for four
 * cases: direct shipment, its return, a sale, and a purchase return. Each method creates a header
 * from the invoice's date, crop year, company and id, and adds debit and credit parts (Partida)
 * from the items. It sets Valor from one side's total and calls Valida last. The two
 * direct-shipment methods mirror each other with debits and credits swapped. Both of them
 * reconcile the rounded side and consolidate parts before validating. The sale and purchase-return
 * methods resolve accounts through system parameters, tax lists and operation rules held by
 * repositorio.
 */
using Constants.VO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Infra;
using Newtonsoft.Json;
using System;
using System.Data.Linq.Mapping;
using System.Linq;
using Infra.TypeExtension;
using System.Xml.Serialization;
using Newtonsoft.Json.Serialization;

namespace Domain.Vendas
{
    public partial class NotaFiscalDeSaidaBO : BasicBO
    {
        /// <summary>
        /// Debits the cost-of-goods account for half of each item's net value and credits the
        /// crops-in-formation account of each origin field by its percentage share of that half.
        /// Both sides use only items that have origin fields.
        /// </summary>
        public LancamentoContabilBO ContabilizaEmbarqueDireto()
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DataDeSaida.Date,
                Historico = "NF " + NumeroNotaFiscal + "/" + SerieNotaFiscal.Trim() + " " + NaturezaDeOperacao.Descricao.Trim() + " A " + Cliente.Nome.Trim(),
                IdAnoAgricola = IdAnoAgricola.Value,
                IdEmpresa = IdEmpresa,
                IdOrigem = this.Id,
                Origem = "Embarque Direto NF Saída",
                Repositorio = repositorio,
            };

            // Items with a null or empty LavourasDeOrigem are left out of both sides, so they add
            // nothing to the posting.
            var itens = Itens.Where(i => i.LavourasDeOrigem != null && i.LavourasDeOrigem.Any()).ToList();

            // Débitos
            foreach (var item in itens)
            {
                var debito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = item.ItemDeEstoque.Cultura?.ContaCmv?.Id ?? ContaCmvGeral.Id,
                    IdUnidadeDeNegocios = item.CodificacaoDoCredito == null || item.CodificacaoDoCredito.IdContaContabil == 0 ? item.LavourasDeOrigem.First().Lavoura.Fazenda.IdUnidadeDeNegocio : item.CodificacaoDoCredito.IdUnidadeDeNegocio,
                    ValorDebito = Math.Round(item.ValorLiquido * 0.5M, 2),
                };

                lancamento.AdicionaPartida(debito);
            }

            // Créditos
            foreach (var item in itens)
            {
                // Credits carry no business unit, only the crop's formation account. Each is
                // rounded on its own. With 100.00 split 33.33/33.33/33.34, the credits are
                // 16.665→16.66, 16.66 and 16.67, which sum to 49.99 against a debit of 50.00.
                foreach (var lavoura in item.LavourasDeOrigem)
                {
                    var credito = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = lavoura.Lavoura.Cultura.ContaCulturasEmFormacao.Id,
                        ValorCredito = Math.Round(item.ValorLiquido * 0.5M * lavoura.Percentagem / 100, 2),
                    };

                    lancamento.AdicionaPartida(credito);
                }
            }

            // The posting total comes from the debits. It is passed to AjustaCreditos as the
            // reference, because the separately rounded credits above need not add up to it.
            lancamento.Valor = lancamento.Debitos.Sum(d => d.ValorDebito.Value);

            lancamento.AjustaCreditos(lancamento.Valor.Value);
            // Consolidation and validation run only after the credits are adjusted, so Valida sees
            // the adjusted amounts.
            lancamento.ConsolidaPartidas();
            lancamento.Valida();

            return lancamento;
        }

        /// <summary>
        /// Reverses ContabilizaEmbarqueDireto. The field formation accounts are debited by
        /// percentage share, and the CMV account is credited for half of each item's net value. The
        /// same item filter and unit choice apply.
        /// </summary>
        public LancamentoContabilBO ContabilizaDevolucaoDeEmbarqueDireto()
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DataDeSaida.Date,
                Historico = "NF " + NumeroNotaFiscal + "/" + SerieNotaFiscal.Trim() + " " + NaturezaDeOperacao.Descricao.Trim() + " A " + Cliente.Nome.Trim(),
                IdAnoAgricola = IdAnoAgricola.Value,
                IdEmpresa = IdEmpresa,
                IdOrigem = this.Id,
                Origem = "Embarque Direto NF Saída",
                Repositorio = repositorio,
            };

            // As in the shipment, items without origin fields are skipped on both sides.
            var itens = Itens.Where(i => i.LavourasDeOrigem != null && i.LavourasDeOrigem.Any()).ToList();

            // Débitos
            foreach (var item in itens)
            {
                foreach (var lavoura in item.LavourasDeOrigem)
                {
                    var debito = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = lavoura.Lavoura.Cultura.ContaCulturasEmFormacao.Id,
                        ValorDebito = Math.Round(item.ValorLiquido * 0.5M * lavoura.Percentagem / 100, 2),
                    };

                    lancamento.AdicionaPartida(debito);
                }
            }

            // Créditos
            foreach (var item in itens)
            {
                var credito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = item.ItemDeEstoque.Cultura?.ContaCmv?.Id ?? ContaCmvGeral.Id,
                    IdUnidadeDeNegocios = item.CodificacaoDoCredito == null || item.CodificacaoDoCredito.IdContaContabil == 0 ? item.LavourasDeOrigem.First().Lavoura.Fazenda.IdUnidadeDeNegocio : item.CodificacaoDoCredito.IdUnidadeDeNegocio,
                    ValorCredito = Math.Round(item.ValorLiquido * 0.5M, 2),
                };

                lancamento.AdicionaPartida(credito);
            }

            // Here the credits are the per-item rounded side, so Valor comes from them.
            // AjustaDebitos takes it as the reference for the per-field debits.
            lancamento.Valor = lancamento.Creditos.Sum(d => d.ValorCredito.Value);

            lancamento.AjustaDebitos(lancamento.Valor.Value);
            lancamento.ConsolidaPartidas();
            lancamento.Valida();

            return lancamento;
        }

        /// <summary>
        /// Debits the operation's account for the receivable and credits revenue grouped by account
        /// and unit. When the tax parameter is on, it adds a pair of parts for each non-zero item
        /// tax. It also debits each positive withholding.
        /// </summary>
        public LancamentoContabilBO ContabilizaVenda()
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DataDeSaida.Date,
                Historico = montaHistorico(),
                IdAnoAgricola = IdAnoAgricola.Value,
                IdEmpresa = IdEmpresa,
                IdOrigem = this.Id,
                Origem = "Nota Fiscal de Saída",
                Repositorio = repositorio,
            };

            // Net value plus ICMS10, less total withholdings. The withheld part is debited
            // separately below, so the receivable debit and the withholding debits together make
            // up the total.
            var debito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = obtemIdContaDeDebitoDaOperacao(),
                IdClienteFornecedor = this.IdCliente,
                ValorDebito = ValorLiquido + ValorIcms10 - ValorTotalDasRetencoes,
            };

            lancamento.AdicionaPartida(debito);

            foreach (var item in this.Itens)
            {
                // Credits are grouped by the pair of credit account and business unit. Items that
                // share both add to one part. The centre of cost, rural property and service
                // contract of the first item in each group are the ones kept.
                var credito = lancamento.Creditos.FirstOrDefault(c => c.IdContaContabil == item.CodificacaoDoCredito.IdContaContabil && c.IdUnidadeDeNegocios == item.CodificacaoDoCredito.IdUnidadeDeNegocio);

                if (credito == null)
                {
                    // Starts at zero so the accumulation below covers the first item as well as
                    // later ones.
                    credito = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = item.CodificacaoDoCredito.IdContaContabil,
                        IdCentroDeCustos = item.CodificacaoDoCredito.IdCentroDeCusto,
                        IdImovelRural = item.IdImovelRural,
                        IdUnidadeDeNegocios = item.CodificacaoDoCredito.IdUnidadeDeNegocio,
                        IdVinculo = item.IdContratoDeServicos,
                        TipoDeVinculo = item.IdContratoDeServicos == null ? null : "Contrato de serviços",
                        ValorCredito = 0,
                    };

                    lancamento.AdicionaPartida(credito);
                }

                // Substitution ICMS is added only when the item's CST equals the code for
                // substitution 10. For other CSTs only the net value is credited.
                credito.ValorCredito += item.ValorLiquido + (item.CstIcms == CstIcmsVO.SubstituicaoTributaria10.Codigo ? item.ValorIcmsSt : 0);
            }

            // When CONTABILIZAR_IMPOSTOS_NF_SAIDA is false, listaImpostos stays null and the whole
            // tax block is skipped.
            var listaImpostos = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("CONTABILIZAR_IMPOSTOS_NF_SAIDA") ? repositorio.Impostos.ListaImpostos(IdEmpresa) : null;

            if (listaImpostos != null)
            {
                // For each non-zero tax value, one call builds a part with the item's business
                // unit and another builds the provision for the same amount. Own ICMS, ICMS ST and
                // destination-state ICMS all use the "ICMS" key.
                foreach (var item in this.Itens)
                {
                    if (item.ValorIcms != 0)
                    {
                        // IdUnidadeDeNegocio.Value throws when the item's coding has no unit, so
                        // any item with a non-zero tax needs one.
                        lancamento.AdicionaPartida(geraDebitoDeImposto(listaImpostos, "ICMS", item.ValorIcms, item.CodificacaoDoCredito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraProvisaoDeImposto(listaImpostos, "ICMS", item.ValorIcms));
                    }

                    if (item.ValorIcmsSt != 0)
                    {
                        lancamento.AdicionaPartida(geraDebitoDeImposto(listaImpostos, "ICMS", item.ValorIcmsSt, item.CodificacaoDoCredito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraProvisaoDeImposto(listaImpostos, "ICMS", item.ValorIcmsSt));
                    }

                    if (item.ValorIcmsUfDestino != 0)
                    {
                        lancamento.AdicionaPartida(geraDebitoDeImposto(listaImpostos, "ICMS", item.ValorIcmsUfDestino, item.CodificacaoDoCredito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraProvisaoDeImposto(listaImpostos, "ICMS", item.ValorIcmsUfDestino));
                    }

                    if (item.ValorIpi != 0)
                    {
                        lancamento.AdicionaPartida(geraDebitoDeImposto(listaImpostos, "IPI", item.ValorIpi, item.CodificacaoDoCredito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraProvisaoDeImposto(listaImpostos, "IPI", item.ValorIpi));
                    }

                    if (item.ValorPis != 0)
                    {
                        lancamento.AdicionaPartida(geraDebitoDeImposto(listaImpostos, "PIS", item.ValorPis, item.CodificacaoDoCredito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraProvisaoDeImposto(listaImpostos, "PIS", item.ValorPis));
                    }

                    if (item.ValorPisSt != 0)
                    {
                        lancamento.AdicionaPartida(geraDebitoDeImposto(listaImpostos, "PIS ST", item.ValorPisSt, item.CodificacaoDoCredito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraProvisaoDeImposto(listaImpostos, "PIS ST", item.ValorPisSt));
                    }

                    if (item.ValorCofins != 0)
                    {
                        lancamento.AdicionaPartida(geraDebitoDeImposto(listaImpostos, "COFINS", item.ValorCofins, item.CodificacaoDoCredito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraProvisaoDeImposto(listaImpostos, "COFINS", item.ValorCofins));
                    }

                    if (item.ValorCofinsSt != 0)
                    {
                        lancamento.AdicionaPartida(geraDebitoDeImposto(listaImpostos, "COFINS ST", item.ValorCofinsSt, item.CodificacaoDoCredito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraProvisaoDeImposto(listaImpostos, "COFINS ST", item.ValorCofinsSt));
                    }
                }
            }

            // Withholdings have no item of their own, so the first item supplies the rural
            // property and unit. The coding access is null-conditional here, unlike in the tax
            // block.
            if (this.Retencoes.Any())
            {
                var itemBase = this.Itens.First();

                // Zero or negative withholdings are skipped and produce no part.
                foreach (var retencao in Retencoes.Where(r => r.Valor > 0).ToList())
                {
                    var debitoRetencao = new LancamentoContabilBO.Partida
                    {
                        Historico = "RETENÇÃO " + retencao.NomeDaRetencao.ToUpper(),
                        IdContaContabil = retencao.IdContaDebito,
                        IdImovelRural = itemBase.IdImovelRural,
                        IdUnidadeDeNegocios = itemBase.CodificacaoDoCredito?.IdUnidadeDeNegocio,
                        ValorDebito = retencao.Valor
                    };

                    lancamento.AdicionaPartida(debitoRetencao);
                }
            }

            // Valor is the sum of the receivable, tax and withholding debits. Unlike the
            // direct-shipment methods, no adjustment or consolidation runs before validation.
            lancamento.Valor = lancamento.Debitos.Sum(d => d.ValorDebito.Value);

            // Fills the HISTORICO_NOTAS_FISCAIS_DE_SAIDA template, or the default one when the
            // parameter returns null. It replaces each bracketed token with invoice data. A null
            // Observacoes becomes an empty string, and the result goes through Truncate(150).
            string montaHistorico()
            {
                return (repositorio.ParametrosDeSistema.ValorDeParametro("HISTORICO_NOTAS_FISCAIS_DE_SAIDA") ??
                    "NF [NumeroNF]/[SerieNF] - [NaturezaDaOperacao] A [NomeDoCliente]")
                    .Replace("[NumeroNF]", NumeroNotaFiscal.ToInt().ToString("#,##0"))
                    .Replace("[SerieNF]", SerieNotaFiscal)
                    .Replace("[NaturezaDaOperacao]", NaturezaDeOperacao.Descricao)
                    .Replace("[NomeDoCliente]", Cliente.Nome)
                    .Replace("[Observacoes]", Observacoes ?? string.Empty)
                    .Truncate(150);
            }

            // Runs after the local function declaration. montaHistorico was already used in the
            // initializer, which C# allows for local functions.
            lancamento.Valida();

            return lancamento;
        }

        /// <summary>
        /// Debits each item's value to an account chosen by the operation's accounting rule or a
        /// system parameter, then credits it back. Items without a storage location are credited to
        /// their credit coding, and stocked items to their stock group's account.
        /// </summary>
        public LancamentoContabilBO ContabilizaDevolucaoDeCompra()
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DataDeSaida.Date,
                Historico = ("DEVOLUÇÃO DE COMPRA NF " + NumeroNotaFiscal + "/" + SerieNotaFiscal.Trim() + " " + NaturezaDeOperacao.Descricao.Trim() + " A " + Cliente.Nome.Trim()).Truncate(150),
                IdAnoAgricola = IdAnoAgricola.Value,
                IdEmpresa = IdEmpresa,
                IdOrigem = this.Id,
                Origem = "Nota Fiscal de Saída",
                Repositorio = repositorio,
            };

            // Débitos
            foreach (var item in this.Itens)
            {
                // The value includes substitution ICMS for CST 10, the same formula as the credits
                // below. That keeps both sides equal item by item.
                var debito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = recuperaIdContaDebito(item),
                    IdClienteFornecedor = this.IdCliente,
                    ValorDebito = item.ValorLiquido + (item.CstIcms == CstIcmsVO.SubstituicaoTributaria10.Codigo ? item.ValorIcmsSt : 0),
                };
                lancamento.AdicionaPartida(debito);
            }

            // ConsolidaDebitos runs once all debits exist and before any credit is added.
            lancamento.ConsolidaDebitos();

            // Créditos
            foreach (var item in this.Itens)
            {
                // An item without a storage location is not stock, so it must have a non-zero
                // credit account in its coding, or an exception naming its specifications is
                // thrown.
                if (!item.IdLocalDeArmazenagem.HasValue)
                {
                    if (item.CodificacaoDoCredito.IdContaContabil == 0) throw new Exception("Conta de crédito " + item.Especificacoes + " não informada!");

                    var credito = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = item.CodificacaoDoCredito.IdContaContabil,
                        IdCentroDeCustos = item.CodificacaoDoCredito.IdCentroDeCusto,
                        IdImovelRural = item.IdImovelRural,
                        IdUnidadeDeNegocios = item.CodificacaoDoCredito.IdUnidadeDeNegocio,
                        ValorCredito = item.ValorLiquido + (item.CstIcms == CstIcmsVO.SubstituicaoTributaria10.Codigo ? item.ValorIcmsSt : 0),
                    };
                    lancamento.AdicionaPartida(credito);
                }
                else
                {
                    // Stocked items are credited to their stock group's account with no cost
                    // centre, property or unit.
                    var credito = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = item.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                        ValorCredito = item.ValorLiquido  + (item.CstIcms == CstIcmsVO.SubstituicaoTributaria10.Codigo ? item.ValorIcmsSt : 0),
                    };
                    lancamento.AdicionaPartida(credito);
                }
            }

            // Debits and credits are built from the same per-item amounts, so Valor equals either
            // side's total.
            lancamento.Valor = lancamento.Debitos.Sum(d => d.ValorDebito.Value);

            // When the operation has a rule for the stock item, it returns the rule's
            // operation-value debit account for non-stock items and its stock-movement account for
            // stocked items. It throws if the needed one is empty.
            int recuperaIdContaDebito(NotaFiscalDeSaidaBO.Item item)
            {
                var regra = NaturezaDeOperacao.ObtemRegraDeContabilizacao(item.ItemDeEstoque);

                if (regra != null)
                {
                    if (!item.IdLocalDeArmazenagem.HasValue)
                    {
                        if (!regra.IdContaDebitoDoValorDaOperacao.HasValue) throw new Exception("Conta de débito não informada na regra de contabilização da natureza de operação " + NaturezaDeOperacao.Descricao + "!");
                        return regra.IdContaDebitoDoValorDaOperacao.Value;
                    }
                    if (!regra.IdContaDebitoMovEstoque.HasValue) throw new Exception("Conta de débito para baixa de estoque não informada na regra de contabilização da natureza de operação " + NaturezaDeOperacao.Descricao + "!");
                    return regra.IdContaDebitoMovEstoque.Value;
                }

                // Without a rule, it falls back to the account named by the
                // CONTA_CONTABIL_DEBITO_DEVOLUCOES_DE_COMPRAS parameter and throws if none is
                // found.
                var contaDebitoDevolucao = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DEBITO_DEVOLUCOES_DE_COMPRAS");

                if (contaDebitoDevolucao == null) throw new Exception("Conta contábil para débito da devolução não encontrada!");

                // Accounts that require a cost centre or business unit are refused, because the
                // debits here carry neither.
                if (contaDebitoDevolucao.ExigeCentroDeCustos || contaDebitoDevolucao.ExigeUnidadeDeNegocios)
                    throw new Exception ($"A conta {contaDebitoDevolucao.Classificacao} - {contaDebitoDevolucao.Nome} não pode ser utilizada para débito das devoluções de compras porque pertence ao plano de resultados!");

                return contaDebitoDevolucao.Id;
            }

            lancamento.Valida();

            return lancamento;
        }
    }
}
