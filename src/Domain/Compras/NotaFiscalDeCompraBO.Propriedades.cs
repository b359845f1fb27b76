/*
 * Holds the stored fields of a purchase invoice and exposes them through change-checked
 * properties, plus lazily loaded related records and filtered views over its items. Every setter
 * here returns early when the new value equals the stored one; otherwise it stores the value and
 * calls ln with the property's own name and, for some, the names of members that depend on it. The
 * eight id setters that back a cached related object each also null that cache, so the matching
 * getter reads from repositorio again on its next access. Relationship getters load a record once
 * through repositorio and cache it, and most throw when an id is set but no record is found. The
 * item views build a new list from Itens on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Constants;
using DataTransfer.DTO;
using Domain.Financeiro;
using Domain.Vendas;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Servicos;
using VO = Constants.VO;
using static Domain.Compras.EntregaDeCompraBO;

namespace Domain.Compras
{
    public partial class NotaFiscalDeCompraBO : BasicBO
    {
        #region ATRIBUTOS

        /// <summary>
        /// Nullable ids use null for "not set"; the Empresa, NotaDeDebito, UnidadeDeNegocio and
        /// Pesagem getters also treat 0 as not set and return null without a query.
        /// </summary>
        private int? idEmpresa;
        private int? idInscricaoEstadual;
        /// <summary>
        /// Non-nullable, so 0 is the unset value; the Fornecedor getter returns null for 0 instead
        /// of querying.
        /// </summary>
        private int idFornecedor;
        private int? idNotaDeDebito;
        private int? idUnidadeDeNegocio;
        private int? idPesagem;
        /// <summary>
        /// Unlike idFornecedor, 0 is not treated as unset here: the AnoAgricola getter queries
        /// whatever id this holds.
        /// </summary>
        private int idAnoAgricola;
        /// <summary>
        /// Only the id is stored; TipoDeEntrada resolves it on every read, so the setter has no
        /// cached object to clear.
        /// </summary>
        private int idTipoDeEntrada;
        private DateTime dataDeEntrada;
        private DateTime dataDeEmissao;
        private DateTime? dataDeVencimento;
        private int numeroNotaFiscal;
        private string serieNotaFiscal;
        private decimal valorLiquido;
        private string observacao;
        private string informacoesComplementares;
        private decimal valorTotalDosProdutos;
        private string chaveDeAcesso;
        private string naturezaDaOperacao;
        private string siglaDoEstadoDeOrigem;
        private string siglaDoEstadoDeDestino;
        private string tipoDeOperacao;
        private decimal valorImpostosARecuperar;
        private decimal valorDoDesconto;
        private string tag1;
        private decimal valorTotalDasRetencoesPersistidas;
        private int? idArquivoPdf;
        private int? idArquivoXml;
        private int? idArquivoRSE;
        private string codigoDocumentoFiscalIcms;
        private int? modalidadeFrete;
        private int? idRemetente;
        private DateTime? dataDoPrimeiroVencimento;
        private int? idNotaMae;
        private int? situacaoDeCompraSemOrdem;
        


        /// <summary>
        /// Caches for related records, each paired with an id field above; null means not loaded
        /// yet, and the matching id setter resets it to null.
        /// </summary>
        private EmpresaBO empresa;
        private InscricaoEstadualBO inscricaoEstadual;
        private ClienteFornecedorBO fornecedor;
        private ClienteFornecedorBO remetente;
        private NotaDeDebitoBO notaDeDebito;
        private UnidadeDeNegocioBO unidadeDeNegocio;
        private AnoAgricolaBO anoAgricola;
        private PesagemBO pesagem;
        /// <summary>
        /// Cached accounting entries, found by this invoice's Id and a fixed source name; no setter
        /// here resets them.
        /// </summary>
        LancamentoContabilBO lancamentoContabil;
        LancamentoContabilBO lancamentoContabilDoFrete;
        /// <summary>
        /// Cache for the rule loaded by RegraDeContabilizacaoDORNEVO; once it is filled, the getter
        /// returns it without another query.
        /// </summary>
        private RegraDeContabilizacaoDeComprasJMKDTO regraDeContabilizacaoDORNEVO;
        private bool? isConsiderarIcmsARecuperar;
        private bool? isConsiderarIpiARecuperar;
        /// <summary>
        /// Lists filled on first access by Integracoes and Entregas; they stay null until then.
        /// </summary>
        private List<IntegracaoDeNotaFiscalDeFornecedorBO> integracoes;
        private List<EntregaDeCompraBO> entregas;
        /// <summary>
        /// Plain stored values with no lookup, changed only through their properties.
        /// </summary>
        private ClassificacaoContabilDTO classificacaoContabilDoDesconto;
        private ClassificacaoContabilDTO classificacaoContabilDoCredito;
        #endregion

        #region PROPRIEDADES

        #region internal

        public decimal ValorLiquido
        {
            get
            {
                return valorLiquido;
            }
            set
            {
                // Exact decimal comparison that ignores scale, so setting 10.00 over 10.0 returns
                // early and nothing is passed to ln.
                if (this.valorLiquido.Equals(value))
                    return;

                valorLiquido = value;

                // ValorReembolsavel and SaldoAIntegrar are named along with ValorLiquido itself; a
                // new member computed from the net value would need to be added here too.
                ln("ValorReembolsavel"); //propriedades relacionadas
                ln(() => SaldoAIntegrar);
                ln(() => ValorLiquido);
            }
        }

        public int IdFornecedor
        {
            get
            {
                return idFornecedor;
            }
            set
            {
                // For example, changing 5 to 7 clears the cached supplier, and the next Fornecedor
                // read loads supplier 7.
                if (this.idFornecedor == value)
                    return;

                idFornecedor = value;
                // Without this reset, Fornecedor would keep returning the record of the previous
                // id.
                fornecedor = null;

                ln("Fornecedor");
                ln("IdFornecedor");
            }
        }

        public int? IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }
            set
            {
                // Nullable Equals treats null and null as equal but null and 0 as different, so
                // setting 0 over null still clears empresa and calls ln.
                if (this.idEmpresa.Equals(value))
                    return;

                this.idEmpresa = value;
                this.empresa = null;

                ln("Empresa");
                ln("IdEmpresa");
            }
        }

        public int? IdInscricaoEstadual
        {
            get
            {
                return this.idInscricaoEstadual;
            }
            set
            {
                if (this.idInscricaoEstadual.Equals(value))
                    return;

                this.idInscricaoEstadual = value;
                inscricaoEstadual = null;

                ln("InscricaoEstadual");
                ln("IdInscricaoEstadual");
            }
        }

        public int? IdNotaDeDebito
        {
            get
            {
                return this.idNotaDeDebito;
            }
            set
            {
                if (this.idNotaDeDebito.Equals(value))
                    return;

                idNotaDeDebito = value;
                // Clears the cached note so NotaDeDebito queries the new id, or returns null when
                // the id is null or 0.
                this.notaDeDebito = null;

                ln("IdNotaDeDebito");
            }
        }

        public int? IdUnidadeDeNegocio
        {
            get
            {
                return this.idUnidadeDeNegocio;
            }
            set
            {
                if (this.idUnidadeDeNegocio.Equals(value))
                    return;

                this.idUnidadeDeNegocio = value;
                this.unidadeDeNegocio = null;

                ln("IdUnidadeDeNegocio");
            }
        }

        public int? IdPesagem
        {
            get { return this.idPesagem; }
            set
            {
                if (this.idPesagem.Equals(value))
                    return;

                this.idPesagem = value;
                this.pesagem = null;

                //propriedades relacionadas
                ln("Pesagem");
                ln("IdPesagem");
            }
        }

        public int IdAnoAgricola
        {
            get
            {
                return this.idAnoAgricola;
            }
            set
            {
                // Clears anoAgricola so the next AnoAgricola read queries the new year.
                if (this.idAnoAgricola == value)
                    return;

                this.idAnoAgricola = value;
                this.anoAgricola = null;

                //propriedades relacionadas
                ln("AnoAgricola");
                ln("IdAnoAgricola");
            }
        }

        public int IdTipoDeEntrada
        {
            get
            {
                return this.idTipoDeEntrada;
            }
            set
            {
                if (this.idTipoDeEntrada == value)
                    return;

                // The flags and ValorReembolsavel named below are passed to ln on every change of
                // the entry type; a new member that depends on TipoDeEntrada belongs in this list.
                this.idTipoDeEntrada = value;

                //propriedades relacionadas
                ln("TipoDeEntrada");
                ln("ValorReembolsavel");
                ln("IsEntradaDeGestaoDeFrotas");
                ln("IsDeveGerarDispensaAutomaticaDeContasAPagar");
                ln("IsDevolucaoDeVenda");
                ln("IsRemessaOuTransferencia");
                ln("IsCompra");
                ln("IsFaturamentoAntecipado");
                ln("IsDespesasReembolsaveis");
                ln("IsAcobertamentoDeCF");
                ln("IsOutrasEntradas");
                ln("IsServicoRecorrente");
                ln("IdTipoDeEntrada");
            }
        }

        public DateTime DataDeEntrada
        {
            get
            {
                return dataDeEntrada;
            }
            set
            {
                // DateTime equality compares ticks only, so two values with the same ticks but a
                // different Kind count as equal and the setter returns early.
                if (DateTime.Equals(this.dataDeEntrada, value))
                    return;

                dataDeEntrada = value;

                ln("DataDeEntrada");
            }
        }

        public DateTime DataDeEmissao
        {
            get
            {
                return this.dataDeEmissao;
            }
            set
            {
                if (DateTime.Equals(dataDeEmissao, value))
                    return;

                this.dataDeEmissao = value;

                ln("DataDeEmissao");
            }
        }

        public DateTime? DataDeVencimento
        {
            get
            {
                return dataDeVencimento;
            }
            set
            {
                // Nullable comparison: going from null to a date, or from a date to null, counts
                // as a change.
                if (this.dataDeVencimento.Equals(value))
                    return;

                this.dataDeVencimento = value;

                ln("DataDeVencimento");
            }
        }

        public int NumeroNotaFiscal
        {
            get
            {
                return numeroNotaFiscal;
            }
            set
            {
                if (this.numeroNotaFiscal == value)
                    return;

                this.numeroNotaFiscal = value;

                ln("NumeroNotaFiscal");
            }
        }

        public string SerieNotaFiscal
        {
            get
            {
                return serieNotaFiscal;
            }
            set
            {
                // Ordinal comparison, so "1" and "01", or "a" and "A", count as different values
                // and are stored; null against null returns early.
                if (string.Equals(serieNotaFiscal, value, StringComparison.Ordinal))
                    return;

                this.serieNotaFiscal = value;

                ln("SerieNotaFiscal");
            }
        }

        public string Observacao
        {
            get
            {
                return this.observacao;
            }
            set
            {
                if (string.Equals(observacao, value, StringComparison.Ordinal))
                    return;

                this.observacao = value;

                ln("Observacao");
            }
        }

        public string InformacoesComplementares
        {
            get
            {
                return informacoesComplementares;
            }
            set
            {
                if (string.Equals(informacoesComplementares, value, StringComparison.Ordinal))
                    return;

                this.informacoesComplementares = value;

                // Both the raw text and InformacoesComplementaresSemCaracteresDeControle are
                // passed to ln on each change.
                ln(() => InformacoesComplementaresSemCaracteresDeControle);
                ln("InformacoesComplementares");
            }
        }

        public decimal ValorTotalDosProdutos
        {
            get
            {
                return this.valorTotalDosProdutos;
            }
            set
            {
                if (decimal.Equals(valorTotalDosProdutos, value))
                    return;

                this.valorTotalDosProdutos = value;

                ln("ValorTotalDosProdutos");
            }
        }

        public string ChaveDeAcesso
        {
            get
            {
                return chaveDeAcesso;
            }
            set
            {
                // Ordinal and case-sensitive, so a key that differs only in letter case or
                // surrounding spaces counts as new.
                if (string.Equals(chaveDeAcesso, value, StringComparison.Ordinal))
                    return;

                chaveDeAcesso = value;

                ln("ChaveDeAcesso");
            }
        }

        public string NaturezaDaOperacao
        {
            get
            {
                return this.naturezaDaOperacao;
            }
            set
            {
                if (string.Equals(this.naturezaDaOperacao, value, StringComparison.Ordinal))
                    return;

                this.naturezaDaOperacao = value;

                ln("NaturezaDaOperacao");
            }
        }

        public string SiglaDoEstadoDeOrigem
        {
            get
            {
                return this.siglaDoEstadoDeOrigem;
            }
            set
            {
                if (string.Equals(siglaDoEstadoDeOrigem, value, StringComparison.Ordinal))
                    return;

                this.siglaDoEstadoDeOrigem = value;

                ln("SiglaDoEstadoDeOrigem");
            }
        }

        public string SiglaDoEstadoDeDestino
        {
            get
            {
                return this.siglaDoEstadoDeDestino;
            }
            set
            {
                if (string.Equals(siglaDoEstadoDeDestino, value, StringComparison.Ordinal))
                    return;

                this.siglaDoEstadoDeDestino = value;

                ln("SiglaDoEstadoDeDestino");
            }
        }

        public string TipoDeOperacao
        {
            get
            {
                return tipoDeOperacao;
            }
            set
            {
                if (string.Equals(tipoDeOperacao, value, StringComparison.Ordinal))
                    return;

                this.tipoDeOperacao = value;

                ln("TipoDeOperacao");
            }
        }

        public decimal ValorImpostosARecuperar
        {
            get
            {
                return valorImpostosARecuperar;
            }
            set
            {
                if (decimal.Equals(valorImpostosARecuperar, value))
                    return;

                valorImpostosARecuperar = value;

                ln(() => ValorImpostosARecuperar);
            }
        }

        public decimal ValorDoDesconto
        {
            get
            {
                return this.valorDoDesconto;
            }
            set
            {
                if (decimal.Equals(this.valorDoDesconto, value))
                    return;

                this.valorDoDesconto = value;

                ln("ValorDoDesconto");
            }
        }

        public string Tag1
        {
            get
            {
                return tag1;
            }
            set
            {
                if (string.Equals(this.tag1, value, StringComparison.Ordinal))
                    return;

                this.tag1 = value;

                ln("Tag1");
            }
        }

        public decimal ValorTotalDasRetencoesPersistidas
        {
            get
            {
                return this.valorTotalDasRetencoesPersistidas;
            }
            set
            {
                if (decimal.Equals(this.valorTotalDasRetencoesPersistidas, value))
                    return;

                valorTotalDasRetencoesPersistidas = value;

                ln("ValorTotalDasRetencoesPersistidas");
            }
        }

        public int? IdArquivoPdf
        {
            get
            {
                return idArquivoPdf;
            }
            set
            {
                // With two int? arguments, int.Equals resolves to the static object.Equals, which
                // compares the boxed values: null with null is equal and returns early, while null
                // with 3 is a change.
                if (int.Equals(idArquivoPdf, value))
                    return;

                idArquivoPdf = value;

                ln("IdArquivoPdf");
            }
        }

        public int? IdArquivoXml
        {
            get
            {
                return idArquivoXml;
            }
            set
            {
                if (int.Equals(idArquivoXml, value))
                    return;

                idArquivoXml = value;

              ln("IdArquivoXml");
            }
        }

        public int? IdArquivoRSE
        {
            get
            {
                return idArquivoRSE;
            }
            set
            {
                if (int.Equals(idArquivoRSE, value))
                    return;

                idArquivoRSE = value;

                ln("IdArquivoRSE");
            }
        }

        public string CodigoDocumentoFiscalIcms
        {
            get
            {
                return codigoDocumentoFiscalIcms;
            }
            set
            {
                if (string.Equals(codigoDocumentoFiscalIcms, value, StringComparison.Ordinal))
                    return;

                this.codigoDocumentoFiscalIcms = value;

                // IsCfopDeEntradaObrigatorio is passed to ln along with the code itself on each
                // change.
                ln("IsCfopDeEntradaObrigatorio");
                ln("CodigoDocumentoFiscalIcms");
            }
        }

        public int? ModalidadeFrete
        {
            get
            {
                return modalidadeFrete;
            }
            set
            {
                // Same boxed comparison as IdArquivoPdf, so clearing the mode to null counts as a
                // change unless it is already null.
                if (int.Equals(modalidadeFrete, value))
                    return;

                this.modalidadeFrete = value;

                ln("ModalidadeFrete");
            }
        }

        public int? IdRemetente
        {
            get
            {
                return idRemetente;
            }

            set
            {
                if (int.Equals(idRemetente, value))
                    return;

                // Clearing the cache makes the next Remetente read query the new id, or return
                // null when the id is set to null.
                idRemetente = value;
                this.remetente = null;
                ln("Remetente");
                ln("IdRemetente");
            }
        }

        public DateTime? DataDoPrimeiroVencimento
        {
            get
            {
                return dataDoPrimeiroVencimento;
            }
            set
            {
                // Two DateTime? arguments do not fit the static DateTime.Equals(DateTime,
                // DateTime), so object.Equals compares the boxed values; null against null returns
                // early.
                if (DateTime.Equals(dataDoPrimeiroVencimento, value))
                    return;

                dataDoPrimeiroVencimento = value;

                ln("DataDoPrimeiroVencimento");
            }
        }

        public int? IdNotaMae
        {
            get
            {
                return idNotaMae;
            }
            set
            {
                if (int.Equals(idNotaMae, value))
                    return;

                idNotaMae = value;

                ln("IdNotaMae");
            }
        }

        public int? SituacaoDeCompraSemOrdem
        {
            get
            {
                return this.situacaoDeCompraSemOrdem;
            }
            set
            {
                if (this.situacaoDeCompraSemOrdem.Equals(value))
                    return;

                this.situacaoDeCompraSemOrdem = value;

                ln("SituacaoDeCompraSemOrdem");
            }
        }

        /// <summary>
        /// Read from the system parameters on every access with no cache, so a change to
        /// VALIDA_NOTA_CONTRA_ORDEM is picked up on the next read.
        /// </summary>
        public bool IsValidarNotaContraOrdemDeCompra { get { return repositorio.ParametrosDeSistema.ValorDeParametroAsBool("VALIDA_NOTA_CONTRA_ORDEM"); } }

        #endregion

        #region Relacionamentos

        /// <summary>
        /// Returns the cached supplier, returns null when idFornecedor is 0, and otherwise loads
        /// the supplier once and throws when the id has no record.
        /// </summary>
        public ClienteFornecedorBO Fornecedor
        {
            get
            {
                if (fornecedor != null)
                    return fornecedor;

                if (idFornecedor == 0)
                    return null;

                fornecedor = repositorio.ClientesFornecedores.Consulta(IdFornecedor);

                if (fornecedor == null)
                    throw new Exception("Fornecedor não encontrado!");

                // Keeps any repository the loaded supplier already has and assigns this one only
                // when it is missing.
                fornecedor.Repositorio = fornecedor.Repositorio ?? repositorio;

                return fornecedor;
            }
        }

        public EmpresaBO Empresa
        {
            get
            {
                if (empresa != null)
                    return empresa;

                // Null and 0 both mean no company, so the getter returns null without touching
                // repositorio.
                if (!idEmpresa.HasValue || idEmpresa.Value == 0)
                    return null;

                // Checked before the query, so a missing repository raises this message instead of
                // a null reference error inside the call.
                if (repositorio == null)
                    throw new Exception("Repositório indisponível");

                empresa = repositorio.Empresas.ConsultaEmpresa(IdEmpresa.Value);               

                if (empresa == null)
                    throw new Exception("Empresa não encontrada!");

                empresa.Repositorio = empresa.Repositorio ?? repositorio;

                return empresa;
            }
        }

        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (this.anoAgricola != null)
                    return anoAgricola;

                // There is no zero shortcut here: an idAnoAgricola of 0 is queried like any other
                // id and throws when no year matches.
                this.anoAgricola = repositorio.AnosAgricolas.ConsultaAno(this.idAnoAgricola);

                if (this.anoAgricola == null)
                    throw new Exception("Ano não encontrado!");

                // Replaces the loaded year's repository with this object's repository, whereas
                // Fornecedor and Empresa keep one that is already set.
                anoAgricola.Repositorio = repositorio;

                return this.anoAgricola;
            }
        }

        public NotaDeDebitoBO NotaDeDebito
        {
            get
            {
                if (notaDeDebito != null)
                    return notaDeDebito;

                if (!idNotaDeDebito.HasValue || idNotaDeDebito.Value == 0)
                    return null;

                // Reached only for a positive or negative id; a null result throws, so the cache
                // never holds null after a successful read.
                notaDeDebito = repositorio.NotasDeDebito.ConsultaNota(idNotaDeDebito.Value);

                if (this.notaDeDebito == null)
                    throw new Exception("Nota de débito não encontrada!");

                this.notaDeDebito.Repositorio = repositorio;

                return notaDeDebito;
            }
        }

        public UnidadeDeNegocioBO UnidadeDeNegocio
        {
            get
            {
                if (this.unidadeDeNegocio != null)
                    return this.unidadeDeNegocio;

                if (!this.idUnidadeDeNegocio.HasValue || this.idUnidadeDeNegocio.Value == 0)
                    return null;

                this.unidadeDeNegocio = this.repositorio.UnidadesDeNegocio.ConsultaUnidade(this.idUnidadeDeNegocio.Value);

                if (this.unidadeDeNegocio == null)
                    throw new Exception("Unidade de negócio não encontrada");

                return this.unidadeDeNegocio;

            }
        }

        public PesagemBO Pesagem
        {
            get
            {
                if (pesagem != null)
                    return pesagem;

                // idPesagem == 0 is a lifted comparison that is false for null, and the HasValue
                // check has already handled null.
                if (!this.idPesagem.HasValue || this.idPesagem == 0)
                    return null;

                pesagem = repositorio.Pesagens.ConsultaPesagem(idPesagem.Value);

                if (pesagem == null)
                    throw new Exception("Pesagem não encontrada");

                pesagem.Repositorio = repositorio;

                return pesagem;
            }
        }

        public LancamentoContabilBO LancamentoContabil
        {
            get
            {
                if (lancamentoContabil != null)
                    return lancamentoContabil;

                // Looks up the entry recorded under the source name NotaFiscalDeFornecedor for
                // this invoice's Id; a missing entry is not an error, and the getter returns null.
                this.lancamentoContabil = this.repositorio.LancamentosContabeis.Consulta("NotaFiscalDeFornecedor", this.Id);

                // A null result is not cached, so every read while no entry exists queries
                // repositorio again.
                if (this.lancamentoContabil != null)
                    this.lancamentoContabil.Repositorio = this.lancamentoContabil.Repositorio ?? repositorio;

                return this.lancamentoContabil;
            }
        }
        public LancamentoContabilBO LancamentoContabilDoFrete
        {
            get
            {
                if (lancamentoContabilDoFrete != null)
                    return lancamentoContabilDoFrete;

                // The same kind of lookup under the source name FreteDeCompra; here the repository
                // is assigned unconditionally when an entry is found.
                this.lancamentoContabilDoFrete = this.repositorio.LancamentosContabeis.Consulta("FreteDeCompra", this.Id);

                if (this.lancamentoContabilDoFrete != null)
                    this.lancamentoContabilDoFrete.Repositorio = this.repositorio;

                return this.lancamentoContabilDoFrete;
            }
        }

        public VO.TipoDeEntradaVO TipoDeEntrada {
            // Resolved from IdTipoDeEntrada on every read with nothing cached, so it always
            // matches the current id.
            get { return VO.TipoDeEntradaVO.Tipo(IdTipoDeEntrada); } }

        public RegraDeContabilizacaoDeComprasJMKDTO RegraDeContabilizacaoDORNEVO
        {
            get
            {
                if (this.regraDeContabilizacaoDORNEVO != null)
                    return this.regraDeContabilizacaoDORNEVO;

                // Needs IdClienteVinculado; while it is null, every read throws, because nothing
                // is cached before this check.
                if (!this.IdClienteVinculado.HasValue)
                    throw new Exception("Nota não vinculada a cliente!");

                // Loaded from the fleet integration parameters for the linked client; a null
                // result throws, so a cached rule is never null.
                this.regraDeContabilizacaoDORNEVO = repositorio.ParametrosDeIntegracaoFrotas.ConsultaRegraDeContabilizacaoDeCompras(this.IdClienteVinculado.Value);

                if (this.regraDeContabilizacaoDORNEVO == null)
                    throw new Exception("Regra de contabilização não encontrada!");

                return this.regraDeContabilizacaoDORNEVO;
            }
        }

        public List<IntegracaoDeNotaFiscalDeFornecedorBO> Integracoes
        {
            get
            {
                if (integracoes != null)
                    return integracoes;

                // Queried by this invoice's Id; a null list is not cached and is queried again on
                // the next read.
                integracoes = repositorio.IntegracoesDeNotasFiscaisDeFornecedores.ListaIntegracoesDaNota(this.Id);

                // The loaded list is passed to repositorio.Associa before it is returned. Later
                // reads return this same instance, so a caller who adds or removes entries changes
                // what later reads see.
                repositorio.Associa(integracoes);

                return integracoes;
            }
        }

        public InscricaoEstadualBO InscricaoEstadual
        {
            get
            {
                if (inscricaoEstadual != null) return inscricaoEstadual;
                // Only null means unset here, so an id of 0 is queried and throws if no record
                // matches.
                if (!idInscricaoEstadual.HasValue) return null;
                inscricaoEstadual = repositorio.InscricoesEstaduais.Consulta(idInscricaoEstadual.Value);

                if (inscricaoEstadual == null)
                    throw new Exception("Inscrição estadual não encontrada!");

                inscricaoEstadual.Repositorio = repositorio;

                return inscricaoEstadual;
            }
        }

        public ClassificacaoContabilDTO ClassificacaoContabilDoDesconto
        {
            get
            {
                return classificacaoContabilDoDesconto;
            }
            set
            {
                // object.Equals treats two nulls as equal; otherwise the DTO's Equals decides,
                // which is reference equality unless that type overrides it.
                if (Equals(classificacaoContabilDoDesconto, value))
                    return;

                classificacaoContabilDoDesconto = value;

                ln("ClassificacaoContabilDoDesconto");
            }
        }



        public ClassificacaoContabilDTO ClassificacaoContabilDoCredito
        {
            get
            {
                return classificacaoContabilDoCredito;
            }
            set
            {
                // Same comparison as the discount classification: assigning the instance already
                // held returns early.
                if (Equals(classificacaoContabilDoCredito, value))
                    return;

                classificacaoContabilDoCredito = value;

                ln("ClassificacaoContabilDoCredito");
            }
        }

        public ClienteFornecedorBO Remetente
        {
            get
            {
                if (remetente != null)
                    return remetente;

                // Only null means no sender; a loaded record has its repository replaced with this
                // one, as in AnoAgricola.
                if (!idRemetente.HasValue)
                    return null;

                remetente = repositorio.ClientesFornecedores.Consulta(idRemetente.Value);

                if (remetente == null)
                    throw new Exception("Remetente não encontrado!");

                remetente.Repositorio = repositorio;

                return remetente;
            }
        }

        public List<EntregaDeCompraBO> Entregas
        {
            get
            {
                if (entregas != null)
                    return entregas;

                // Deliveries are queried by Id the first time; afterwards the same list instance
                // is returned, so changes that callers make to it stay on this object.
                entregas = repositorio.EntregasDeCompras.ListaEntregasDeNotaFiscalDeCompra(Id);

                repositorio.Associa(entregas);

                return entregas;
            }
        }

        public List<ClassificacaoContabilDTO.Item> ItensDaClassificacaoContabil
        {
            get
            {
                // A new list on each read; adding to the result never changes the items' own
                // classification lists.
                var itensDaClassificacaoContabil = new List<ClassificacaoContabilDTO.Item>();

                // Null Itens yields an empty list rather than null, so callers can iterate without
                // a check.
                if (Itens == null)
                    return itensDaClassificacaoContabil;

                foreach (var item in Itens)
                {
                    // Items with no classification, or an empty one, are skipped; for example,
                    // three items holding 2, none and 3 entries give a flat list of 5.
                    if (item.ClassificacaoContabil == null || item.ClassificacaoContabil.Itens == null || !item.ClassificacaoContabil.Itens.Any())
                        continue;

                    itensDaClassificacaoContabil.AddRange(item.ClassificacaoContabil.Itens);
                }

                return itensDaClassificacaoContabil;
            }
        }

        public List<NotaFiscalDeCompraBO.Item> ItensClassificadosPeloUsuario {
            // The != test on Destino is ordinal and case-sensitive, so only an exact "Estoque"
            // counts as stock. An item with another destination but no classification entries
            // appears neither here nor in ItensAEstocar.
            get { return Itens == null ? new List<Item>() : Itens.Where(i => i.Destino != "Estoque" && i.ClassificacaoContabil != null && i.ClassificacaoContabil.Itens != null && i.ClassificacaoContabil.Itens.Any()).ToList(); }
        }

        public List<NotaFiscalDeCompraBO.Item> ItensAEstocar {
            // Exact match on "Estoque", the opposite of the destination test in
            // ItensClassificadosPeloUsuario, so no item is in both lists.
            get { return Itens == null ? new List<Item>() : Itens.Where(i => i.Destino == "Estoque").ToList(); }
        }

        public List<NotaFiscalDeCompraBO.Item> ItensComICMSARecuperar {
            get
            {
                // The sum must be positive and the item must generate credit. For example,
                // ValorIcms 0 with ValorIcmsSt 12.50 and GeraCreditoIcms true is included, while
                // 10 and -10 sum to zero and are left out.
                return Itens == null ? new List<Item>() : Itens.Where(i => (i.ValorIcms + i.ValorIcmsSt) > decimal.Zero && i.GeraCreditoIcms).ToList();
            }
        }
        #endregion

        #endregion

    }
}
