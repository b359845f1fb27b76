/*
 * Builds the accounting entry for an outgoing invoice from its items, its customer and, when a
 * system parameter asks for it, the company's tax registry. ContabilizaEntradas merges item debits
 * that share the same accounting coding and credits the customer's account with the note's net
 * value. When taxes are enabled, it adds a credit and an equal reversal debit for each nonzero tax
 * of each item, using private helpers that look the tax up by exact name and throw when it or its
 * account is missing. The entry's total is taken from its debits, and validation runs only after
 * every partida is in place. The nested Item class holds per-item fiscal values, and its id
 * setters raise change notifications and drop the cached related object whenever the id changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Estoques;
using Domain.ContabilidadeGerencial;

namespace Domain.Vendas
{
    public partial class NotaFiscalDeSaidaBO : BasicBO
    {
        /// <summary>
        /// Reads DataDeSaida, NumeroNotaFiscal, SerieNotaFiscal, NaturezaDeOperacao, Cliente,
        /// IdAnoAgricola and Itens, so these must be loaded before the call. IdAnoAgricola.Value
        /// throws when the note has no agricultural year, and any exception below aborts the whole
        /// entry instead of returning part of it.
        /// </summary>
        public LancamentoContabilBO ContabilizaEntradas()
        {
            // The history joins number, trimmed series, trimmed operation description and trimmed
            // customer name; for example, number 123 with series " 1 " yields "NF 123/1 " followed
            // by the description, " DE " and the name. IdOrigem and Origem tie the entry back to
            // this note.
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DataDeSaida.Date,
                Historico = "NF " + NumeroNotaFiscal + "/" + SerieNotaFiscal.Trim() + " " + NaturezaDeOperacao.Descricao.Trim() + " DE " + Cliente.Nome.Trim() ,
                IdAnoAgricola = IdAnoAgricola.Value,
                IdEmpresa = IdEmpresa,
                IdOrigem = Id,
                Origem = "Nota Fiscal de Saída",
                Repositorio = repositorio
            };

            // Each item adds its net value to exactly one debit partida, so the number of debits
            // equals the number of distinct codings, not the number of items.
            foreach(var item in Itens)
            {
                // A missing coding or an account id of zero stops everything, and the message
                // names the item by its Especificacoes.
                if (item.CodificacaoDoDebito == null || item.CodificacaoDoDebito.IdContaContabil == 0)
                {
                    throw new Exception("Conta de débito não informada para o item " + item.Especificacoes + "!");
                }
                // Reuses a debit only when all five keys match: account, business unit, cost
                // center, rural property and service contract, where two nulls count as equal. For
                // example, two items with identical keys worth 100 and 50 end in one debit of 150,
                // while a different cost center on the second item gives two debits.
                var partidaASerUsada = lancamento.Debitos.FirstOrDefault(c => c.IdContaContabil == item.CodificacaoDoDebito.IdContaContabil && c.IdUnidadeDeNegocios == item.CodificacaoDoDebito.IdUnidadeDeNegocio && c.IdCentroDeCustos == item.CodificacaoDoDebito.IdCentroDeCusto && c.IdImovelRural == item.IdImovelRural && c.IdVinculo == item.IdContratoDeServicos);

                if (partidaASerUsada == null)
                {
                    // A new debit starts at zero so the += below also works for the first item of
                    // its group. TipoDeVinculo is set only when a service contract id is present.
                    partidaASerUsada = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = item.CodificacaoDoDebito.IdContaContabil,
                        IdCentroDeCustos = item.CodificacaoDoDebito.IdCentroDeCusto,
                        IdImovelRural = item.IdImovelRural,
                        IdUnidadeDeNegocios = item.CodificacaoDoDebito.IdUnidadeDeNegocio,
                        IdVinculo = item.IdContratoDeServicos,
                        TipoDeVinculo = item.IdContratoDeServicos.HasValue ? "Contrato de serviços" : null,
                        ValorDebito = 0
                    };

                    // The partida is attached before its value is raised, so the += below and any
                    // later matching item act on this same object.
                    lancamento.AdicionaPartida(partidaASerUsada);
                }
                
                // Accumulates ValorLiquido, the item's net value, rather than ValorTotal.
                partidaASerUsada.ValorDebito += item.ValorLiquido;
            }

            // Checked only after the items, so a missing debit account is reported before a
            // missing customer account.
            if (Cliente.IdContaCliente == null)
            {
                throw new Exception("Cliente não possui uma conta contábil vinculada!");
            }

            // A single credit for the note's ValorLiquido goes to the customer's account and is
            // tagged with IdCliente. It matches the item debits only when the note's ValorLiquido
            // equals the sum of its items' ValorLiquido.
            var partidaCredito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = Cliente.IdContaCliente.Value,
                IdClienteFornecedor = IdCliente,
                ValorCredito = ValorLiquido
            };

            lancamento.AdicionaPartida(partidaCredito);

            // The tax list is loaded once and reused for every item. A null list means the flag is
            // off and no tax partidas are added.
            List<ImpostoBO> impostos = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("CONTABILIZAR_IMPOSTOS_NF_SAIDA") ?  repositorio.Impostos.ListaImpostos(this.IdEmpresa) : null;

            if (impostos != null)
            {
                // For each nonzero tax value, a credit on the tax account carrying the item's
                // business unit is paired with an equal debit on the tax's provision account, so
                // each pair nets to zero. For example, ICMS of 18 adds a credit of 18 and a debit
                // of 18. IdUnidadeDeNegocio.Value throws when the item's coding has no business
                // unit.
                foreach (var item in Itens)
                {
                    if (item.ValorIcms != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "ICMS", item.ValorIcms, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value ));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "ICMS", item.ValorIcms));
                    }
                    if (item.ValorIcmsSt != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "ICMS", item.ValorIcmsSt, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value ));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "ICMS", item.ValorIcmsSt));
                    }
                    if (item.ValorIpi != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "IPI", item.ValorIpi, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "IPI", item.ValorIpi));
                    }
                    if (item.ValorPis != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "PIS", item.ValorPis,item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "PIS", item.ValorPis));
                    }
                    // PIS ST and COFINS ST are looked up by these exact names, so the registry
                    // needs entries spelled that way whenever such values appear, because the name
                    // comparison is exact and case-sensitive.
                    if (item.ValorPisSt != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "PIS ST", item.ValorPisSt, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "PIS ST", item.ValorPisSt));
                    }
                    if (item.ValorCofins != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "COFINS", item.ValorCofins, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "COFINS", item.ValorCofins));
                    }
                    if (item.ValorCofinsSt != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "COFINS ST", item.ValorCofinsSt, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "COFINS ST", item.ValorCofinsSt));
                    }
                }
            }
            // The total counts every debit, including the tax reversal debits. For example, item
            // debits of 150 plus an ICMS reversal of 18 give a Valor of 168.
            lancamento.Valor = lancamento.Debitos.Sum(d => d.ValorDebito.Value);
               // Runs last so that it sees every partida and the final Valor.
               lancamento.Valida();

            // The entry is returned to the caller, and nothing here stores it.
            return lancamento;
        }

        /// <summary>
        /// Takes the first tax whose Nome equals the given name, and throws when no such tax exists
        /// or when it has no IdContaContabilCredito. It returns a credit for the value on that
        /// account with no business unit.
        /// </summary>
        private LancamentoContabilBO.Partida geraProvisaoDeImposto(IEnumerable<ImpostoBO> impostos, string nomeDoImposto, decimal valorDoImposto)
        {
            var imposto = impostos.Where(i => i.Nome == nomeDoImposto).FirstOrDefault();

            if (imposto == null)
            {
                throw new Exception("Imposto " + nomeDoImposto + " não encontrado!");
            }
            if (!imposto.IdContaContabilCredito.HasValue)
            {
                throw new Exception("Conta contábil para crédito da provisão não parametrizada no cadastro do imposto " + nomeDoImposto + "!");
            }

            var partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = imposto.IdContaContabilCredito.Value,
                ValorCredito = valorDoImposto
            };

            return partida;
        }


        /// <summary>
        /// Same lookup rules, but requires IdContaContabilDebito and returns a debit for the value
        /// on that account, tagged with the given business unit.
        /// </summary>
        private LancamentoContabilBO.Partida geraDebitoDeImposto(IEnumerable<ImpostoBO> impostos, string nomeDoImposto, decimal valorDoImposto, int idUnidadeDeNegocio)
        {
            var imposto = impostos.FirstOrDefault(i => i.Nome == nomeDoImposto);

            if (imposto == null)
            {
                throw new Exception("Imposto " + nomeDoImposto + " não encontrado!");
            }
            if (!imposto.IdContaContabilDebito.HasValue)
            {
                throw new Exception("Conta contábil para débito não parametrizada no cadastro do imposto " + nomeDoImposto + "!");
            }

            var partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = imposto.IdContaContabilDebito.Value,
                IdUnidadeDeNegocios = idUnidadeDeNegocio,
                ValorDebito = valorDoImposto
            };

            return partida;
        }

        /// <summary>
        /// Requires IdContaContabilDebito and returns a credit for the tax value on that account,
        /// tagged with the item's business unit. It throws when the name is not found or that
        /// account is unset.
        /// </summary>
        private LancamentoContabilBO.Partida geraCreditoDeImposto(IEnumerable<ImpostoBO> impostos, string nomeDoImposto, decimal valorDoImposto, int idUnidadeDeNegocio)
        {
            var imposto = impostos.FirstOrDefault(i => i.Nome == nomeDoImposto);

            if (imposto == null)
            {
                throw new Exception("Imposto " + nomeDoImposto + " não encontrado!");
            }
            if (!imposto.IdContaContabilDebito.HasValue)
            {
                throw new Exception("Conta contábil para crédito não parametrizada no cadastro do imposto " + nomeDoImposto + "!");
            }

            var partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = imposto.IdContaContabilDebito.Value,
                IdUnidadeDeNegocios = idUnidadeDeNegocio,
                ValorCredito = valorDoImposto
            };

            return partida;
        }

        /// <summary>
        /// Calls geraProvisaoDeImposto only to reuse its lookup and checks and to take its account
        /// id, then discards its credit. It returns a debit of the same value on that provision
        /// account without a business unit.
        /// </summary>
        private LancamentoContabilBO.Partida geraEstornoDeProvisaoDeImposto(IEnumerable<ImpostoBO> impostos, string nomeDoImposto, decimal valorDoImposto)
        {
            return new LancamentoContabilBO.Partida
            {
                IdContaContabil = geraProvisaoDeImposto(impostos, nomeDoImposto, valorDoImposto).IdContaContabil,
                ValorDebito = valorDoImposto
            };
        }


        /// <summary>
        /// Get-only lists initialized at construction are never null, so callers fill them in
        /// place. An empty Itens yields only the customer credit and a Valor of zero.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();

        public List<Duplicata> Duplicatas { get; } = new List<Duplicata>();
        public List<Volume> Volumes { get; } = new List<Volume>();

        public List<Evento> Eventos { get; } = new List<Evento>();

        public List<NotaReferenciada> NotasReferenciadas { get;} = new List<NotaReferenciada>();

        /// <summary>
        /// Holds bare invoice ids, not loaded objects.
        /// </summary>
        public List<int> IdsFaturas { get; } = new List<int>();

        public List<RetencaoBO> Retencoes { get; } = new List<RetencaoBO>();

        /// <summary>
        /// Only the first contabilization rule of the operation is examined. If that rule lacks
        /// IdContaDebitoDoValorDaOperacao, the customer's account is used even when later rules
        /// define one, and the method throws when the customer has no account either.
        /// </summary>
        private int obtemIdContaDeDebitoDaOperacao()
        {
            var regra = NaturezaDeOperacao.RegrasDeContabilizacao.FirstOrDefault();

            if (regra != null && regra.IdContaDebitoDoValorDaOperacao.HasValue)
            {
                return regra.IdContaDebitoDoValorDaOperacao.Value;
            }
            if (!Cliente.IdContaCliente.HasValue)
            {
                throw new Exception("Cliente não possui uma conta contábil vinculada!");
            }
            return Cliente.IdContaCliente.Value;
        }


        public partial class Item : BasicBO
        {
            /// <summary>
            /// Nullable ids use null to mean that no related record is chosen. Each id has a
            /// matching cached object field below that the setters reset.
            /// </summary>
            private Int32? idItem;
            private Int32? idContratoDeVendaDeGraos;
            private Int32? idUnidadeDeMedida;
            private Int32? idLocalDeArmazenagem;
            private Int32? idLote;

            /// <summary>
            /// Cached related objects paired with the id fields above. Each setter sets its cache
            /// to null whenever its id changes, so the cache never stays tied to an old id.
            /// </summary>
            private ItemDeEstoqueBO itemDeEstoque;
            private ContratoDeVendaDeGraosBO contratoDeVendaDeGraos;
            private UnidadeDeMedidaBO unidadeDeMedida;
            private LocalDeArmazenagemBO localDeArmazenagem;
            private ConfirmacaoDeEntregaBO.Item itemDeConfirmacaoDeEntrega;
            private LoteDeEstoqueBO lote;

            /// <summary>
            /// The owning note's id is a plain int, so it has no null state, unlike the other ids.
            /// </summary>
            private int idNota;

            private Int32? idRomaneio;
            private Int32? cfopSaida;
            private string especificacoes;
            private string informacoesAdicionais;
            private decimal quantidade;
            private decimal valorUnitario;
            private decimal valorTotal;
            private decimal valorDesconto;
            private decimal valorIcms;
            private decimal valorIcmsSt;
            private decimal valorIcmsUfDestino;
            private decimal valorIcmsDesonerado;
            private decimal valorIpi;
            private decimal valorPis;
            private decimal valorPisSt;
            private decimal valorCofins;
            private decimal valorCofinsSt;
            private decimal valorFrete;
            private decimal valorSeguro;
            private decimal valorOutrasDespesas;
            private decimal valorAcrescimosEDescontos;
            /// <summary>
            /// valorLiquido is the per-item net value that ContabilizaEntradas adds into the debit
            /// partidas.
            /// </summary>
            private decimal valorLiquido;
            private Int32? idContratoDeServicos;
            private string cstIcms;
            private string cstPis;
            private string cstCofins;
            private string csosn;
            private string modalidadeBcIcms;
            private string modalidadeBcIcmsSt;
            private decimal valorBcIcms;
            private decimal valorBcIcmsSt;
            private decimal valorBcIcmsUfDestino;
            private decimal valorBcIcmsDesonerado;
            private decimal valorBcPis;
            private decimal valorBcPisSt;
            private decimal valorBcCofins;
            private decimal valorBcCofinsSt;
            private decimal aliquotaIcms;
            private decimal aliquotaIcmsSt;
            private decimal aliquotaIcmsUfDestino;
            private decimal aliquotaIcmsInterestadual;
            private decimal aliquotaIcmsDesonerado;
            private decimal aliquotaPis;
            private decimal aliquotaPisSt;
            private decimal aliquotaCofins;
            private decimal aliquotaCofinsSt;
            private string motivoDesoneracaoIcms;
            private decimal percDiferimentoIcms;
            private string codigoBeneficioFiscalUF;
            private Int32? idImovelRural;
            private bool isIsentoDeRetencoes;
            private decimal percReducaoBcIcms;
            private string cEnqIpi;
            private string cstIpi;
            private decimal aliquotaIpi;
            /// <summary>
            /// codificacaoDoDebito supplies the account, business unit and cost center that
            /// ContabilizaEntradas groups by. It must be set with a nonzero account before
            /// contabilization.
            /// </summary>
            private CodificacaoContabilBO codificacaoDoDebito;
            private CodificacaoContabilBO codificacaoDoCredito;
            private Int32? idCstIS;
            private Int32? idClassTribIS;
            private decimal? valorBcIs;
            private decimal? aliquotaIs;
            private decimal? aliquotaIsEspecifica;
            private string uTribIs;
            private decimal? quantidadeTributavelIs;
            private decimal? valorIs;
            private Int32? idCstIBSCBS;
            private Int32? idClassTribIBSCBS;
            private decimal? valorBcIbsCbs;
            private decimal? aliquotaIbsUf;
            private decimal? percDiferimentoIbsUf;
            private decimal? valorDiferimentoIbsUf;
            private decimal? valorDevolucaoTributoIbsUf;
            private decimal? percReducaoAliquotaIbsUf;
            private decimal? aliquotaEfetivaIbsUf;
            private decimal? valorIbsUf;
            private decimal? aliquotaIbsMunicipio;
            private decimal? percDiferimentoIbsMunicipio;
            private decimal? valorDiferimentoIbsMunicipio;
            private decimal? valorDevolucaoTributoIbsMunicipio;
            private decimal? percReducaoAliquotaIbsMunicipio;
            private decimal? aliquotaEfetivaIbsMunicipio;
            private decimal? valorIbsMunicipio;
            private decimal? valorIbs;
            private decimal? aliquotaCbs;
            private decimal? percDiferimentoCbs;
            private decimal? valorDiferimentoCbs;
            private decimal? valorDevolucaoTributoCbs;
            private decimal? percReducaoAliquotaCbs;
            private decimal? aliquotaEfetivaCbs;
            private decimal? valorCbs;
            private string codigoCredPresOper;
            private decimal? valorBcCredPresOper;
            private decimal? percCredPresIbs;
            private decimal? valorCredPresIbs;
            private decimal? valorCredPresCondSusIbs;
            private decimal? percCredPresCbs;
            private decimal? valorCredPresCbs;
            private decimal? valorCredPresCondSusCbs;
            private decimal? qBcMonofasia;
            private decimal? aliquotaAdRemIbs;
            private decimal? aliquotaAdRemCbs;
            private decimal? valorIbsMonofasico;
            private decimal? valorCbsMonofasica;
            private decimal? qBcMonofasiaRetencao;
            private decimal? aliquotaAdRemIbsRetencao;
            private decimal? valorIbsMonofasicoRetencao;
            private decimal? aliquotaAdRemCbsRetencao;
            private decimal? valorCbsMonofasicaRetencao;
            private decimal? qBcMonofasiaRetida;
            private decimal? aliquotaAdRemIbsRetida;
            private decimal? valorIbsMonofasicoRetido;
            private decimal? aliquotaAdRemCbsRetida;
            private decimal? valorCbsMonofasicaRetida;
            private decimal? percDiferimentoIbsMonofasia;
            private decimal? valorIbsMonofasicoDiferido;
            private decimal? percDiferimentoCbsMonofasia;
            private decimal? valorCbsMonofasicaDiferida;
            private decimal? valorTotalIbsMonofasicoItem;
            private decimal? valorTotalCbsMonofasicaItem;
            private decimal? valorIbsTransferido;
            private decimal? valorCbsTransferido;
            private string competApurCredPresIbsZfm;
            private string tipoCredPresIbsZfm;
            private decimal? valorCredPresIbsZfm;
            private Int32? idCstRegularIbsCbs;
            private Int32? idClassTribRegularIbsCbs;
            private decimal? aliquotaRegularIbsUf;
            private decimal? valorRegularIbsUf;
            private decimal? aliquotaRegularIbsMunicipio;
            private decimal? valorRegularIbsMunicipio;
            private decimal? aliquotaRegularCbs;
            private decimal? valorRegularCbs;

            /// <summary>
            /// Reference to the owning note, kept next to the movimentoDeEstoque cache.
            /// </summary>
            private NotaFiscalDeSaidaBO nota;
            private MovimentoDeEstoqueBO movimentoDeEstoque;

            /// <summary>
            /// Notifies only when the value actually changes, so assigning the same id raises no
            /// event.
            /// </summary>
            public int IdNota { get { return idNota; } set { if (idNota != value) { idNota = value; notifyChanged(p.IdNota); } } }
            /// <summary>
            /// The pattern shared by these setters is to compare the value, store it, notify both
            /// the related object property and the id, then drop the cache.
            /// </summary>
            public Int32? IdItem
            {
                get
                {
                    return idItem;
                }
                set
                {
                    if (idItem != value)
                    {
                        idItem = value;
                        notifyChanged(p.ItemDeEstoque);
                        notifyChanged("IdItem");
                        itemDeEstoque = null;
                    }
                }
            }

            /// <summary>
            /// Changing the lot clears the cached lot, so the next read does not return the lot of
            /// the previous id.
            /// </summary>
            public Int32? IdLote
            {
                get
                {
                    return idLote;
                }
                set
                {
                    if (idLote != value)
                    {
                        idLote = value;
                        notifyChanged(p.Lote);
                        notifyChanged("IdLote");

                        lote = null;
                    }
                }
            }

            /// <summary>
            /// Also notifies PesoEmKg, because a change of unit changes the weight shown for the
            /// item.
            /// </summary>
            public Int32? IdUnidadeDeMedida
            {
                get
                {
                    return idUnidadeDeMedida;
                }
                set
                {
                    if (idUnidadeDeMedida != value)
                    {
                        idUnidadeDeMedida = value;
                        notifyChanged(p.UnidadeDeMedida);
                        notifyChanged(p.PesoEmKg);
                        notifyChanged("IdUnidadeDeMedida");
                        unidadeDeMedida = null;
                    }
                }
            }

            /// <summary>
            /// Notifies the storage location and its id, then clears the cached location.
            /// </summary>
            public int? IdLocalDeArmazenagem
            {
                get
                {
                    return idLocalDeArmazenagem;
                }
                set
                {
                    if (idLocalDeArmazenagem != value)
                    {
                        idLocalDeArmazenagem = value;
                        notifyChanged(p.LocalDeArmazenagem);
                        notifyChanged("IdLocalDeArmazenagem");
                        localDeArmazenagem = null;
                    }
                }
            }

            /// <summary>
            /// Same compare, notify and clear sequence for the grain sales contract and its cached
            /// object.
            /// </summary>
            public int? IdContratoDeVendaDeGraos
            {
                get
                {
                    return idContratoDeVendaDeGraos;
                }
                set
                {
                    if (idContratoDeVendaDeGraos != value)
                    {
                        idContratoDeVendaDeGraos = value;
                        notifyChanged(p.ContratoDeVendaDeGraos);
                        notifyChanged("IdContratoDeVendaDeGraos");
                        contratoDeVendaDeGraos = null;
                    }
                }
            }
        }
    }
}
