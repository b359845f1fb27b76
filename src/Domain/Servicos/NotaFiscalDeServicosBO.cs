/*
 * Models a service invoice as a business object that holds a repository, a snapshot of customer
 * data, the invoice amounts and four child lists (items, taxes, revenue lines, reimbursements),
 * and turns that data into accounting entries, a bill, a cancellation and an access key. Every
 * setter skips unchanged values and otherwise calls Changed. Each child, when added, subscribes to
 * the note's PropertyChanged, so later changes to the note's Id or Repositorio reach it. Atualiza
 * rebuilds the note and its children from a DTO. ContabilizaReceita, ContabilizaImpostos and
 * GeraFatura read the loaded children and lazily fetch related records through the repository.
 * VerificaPreCondicoesDeCancelamento must run before CancelaNota, because CancelaNota stamps the
 * date that the check rejects.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.Vendas;
using Infra;
using Infra.TypeExtension;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Servicos
{
    #region Nota Fiscal de Serviços
    public class NotaFiscalDeServicosBO : BasicBO
    {
        #region Property Members

        private int idEmpresa;

        /// <summary>
        /// Cached company for Empresa. Null means not loaded yet, and the IdEmpresa setter resets
        /// it to null so the next read fetches the new id.
        /// </summary>
        private EmpresaBO empresa;

        private int idCliente;

        /// <summary>
        /// Cached customer for Cliente, reset by the IdCliente setter in the same way.
        /// </summary>
        private ClienteFornecedorBO cliente;

        private Int32? idCfop;

        private String serie;

        private Int32 numeroDaNota;

        private String codigoDeVerificacao;

        private DateTime dataDeEmissao;

        private String nomeDoCliente;

        private String nomeFantasiaDoCliente;

        private String enderecoDoCliente;

        private String numeroDoEnderecoDoCliente;

        private String complementoDoEnderecoDoCliente;

        private String bairroDoCliente;

        private String cepDoCliente;

        private String municipioDoCliente;

        private String estadoDoCliente;

        private String emailDoCliente;

        private String cnpjCpfDoCliente;

        private String inscricaoEstadualDoCliente;

        private String inscricaoMunicipalDoCliente;

        private String codigoDoIbgeDoMunicipioDoCliente;

        private String condicoesDePagamento;

        private DateTime? dataDeVencimento;

        private Decimal valorTotalDosServicos;

        private Decimal valorDeducoes;

        private Decimal valorDescontoIncondicionado;

        private Decimal valorDescontoCondicionado;

        private Decimal valorDoReembolso;

        private Decimal valorTotalDaNota;

        private Decimal valorImpostosRetidos;

        private Decimal valorTotalLiquido;

        private DateTime? dataDoCancelamento;

        private String modoDeDescricaoDosServicos;

        private bool baseDeCalculoPersonalizada;

        private Int32? numeroDoRPS;

        private Int32? idLoteDeRPS;

        private Int32? naturezaTributacaoMunicipal;

        private String optanteSimplesNacional;

        private String incentivadorCultural;

        private Int32? idRegimeTributacaoMunicipal;

        private Int32? idServicoISS;

        private String nomeDoMunicipioDePrestacao;

        private String codigoDoIbgeDoMunicipioDePrestacao;

        /// <summary>
        /// Copied into both accounting entries and into the bill.
        /// </summary>
        private Int32 idAnoAgricola;

        private String discriminacaoDosServicos;

        private DateTime? dataDeReferencia;

        private String codigoCnae;

        /// <summary>
        /// Filled from the DTO in Atualiza, or built by GeraChaveDeAcessoPlataformaGif.
        /// </summary>
        private String chaveDeAcesso;

        private String linkNfse;

        private String descricaoResumida;
        #endregion

        #region Indexed Properties

        /// <summary>
        /// The four child lists are get-only and never replaced. Atualiza empties and refills them
        /// in place, so outside references to a list stay valid. Change them through the Adiciona
        /// and Remove methods rather than directly, or a child misses its IdNota, its repository
        /// and its change subscription.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();
        public List<Imposto> Impostos { get; } = new List<Imposto>();
        public List<Receita> Receitas { get; } = new List<Receita>();
        public List<Reembolso> Reembolsos { get; } = new List<Reembolso>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Setter pattern used throughout: an equal value returns early, so nothing is reported.
        /// Otherwise the field is stored first and Changed is called with the property name. Int32?
        /// == compares values and treats two nulls as equal.
        /// </summary>
        public Int32? IdCfop
        {
            get => idCfop;
            set
            {
                if (idCfop == value) return;
                idCfop = value;
                Changed(nameof(IdCfop));
            }
        }

        public Int32 IdEmpresa
        {
            get => idEmpresa;
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                // Empresa is reported before IdEmpresa, and the cache is dropped only afterwards.
                // A listener that reads Empresa while these notifications run still gets the
                // previously loaded company.
                Changed(nameof(Empresa));
                Changed(nameof(IdEmpresa));
                empresa = null;
            }
        }

        public Int32 IdCliente
        {
            get => idCliente;
            set
            {
                if (idCliente == value) return;
                idCliente = value;
                Changed(nameof(Cliente));
                Changed(nameof(IdCliente));
                // Dropping the cached customer makes the next Cliente read fetch the one for the
                // new id.
                cliente = null;
            }
        }

        public String Serie
        {
            get => serie;
            set
            {
                // String == compares contents ordinally, so only a different text, or a change to
                // or from null, is reported.
                if (serie == value) return;
                serie = value;
                Changed(nameof(Serie));
            }
        }

        public Int32 NumeroDaNota
        {
            get => numeroDaNota;
            set
            {
                if (numeroDaNota == value) return;
                numeroDaNota = value;
                Changed(nameof(NumeroDaNota));
            }
        }

        public String CodigoDeVerificacao
        {
            get => codigoDeVerificacao;
            set
            {
                if (codigoDeVerificacao == value) return;
                codigoDeVerificacao = value;
                Changed(nameof(CodigoDeVerificacao));
            }
        }

        public DateTime DataDeEmissao
        {
            get => dataDeEmissao;
            set
            {
                // DateTime equality compares ticks and ignores Kind, so the same instant with only
                // a different Kind is not reported.
                if (dataDeEmissao == value) return;
                dataDeEmissao = value;
                Changed(nameof(DataDeEmissao));
            }
        }

        public String NomeDoCliente
        {
            get => nomeDoCliente;
            set
            {
                if (nomeDoCliente == value) return;
                nomeDoCliente = value;
                Changed(nameof(NomeDoCliente));
            }
        }

        public String NomeFantasiaDoCliente
        {
            get => nomeFantasiaDoCliente;
            set
            {
                if (nomeFantasiaDoCliente == value) return;
                nomeFantasiaDoCliente = value;
                Changed(nameof(NomeFantasiaDoCliente));
            }
        }

        public String EnderecoDoCliente
        {
            get => enderecoDoCliente;
            set
            {
                if (enderecoDoCliente == value) return;
                enderecoDoCliente = value;
                Changed(nameof(EnderecoDoCliente));
            }
        }

        public String CepDoCliente
        {
            get => cepDoCliente;
            set
            {
                if (cepDoCliente == value) return;
                cepDoCliente = value;
                Changed(nameof(CepDoCliente));
            }
        }

        public String MunicipioDoCliente
        {
            get => municipioDoCliente;
            set
            {
                if (municipioDoCliente == value) return;
                municipioDoCliente = value;
                Changed(nameof(MunicipioDoCliente));
            }
        }

        public String EstadoDoCliente
        {
            get => estadoDoCliente;
            set
            {
                if (estadoDoCliente == value) return;
                estadoDoCliente = value;
                Changed(nameof(EstadoDoCliente));
            }
        }

        public String EmailDoCliente
        {
            get => emailDoCliente;
            set
            {
                if (emailDoCliente == value) return;
                emailDoCliente = value;
                Changed(nameof(EmailDoCliente));
            }
        }

        public String CnpjCpfDoCliente
        {
            get => cnpjCpfDoCliente;
            set
            {
                if (cnpjCpfDoCliente == value) return;
                cnpjCpfDoCliente = value;
                Changed(nameof(CnpjCpfDoCliente));
            }
        }

        public String InscricaoEstadualDoCliente
        {
            get => inscricaoEstadualDoCliente;
            set
            {
                if (inscricaoEstadualDoCliente == value) return;
                inscricaoEstadualDoCliente = value;
                Changed(nameof(InscricaoEstadualDoCliente));
            }
        }

        public String CondicoesDePagamento
        {
            get => condicoesDePagamento;
            set
            {
                if (condicoesDePagamento == value) return;
                condicoesDePagamento = value;
                Changed(nameof(CondicoesDePagamento));
            }
        }

        public DateTime? DataDeVencimento
        {
            get => dataDeVencimento;
            set
            {
                // Nullable.Equals is true when both are null or both hold equal dates, so
                // assigning null over null reports nothing.
                if (Nullable.Equals(dataDeVencimento, value)) return;
                dataDeVencimento = value;
                Changed(nameof(DataDeVencimento));
            }
        }

        public Decimal ValorTotalDosServicos
        {
            get => valorTotalDosServicos;
            set
            {
                // Decimal == ignores scale, so replacing 10.0 with 10.00 counts as no change and
                // raises nothing. The same holds for every decimal setter below.
                if (valorTotalDosServicos == value) return;
                valorTotalDosServicos = value;
                Changed(nameof(ValorTotalDosServicos));
            }
        }

        public Decimal ValorDeducoes
        {
            get => valorDeducoes;
            set
            {
                if (valorDeducoes == value) return;
                valorDeducoes = value;
                Changed(nameof(ValorDeducoes));
            }
        }

        public Decimal ValorDescontoIncondicionado
        {
            get => valorDescontoIncondicionado;
            set
            {
                if (valorDescontoIncondicionado == value) return;
                valorDescontoIncondicionado = value;
                Changed(nameof(ValorDescontoIncondicionado));
            }
        }

        public Decimal ValorDescontoCondicionado
        {
            get => valorDescontoCondicionado;
            set
            {
                if (valorDescontoCondicionado == value) return;
                valorDescontoCondicionado = value;
                Changed(nameof(ValorDescontoCondicionado));
            }
        }

        /// <summary>
        /// ContabilizaReceita adds this amount to its entry total. Nothing in this class derives it
        /// from the Reembolsos list.
        /// </summary>
        public Decimal ValorDoReembolso
        {
            get { return valorDoReembolso; }
            set
            {
                if (valorDoReembolso == value) return;
                valorDoReembolso = value;
                Changed(nameof(ValorDoReembolso));
            }
        }
        public Decimal ValorTotalDaNota
        {
            get => valorTotalDaNota;
            set
            {
                if (valorTotalDaNota == value) return;
                valorTotalDaNota = value;
                Changed(nameof(ValorTotalDaNota));
            }
        }

        /// <summary>
        /// ContabilizaReceita posts retained taxes from each Imposto's ValorRetido, not from this
        /// total.
        /// </summary>
        public Decimal ValorImpostosRetidos
        {
            get => valorImpostosRetidos;
            set
            {
                if (valorImpostosRetidos == value) return;
                valorImpostosRetidos = value;
                Changed(nameof(ValorImpostosRetidos));
            }
        }

        /// <summary>
        /// Net amount. ContabilizaReceita debits it to the customer account, and GeraFatura uses it
        /// as the gross, net, unit price and installment principal.
        /// </summary>
        public Decimal ValorTotalLiquido
        {
            get => valorTotalLiquido;
            set
            {
                if (valorTotalLiquido == value) return;
                valorTotalLiquido = value;
                Changed(nameof(ValorTotalLiquido));
            }
        }

        /// <summary>
        /// A non-null value marks the note as cancelled. VerificaPreCondicoesDeCancelamento rejects
        /// such a note, and CancelaNota sets the value to today.
        /// </summary>
        public DateTime? DataDoCancelamento
        {
            get => dataDoCancelamento;
            set
            {
                if (Nullable.Equals(dataDoCancelamento, value)) return;
                dataDoCancelamento = value;
                Changed(nameof(DataDoCancelamento));
            }
        }

        public String ModoDeDescricaoDosServicos
        {
            get => modoDeDescricaoDosServicos;
            set
            {
                if (modoDeDescricaoDosServicos == value) return;
                modoDeDescricaoDosServicos = value;
                Changed(nameof(ModoDeDescricaoDosServicos));
            }
        }

        /// <summary>
        /// The cancellation check treats a positive RPS number with NumeroDaNota still 0 as an RPS
        /// not yet converted into a note.
        /// </summary>
        public Int32? NumeroDoRPS
        {
            get => numeroDoRPS;
            set
            {
                if (numeroDoRPS == value) return;
                numeroDoRPS = value;
                Changed(nameof(NumeroDoRPS));
            }
        }

        public Int32? IdLoteDeRPS
        {
            get => idLoteDeRPS;
            set
            {
                if (idLoteDeRPS == value) return;
                idLoteDeRPS = value;
                Changed(nameof(IdLoteDeRPS));
            }
        }

        public Int32? NaturezaTributacaoMunicipal
        {
            get => naturezaTributacaoMunicipal;
            set
            {
                if (naturezaTributacaoMunicipal == value) return;
                naturezaTributacaoMunicipal = value;
                Changed(nameof(NaturezaTributacaoMunicipal));
            }
        }

        public String OptanteSimplesNacional
        {
            get => optanteSimplesNacional;
            set
            {
                if (optanteSimplesNacional == value) return;
                optanteSimplesNacional = value;
                Changed(nameof(OptanteSimplesNacional));
            }
        }

        public String IncentivadorCultural
        {
            get => incentivadorCultural;
            set
            {
                if (incentivadorCultural == value) return;
                incentivadorCultural = value;
                Changed(nameof(IncentivadorCultural));
            }
        }

        public Int32? IdRegimeTributacaoMunicipal
        {
            get => idRegimeTributacaoMunicipal;
            set
            {
                if (idRegimeTributacaoMunicipal == value) return;
                idRegimeTributacaoMunicipal = value;
                Changed(nameof(IdRegimeTributacaoMunicipal));
            }
        }

        public Int32? IdServicoISS
        {
            get => idServicoISS;
            set
            {
                if (idServicoISS == value) return;
                idServicoISS = value;
                Changed(nameof(IdServicoISS));
            }
        }

        public String NumeroDoEnderecoDoCliente
        {
            get => numeroDoEnderecoDoCliente;
            set
            {
                if (numeroDoEnderecoDoCliente == value) return;
                numeroDoEnderecoDoCliente = value;
                Changed(nameof(NumeroDoEnderecoDoCliente));
            }
        }

        public String ComplementoDoEnderecoDoCliente
        {
            get => complementoDoEnderecoDoCliente;
            set
            {
                if (complementoDoEnderecoDoCliente == value) return;
                complementoDoEnderecoDoCliente = value;
                Changed(nameof(ComplementoDoEnderecoDoCliente));
            }
        }

        public String BairroDoCliente
        {
            get => bairroDoCliente;
            set
            {
                if (bairroDoCliente == value) return;
                bairroDoCliente = value;
                Changed(nameof(BairroDoCliente));
            }
        }

        public String CodigoDoIbgeDoMunicipioDoCliente
        {
            get => codigoDoIbgeDoMunicipioDoCliente;
            set
            {
                if (codigoDoIbgeDoMunicipioDoCliente == value) return;
                codigoDoIbgeDoMunicipioDoCliente = value;
                Changed(nameof(CodigoDoIbgeDoMunicipioDoCliente));
            }
        }

        public bool BaseDeCalculoPersonalizada
        {
            get => baseDeCalculoPersonalizada;
            set
            {
                if (baseDeCalculoPersonalizada == value) return;
                baseDeCalculoPersonalizada = value;
                Changed(nameof(BaseDeCalculoPersonalizada));
            }
        }

        public String InscricaoMunicipalDoCliente
        {
            get => inscricaoMunicipalDoCliente;
            set
            {
                if (inscricaoMunicipalDoCliente == value) return;
                inscricaoMunicipalDoCliente = value;
                Changed(nameof(InscricaoMunicipalDoCliente));
            }
        }

        public String NomeDoMunicipioDePrestacao
        {
            get => nomeDoMunicipioDePrestacao;
            set
            {
                if (nomeDoMunicipioDePrestacao == value) return;
                nomeDoMunicipioDePrestacao = value;
                Changed(nameof(NomeDoMunicipioDePrestacao));
            }
        }

        public String CodigoDoIbgeDoMunicipioDePrestacao
        {
            get => codigoDoIbgeDoMunicipioDePrestacao;
            set
            {
                if (codigoDoIbgeDoMunicipioDePrestacao == value) return;
                codigoDoIbgeDoMunicipioDePrestacao = value;
                Changed(nameof(CodigoDoIbgeDoMunicipioDePrestacao));
            }
        }

        public Int32 IdAnoAgricola
        {
            get => idAnoAgricola;
            set
            {
                if (idAnoAgricola == value) return;
                idAnoAgricola = value;
                Changed(nameof(IdAnoAgricola));
            }
        }

        public String DiscriminacaoDosServicos
        {
            get => discriminacaoDosServicos;
            set
            {
                if (discriminacaoDosServicos == value) return;
                discriminacaoDosServicos = value;
                Changed(nameof(DiscriminacaoDosServicos));
            }
        }

        public DateTime? DataDeReferencia
        {
            get => dataDeReferencia;
            set
            {
                if (Nullable.Equals(dataDeReferencia, value)) return;
                dataDeReferencia = value;
                Changed(nameof(DataDeReferencia));
            }
        }

        public String CodigoCnae
        {
            get => codigoCnae;
            set
            {
                if (codigoCnae == value) return;
                codigoCnae = value;
                Changed(nameof(CodigoCnae));
            }
        }

        public String ChaveDeAcesso
        {
            get => chaveDeAcesso;
            set
            {
                if (chaveDeAcesso == value) return;
                chaveDeAcesso = value;
                Changed(nameof(ChaveDeAcesso));
            }
        }

        public String LinkNFSe
        {
            get => linkNfse;
            set
            {
                if (linkNfse == value) return;
                linkNfse = value;
                Changed(nameof(LinkNFSe));
            }
        }

        public String DescricaoResumida
        {
            get => descricaoResumida;
            set
            {
                if (descricaoResumida == value) return;
                descricaoResumida = value;
                Changed(nameof(DescricaoResumida));
            }
        }
        #endregion

        #region Public Read-Only Properties

        /// <summary>
        /// Loads the company through repositorio on first read and caches it. A missing company
        /// throws with its id in the message. The loaded object keeps its own repository if it has
        /// one; otherwise it gets this note's, so its own lazy lookups have a repository.
        /// </summary>
        public EmpresaBO Empresa
        {
            get
            {
                if (empresa != null) return empresa;
                empresa = repositorio.Empresas.ConsultaEmpresa(idEmpresa);
                if (empresa == null) throw new Exception($"Empresa {idEmpresa} não encontrada!");
                empresa.Repositorio = empresa.Repositorio ?? repositorio;
                return empresa;
            }
        }

        /// <summary>
        /// Same lazy load as Empresa, but it fails early with its own message when the note has no
        /// repository. ContabilizaReceita reads it for the customer's ledger account.
        /// </summary>
        public ClienteFornecedorBO Cliente
        {
            get
            {
                if (cliente != null) return cliente;
                if (repositorio == null) throw new Exception("Falha no acesso ao repositório de clientes!");
                cliente = repositorio.ClientesFornecedores.Consulta(idCliente);
                if (cliente == null) throw new Exception("Cliente não encontrado!");
                cliente.Repositorio = cliente.Repositorio ?? repositorio;
                return cliente;
            }
        }

        /// <summary>
        /// Sum of ValorDevido over all taxes; an empty list gives zero. ContabilizaImpostos uses it
        /// as the total of its entry.
        /// </summary>
        public Decimal ValorImpostosDevidos => Impostos?.Sum(i => i.ValorDevido) ?? decimal.Zero;

        #endregion

        #region Add/Remove/Update methods

        /// <summary>
        /// Appends the item and stamps it with the note's current Id and repository. It then
        /// subscribes the item, so a later change of the note's Id or Repositorio reaches it
        /// through NotaChanged; children added before the note has its Id are updated when the Id
        /// is reported. Adding the same item twice leaves two list entries and two subscriptions.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            Itens.Add(item);
            item.IdNota = Id;
            item.Repositorio = repositorio;
            PropertyChanged += item.NotaChanged;
        }

        /// <summary>
        /// Same steps as AdicionaItem, for a tax line.
        /// </summary>
        public void AdicionaImposto(Imposto imposto)
        {
            Impostos.Add(imposto);
            imposto.IdNota = Id;
            imposto.Repositorio = repositorio;
            PropertyChanged += imposto.NotaChanged;
        }

        /// <summary>
        /// Same steps as AdicionaItem, for a revenue line.
        /// </summary>
        public void AdicionaReceita(Receita receita)
        {
            Receitas.Add(receita);
            receita.IdNota = Id;
            receita.Repositorio = repositorio;
            PropertyChanged += receita.NotaChanged;
        }

        /// <summary>
        /// Same steps as AdicionaItem, for a reimbursement.
        /// </summary>
        public void AdicionaReembolso(Reembolso reembolso)
        {
            Reembolsos.Add(reembolso);
            reembolso.IdNota = Id;
            reembolso.Repositorio = repositorio;
            PropertyChanged += reembolso.NotaChanged;
        }

        /// <summary>
        /// List.Remove drops only the first matching entry and does nothing if the item is absent.
        /// Unsubscribing a handler that is not attached is a no-op. The removed item keeps its
        /// IdNota and repository.
        /// </summary>
        public void RemoveItem(Item item)
        {
            Itens.Remove(item);
            PropertyChanged -= item.NotaChanged;
        }

        /// <summary>
        /// Same as RemoveItem, for a tax line.
        /// </summary>
        public void RemoveImposto(Imposto imposto)
        {
            Impostos.Remove(imposto);
            PropertyChanged -= imposto.NotaChanged;
        }

        /// <summary>
        /// Same as RemoveItem, for a revenue line.
        /// </summary>
        public void RemoveReceita(Receita receita)
        {
            Receitas.Remove(receita);
            PropertyChanged -= receita.NotaChanged;
        }

        /// <summary>
        /// Same as RemoveItem, for a reimbursement.
        /// </summary>
        public void RemoveReembolso(Reembolso reembolso)
        {
            Reembolsos.Remove(reembolso);
            PropertyChanged -= reembolso.NotaChanged;
        }

        /// <summary>
        /// Adds the items one at a time, in input order, through AdicionaItem. A null sequence
        /// throws before anything is added.
        /// </summary>
        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
            {
                AdicionaItem(item);
            }
        }

        public void AdicionaImpostos(IEnumerable<Imposto> impostos)
        {
            foreach (var imposto in impostos)
            {
                AdicionaImposto(imposto);
            }
        }

        public void AdicionaReceitas(IEnumerable<Receita> receitas)
        {
            foreach (var receita in receitas)
            {
                AdicionaReceita(receita);
            }
        }

        public void AdicionaReembolsos(IEnumerable<Reembolso> reembolsos)
        {
            foreach (var reembolso in reembolsos)
            {
                AdicionaReembolso(reembolso);
            }
        }

        /// <summary>
        /// ToList copies the sequence first, because Atualiza passes Itens itself. Removing from a
        /// List while enumerating that same list would throw InvalidOperationException.
        /// </summary>
        public void RemoveItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens.ToList())
            {
                RemoveItem(item);
            }
        }

        /// <summary>
        /// Copies first for the same reason as RemoveItens.
        /// </summary>
        public void RemoveImpostos(IEnumerable<Imposto> impostos)
        {
            foreach (var imposto in impostos.ToList())
            {
                RemoveImposto(imposto);
            }
        }

        /// <summary>
        /// Copies first for the same reason as RemoveItens.
        /// </summary>
        public void RemoveReceitas(IEnumerable<Receita> receitas)
        {
            foreach (var receita in receitas.ToList())
            {
                RemoveReceita(receita);
            }
        }

        /// <summary>
        /// Copies first for the same reason as RemoveItens.
        /// </summary>
        public void RemoveReembolsos(IEnumerable<Reembolso> reembolsos)
        {
            foreach (var reembolso in reembolsos.ToList())
            {
                RemoveReembolso(reembolso);
            }
        }
        #endregion
        #region Outros
        /// <summary>
        /// Overwrites the scalar fields, TimeStamp included, with the DTO's values through the
        /// setters. Only differing values are reported, and changed company or customer ids drop
        /// their cached objects. Each child list is then emptied, which also unsubscribes the old
        /// children, and rebuilt from new objects that receive this note's Id, repository and
        /// subscription. The note's own Id is not taken from the DTO. Itens, Receitas and Impostos
        /// are enumerated without a null check, while Reembolsos may be null.
        /// </summary>
        public void Atualiza(NotaFiscalDeServicosDTO notaDTO)
        {
            BairroDoCliente = notaDTO.BairroDoCliente;
            BaseDeCalculoPersonalizada = notaDTO.BaseDeCalculoPersonalizada;
            ChaveDeAcesso = notaDTO.ChaveDeAcesso;
            CepDoCliente = notaDTO.CepDoCliente;
            CnpjCpfDoCliente = notaDTO.CnpjCpfDoCliente;
            CodigoCnae = notaDTO.CodigoCnae;
            CodigoDeVerificacao = notaDTO.CodigoDeVerificacao;
            CodigoDoIbgeDoMunicipioDePrestacao = notaDTO.CodigoDoIbgeDoMunicipioDePrestacao;
            CodigoDoIbgeDoMunicipioDoCliente = notaDTO.CodigoDoIbgeDoMunicipioDoCliente;
            ComplementoDoEnderecoDoCliente = notaDTO.ComplementoDoEnderecoDoCliente;
            DataDeEmissao = notaDTO.DataDeEmissao;
            DataDeReferencia = notaDTO.DataDeReferencia;
            DataDeVencimento = notaDTO.DataDeVencimento;
            DataDoCancelamento = notaDTO.DataDoCancelamento;
            DiscriminacaoDosServicos = notaDTO.DiscriminacaoDosServicos;
            EmailDoCliente = notaDTO.EmailDoCliente;
            EnderecoDoCliente = notaDTO.EnderecoDoCliente;
            EstadoDoCliente = notaDTO.EstadoDoCliente;
            IdAnoAgricola = notaDTO.IdAnoAgricola;
            IdCfop = notaDTO.IdCfop;
            // These assignments clear the cached Cliente and Empresa only when the ids actually
            // differ.
            IdCliente = notaDTO.IdCliente;
            IdEmpresa = notaDTO.IdEmpresa;
            IdLoteDeRPS = notaDTO.IdLoteDeRPS;
            IdRegimeTributacaoMunicipal = notaDTO.IdRegimeTributacaoMunicipal;
            IdServicoISS = notaDTO.IdServicoISS;
            IncentivadorCultural = notaDTO.IncentivadorCultural;
            InscricaoEstadualDoCliente = notaDTO.InscricaoEstadualDoCliente;
            InscricaoEstadualDoCliente = notaDTO.InscricaoEstadualDoCliente;
            InscricaoMunicipalDoCliente = notaDTO.InscricaoMunicipalDoCliente;
            LinkNFSe = notaDTO.LinkNFSe;
            ModoDeDescricaoDosServicos = notaDTO.ModoDeDescricaoDosServicos;
            MunicipioDoCliente = notaDTO.MunicipioDoCliente;
            NaturezaTributacaoMunicipal = notaDTO.NaturezaTributacaoMunicipal;
            NomeDoCliente = notaDTO.NomeDoCliente;
            NomeDoMunicipioDePrestacao = notaDTO.NomeDoMunicipioDePrestacao;
            NomeFantasiaDoCliente = notaDTO.NomeFantasiaDoCliente;
            NumeroDaNota = notaDTO.NumeroDaNota;
            NumeroDoEnderecoDoCliente = notaDTO.NumeroDoEnderecoDoCliente;
            NumeroDoRPS = notaDTO.NumeroDoRPS;
            OptanteSimplesNacional = notaDTO.OptanteSimplesNacional;
            Serie = notaDTO.Serie;
            TimeStamp = notaDTO.TimeStamp;
            ValorDeducoes = notaDTO.ValorDeducoes;
            ValorDescontoCondicionado = notaDTO.ValorDescontoCondicionado;
            ValorDescontoIncondicionado = notaDTO.ValorDescontoIncondicionado;
            ValorImpostosRetidos = notaDTO.ValorImpostosRetidos;
            ValorTotalDosServicos = notaDTO.ValorTotalDosServicos;
            ValorTotalLiquido = notaDTO.ValorTotalLiquido;
            DescricaoResumida = notaDTO.DescricaoResumida;
            ValorDoReembolso = notaDTO.ValorDoReembolso;
            ValorTotalDaNota = notaDTO.ValorTotalDaNota;

            // Old children are discarded rather than matched by Id. The new objects carry the
            // DTO's Id and TimeStamp.
            RemoveItens(Itens);
            foreach (var item in notaDTO.Itens)
            {
                var itemBO = new Item
                {
                    Descricao = item.Descricao,
                    Id = item.Id,
                    IdContrato = item.IdContrato,
                    IdFaturavel = item.IdFaturavel,
                    IdServico = item.IdServico,
                    Quantidade = item.Quantidade,
                    TimeStamp = item.TimeStamp,
                    UnidadeDeMedida = item.UnidadeDeMedida,
                    Valor = item.Valor,
                    ValorUnitario = item.ValorUnitario
                };
                // AdicionaItem sets IdNota to this note's Id and subscribes the new object.
                AdicionaItem(itemBO);
            }

            RemoveReceitas(Receitas);
            foreach (var receita in notaDTO.Receitas)
            {
                // Only these five fields come from the DTO. IdNota and the repository come from
                // AdicionaReceita, and ContaContabil is loaded later from IdContaContabil.
                var receitaBO = new Receita
                {
                    Id = receita.Id,
                    IdContaContabil = receita.IdContaContabil,
                    IdContrato = receita.IdContrato,
                    IdUnidadeDeNegocio = receita.IdUnidadeDeNegocio,
                    Valor = receita.Valor
                };
                AdicionaReceita(receitaBO);
            }

            RemoveImpostos(Impostos);
            foreach (var imposto in notaDTO.Impostos)
            {
                // CadastroDoImposto is not copied; it is loaded lazily from IdImposto when the
                // accounting methods read it.
                var impostoBO = new Imposto
                {
                    Aliquota = imposto.Aliquota,
                    AliquotaFormacaoDePreco = imposto.AliquotaFormacaoDePreco,
                    BaseDeCalculoDaRetencao = imposto.BaseDeCalculoDaRetencao,
                    BaseDeCalculoDoImposto = imposto.BaseDeCalculoDoImposto,
                    Id = imposto.Id,
                    IdImposto = imposto.IdImposto,
                    PercentagemRetencao = imposto.PercentagemRetencao,
                    TimeStamp = imposto.TimeStamp,
                    TipoDeNota = imposto.TipoDeNota,
                    ValorDevido = imposto.ValorDevido,
                    ValorRetido = imposto.ValorRetido,
                    ValorFormacaoDePreco = imposto.ValorFormacaoDePreco
                };
                AdicionaImposto(impostoBO);
            }

            RemoveReembolsos(Reembolsos);
            // Reimbursements are the only child list the DTO may omit. Null leaves the note with
            // none.
            if (notaDTO.Reembolsos != null)
            {
                foreach (var reembolso in notaDTO.Reembolsos)
                {
                    // The DTO's IdNota is set here, but AdicionaReembolso then assigns this note's
                    // Id over it.
                    var reembolsoBO = new Reembolso
                    {
                        Descricao = reembolso.Descricao,
                        Id = reembolso.Id,
                        IdNota = reembolso.IdNota,
                        ValorDoDesconto = reembolso.ValorDoDesconto,
                        ValorDoReembolso = reembolso.ValorDoReembolso,
                        ValorLiquido = reembolso.ValorLiquido
                    };
                    AdicionaReembolso(reembolsoBO);
                }
            }
        }
        #endregion

        #region Contabilidade methods

        /// <summary>
        /// Builds the revenue entry: one debit for the customer, one debit per tax with a retained
        /// amount, and one credit per revenue line, then consolidates and validates it. Example:
        /// services 1000 with an unconditioned discount of 20 and no reimbursement gives a total of
        /// 980. With a net of 930 and 50 retained, the debits are 930 + 50, so the revenue lines
        /// must credit 980 for the sides to match. Reading Cliente or a tax's CadastroDoImposto
        /// throws when the lookup fails.
        /// </summary>
        public LancamentoContabilBO ContabilizaReceita()
        {
            var lc = new LancamentoContabilBO
            {
                DataReferencia = DataDeEmissao.Date,
                Historico = $"SERVIÇOS PRESTADOS A {NomeDoCliente} NF {NumeroDaNota}",
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = IdEmpresa,
                IdOrigem = Id,
                NumeroDocumento = $"NF {NumeroDaNota}",
                Origem = "NotaFiscalDeServicosReceita",
                Repositorio = repositorio,
                Valor = ValorTotalDosServicos - ValorDescontoCondicionado - ValorDescontoIncondicionado + ValorDoReembolso
            };
            // A customer with no IdContaCliente falls back to account 0.
            lc.AdicionaPartida(new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = IdCliente,
                IdContaContabil = Cliente.IdContaCliente ?? 0,
                ValorDebito = ValorTotalLiquido,
            });

            foreach (var imposto in Impostos)
            {
                // Taxes with nothing retained produce no partida.
                if (imposto.ValorRetido == decimal.Zero) continue;
                // IdContaContabilRetencao.Value throws InvalidOperationException when the tax
                // registry has no retention account. When that account demands a business unit,
                // the first revenue line's unit is used, or null if there are no revenue lines.
                lc.AdicionaPartida(new LancamentoContabilBO.Partida
                {
                    IdContaContabil = imposto.CadastroDoImposto.IdContaContabilRetencao.Value,
                    IdUnidadeDeNegocios = imposto.CadastroDoImposto.ContaContabilRetencao.ExigeUnidadeDeNegocios
                        ? Receitas.FirstOrDefault()?.IdUnidadeDeNegocio : null,
                    ValorDebito = imposto.ValorRetido
                });
            }
            foreach (var receita in Receitas)
            {
                // Accounts that demand a business unit get the line's unit and customer id 0;
                // other accounts get the note's customer and no unit. A line with a contract is
                // tagged "Contrato de serviços" with the contract id.
                lc.AdicionaPartida(new LancamentoContabilBO.Partida
                {
                    IdContaContabil = receita.IdContaContabil,
                    IdUnidadeDeNegocios = receita.ContaContabil.ExigeUnidadeDeNegocios ? receita.IdUnidadeDeNegocio : null,
                    IdClienteFornecedor = receita.ContaContabil.ExigeUnidadeDeNegocios ? 0 : IdCliente,
                    ValorCredito = receita.Valor,
                    TipoDeVinculo = receita.IdContrato == null ? null : "Contrato de serviços",
                    IdVinculo = receita.IdContrato
                });
            }

            // Both calls act on the complete set of partidas, so every partida must be added
            // before this point.
            lc.ConsolidaPartidas();
            lc.Valida();
            return lc;
        }

        /// <summary>
        /// Builds the tax-expense entry, whose total is ValorImpostosDevidos. Each tax with a
        /// nonzero due amount is debited to its debit account, split across the revenue lines in
        /// proportion to their share of ValorTotalDosServicos, and then credited in full to its
        /// credit account. A missing debit or credit account throws with the tax's name.
        /// </summary>
        public LancamentoContabilBO ContabilizaImpostos()
        {
            var lc = new LancamentoContabilBO
            {
                DataReferencia = DataDeEmissao.Date,
                Historico = $"IMPOSTOS SOBRE SERVIÇOS PRESTADOS A {NomeDoCliente} NF {NumeroDaNota}",
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = IdEmpresa,
                IdOrigem = Id,
                NumeroDocumento = $"NF {NumeroDaNota}",
                Origem = "NotaFiscalDeServicosImpostos",
                Repositorio = repositorio,
                Valor = ValorImpostosDevidos
            };
            foreach (var imposto in Impostos)
            {
                if (imposto.ValorDevido == decimal.Zero) continue;

                // Checked before any partida for this tax is added.
                if (imposto.CadastroDoImposto.IdContaContabilDebito == null)
                {
                    throw new Exception("A conta para débito do imposto " + imposto.CadastroDoImposto.Nome + " não foi definida no cadastro de impostos!");
                }
                // With no revenue lines, a tax gets no debit partida at all, only its credit.
                foreach (var receita in Receitas)
                {
                    // The share is rounded to cents with Decimal.Round's default banker's
                    // rounding. Example: due 10.00, services 300, three lines of 100 each: each
                    // gets 10 × (100/300) = 3.333… → 3.33, so the debits total 9.99 against 10.00.
                    // A ValorTotalDosServicos of zero throws DivideByZeroException.
                    var valor = Decimal.Round(imposto.ValorDevido * (receita.Valor /ValorTotalDosServicos), 2);
                    // A business unit, and a contract link when the line has one, are set only
                    // when the revenue account demands a cost centre or a business unit.
                    lc.AdicionaPartida(new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = imposto.CadastroDoImposto.IdContaContabilDebito.Value,
                        IdUnidadeDeNegocios = receita.ContaContabil.ExigeCentroDeCustos || receita.ContaContabil.ExigeUnidadeDeNegocios
                            ? receita.IdUnidadeDeNegocio : null,
                        TipoDeVinculo = (receita.ContaContabil.ExigeCentroDeCustos || receita.ContaContabil.ExigeUnidadeDeNegocios) && receita.IdContrato != null
                            ? "Contrato de serviços" : null,
                        IdVinculo = receita.ContaContabil.ExigeCentroDeCustos || receita.ContaContabil.ExigeUnidadeDeNegocios
                            ? receita.IdContrato : null,
                        ValorDebito = valor
                    });
                }
            }
            // Runs after all debit partidas and before any credit is added, so lc.Partidas holds
            // only debits here and lc.Valor is the total due. In the example above it receives
            // debits of 9.99 and a total of 10.00.
            lc.AjustaDebitos(lc.Partidas, lc.Valor.Value);
            foreach (var imposto in Impostos)
            {
                // Same skip rule as the debit pass, so each tax is debited and credited in exactly
                // the same cases.
                if (imposto.ValorDevido == decimal.Zero) continue;

                if (imposto.CadastroDoImposto.IdContaContabilCredito == null)
                {
                    throw new Exception("A conta para crédito do imposto " + imposto.CadastroDoImposto.Nome + " não foi definida no cadastro de impostos!");
                }

                // One credit per tax for its whole due amount, with no unit or contract link.
                var partida = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = imposto.CadastroDoImposto.IdContaContabilCredito.Value,
                    ValorCredito = imposto.ValorDevido
                };
                lc.AdicionaPartida(partida);
            }
            lc.ConsolidaPartidas();
            lc.Valida();
            return lc;
        }
        #endregion

        #region Faturamento methods

        /// <summary>
        /// Builds a bill with one item and one installment, each for ValorTotalLiquido, so gross
        /// and net are equal. Receitas.First() throws InvalidOperationException when there are no
        /// revenue lines, and DataDeVencimento.Value throws when no due date is set.
        /// </summary>
        public FaturaBO GeraFatura()
        {
            var fatura = new FaturaBO
            {
                DataDeEmissao = DataDeEmissao,
                IdCliente = IdCliente,
                IdEmpresa = IdEmpresa,
                IdAnoAgricola = IdAnoAgricola,
                IdUnidadeDeNegocio = Receitas.First().IdUnidadeDeNegocio,
                TipoDeFatura = "Servicos",
                ValorTotalBruto = ValorTotalLiquido,
                ValorTotalLiquido = ValorTotalLiquido
            };
            // "#,000" pads to at least three digits and groups thousands with the current
            // culture's separator: 7 → "007", 1234 → "1,234" with a comma culture, or "1.234"
            // under pt-BR.
            var numero = NumeroDaNota.ToString("#,000");
            var item = new FaturaBO.Item
            {
                Especificacao = "NOTA FISCAL DE SERVIÇOS " + numero +" - " + NomeDoCliente,
                IdOrigem = Id,
                PrecoUnitario = ValorTotalLiquido,
                Quantidade = 1,
                TipoDeOrigem = "NOTA FISCAL DE SERVIÇOS",
                ValorBruto = ValorTotalLiquido,
                ValorLiquido = ValorTotalLiquido
            };
            fatura.AdicionaItem(item);

            // "###,##0" does not pad: 7 → "NF 7", 1234 → "NF 1,234" with a comma separator.
            // NumeroParcela is left empty for this single installment.
            var duplicata = new FaturaBO.Duplicata
            {
                DataVencimento = DataDeVencimento.Value,
                NumeroDocumento = $"NF {NumeroDaNota:###,##0}",
                NumeroParcela = string.Empty,
                ValorPrincipal = ValorTotalLiquido
            };
            fatura.AdicionaDuplicata(duplicata);
            return fatura;
        }
        #endregion

        #region Cancelamento methods

        /// <summary>
        /// Throws on the first rule that fails, in this order: already cancelled; RPS number
        /// present but no note number yet; then, only if a bill is linked to the note, any
        /// installment with money received, or a bill with more than one item.
        /// </summary>
        public void VerificaPreCondicoesDeCancelamento()
        {
            if (DataDoCancelamento != null) throw new Exception("Nota já cancelada!");

            // A null or zero RPS number skips this rule even when NumeroDaNota is 0.
            if (NumeroDoRPS.HasValue && NumeroDoRPS.Value > 0 && NumeroDaNota == 0)
            {
                throw new Exception("RPS ainda não convertido em nota fiscal!");
            }

            // Looks up the bill linked to this note's Id. Null means there is none, and nothing
            // further is checked.
            var fatura = repositorio.Faturas.ConsultaFaturaDeNotaFiscalDeServicos(Id);
            if (fatura == null) return;

            // The bill gets the note's repository before its Duplicatas and Itens are read.
            fatura.Repositorio = repositorio;
            // Any installment with a received amount above zero blocks cancellation, including a
            // partial receipt.
            if (fatura.Duplicatas.Any(d => d.ValorRecebido > decimal.Zero))
            {
                throw new Exception($"Nota Fiscal já recebida ou parcialmente recebida. É necessário substituí-la na fatura {fatura.Id} antes do cancelamento!");
            }
            // A bill that lists more than one item blocks cancellation.
            if (fatura.Itens.Count > 1)
            {
                throw new Exception("Nota Fiscal contida em uma fatura múltipla. É necessário removê-la da fatura antes do cancelamento!");
            }
        }

        /// <summary>
        /// Does not run the precondition checks. Call VerificaPreCondicoesDeCancelamento first,
        /// since once this method sets DataDoCancelamento that check would throw "Nota já
        /// cancelada!". The note's own change is made in memory here, while entry removal and
        /// billable updates go through the repository.
        /// </summary>
        public void CancelaNota()
        {
            // DateTime.Today is the local date with a zero time part.
            DataDoCancelamento = DateTime.Today;
            var lcReceita = repositorio.LancamentosContabeis.Consulta("NotaFiscalDeServicosReceita", Id);
            // Both entries are removed only when the revenue entry exists. ValidaAnoAgricola is
            // called on that entry before either deletion.
            if (lcReceita != null)
            {
                lcReceita.Repositorio = repositorio;
                lcReceita.ValidaAnoAgricola();
                repositorio.LancamentosContabeis.Exclui("NotaFiscalDeServicosReceita", Id);
                repositorio.LancamentosContabeis.Exclui("NotaFiscalDeServicosImpostos", Id);
            }
            var faturaveis = repositorio.Faturaveis.ListaFaturaveisRelacionadosANotaDeServicos(Id);
            // Associa runs before the loop edits the objects. Only billables still linked to an
            // item are reset to "Faturamento autorizado", but the whole list is saved.
            if (faturaveis.Any())
            {
                repositorio.Associa(faturaveis);
                foreach (var faturavel in faturaveis)
                {
                    if (faturavel.IdItemDeNotaFiscal != null)
                    {
                        faturavel.IdItemDeNotaFiscal = null;
                        faturavel.Situacao = "Faturamento autorizado";
                    }
                }
                repositorio.Faturaveis.Salva(faturaveis);
            }
        }
        #endregion

        #region Geração da chave

        /// <summary>
        /// Concatenates a two-digit state code, the company's 14-digit CNPJ/CPF, model "90", a
        /// three-character series, the nine-digit note number and a nine-digit random code:
        /// 2+14+2+3+9+9 = 39 characters. A note number of 1,000,000,000 or more gives ten digits, a
        /// negative one gets a minus sign, and a tax id longer than 14 digits is not shortened, so
        /// the key then has a different length.
        /// </summary>
        public void GeraChaveDeAcessoPlataformaGif()
        {
            // Reading Empresa may load the company and throws if it is missing.
            var codigoUf = Empresa.EnderecoDaSede.Municipio.IdEstado.ToString("00");
            var cnpjCpf = Empresa.CnpjCpf.RemoveNonNumericChars().PadLeft(14, '0');
            const string codigoModeloDocumento = "90";
            // A null series becomes "000". Otherwise the series is padded with leading zeros to
            // three characters, passed through Truncate(3) and upper-cased: "1" → "001", "a" →
            // "00A".
            var serie = Serie == null ? new string('0', 3) : Serie.PadLeft(3, '0').Truncate(3).ToUpper();
            // Example: note 42 becomes "000000042".
            var numero = NumeroDaNota.ToString("000000000");
            // The random part lies between 1 and 999999998, so nine digits always suffice.
            var codigoNumerico = GeraCodigoNumerico().ToString("000000000");

            // The parts are joined with no separators, so each must keep its width for positions
            // in the key to line up.
            ChaveDeAcesso = $"{codigoUf}{cnpjCpf}{codigoModeloDocumento}{serie}{numero}{codigoNumerico}";
        }

        /// <summary>
        /// Reads four bytes from the cryptographic random generator as an unsigned integer, reduces
        /// it modulo 999999998 to the range 0..999999997 and adds 1. Example: 1000000000 %
        /// 999999998 = 2, which gives 3. The result never exceeds int.MaxValue, so the cast cannot
        /// overflow.
        /// </summary>
        private static int GeraCodigoNumerico()
        {
            var bytes = new byte[4];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return (int)(BitConverter.ToUInt32(bytes, 0) % 999999998u) + 1;
        }
        #endregion

        #region Helper Classes

        /// <summary>
        /// Service line of the note: description, quantity, unit, unit price and value, plus
        /// optional service, contract and billable ids. IdNota stays in step with the owning note
        /// through NotaChanged.
        /// </summary>
        public class Item : BasicBO
        {
            private Int32 idNota;
            private Int32? idServico;
            private String descricao;
            private Decimal quantidade;
            private String unidadeDeMedida;
            private Decimal valorUnitario;
            private Decimal valor;
            private Int32? idContrato;
            private Int32? idFaturavel;

            public Int32 IdNota
            {
                get => idNota;
                set
                {
                    if (idNota == value) return;
                    idNota = value;
                    Changed(nameof(IdNota));
                }
            }

            public Int32? IdServico
            {
                get => idServico;
                set
                {
                    if (idServico == value) return;
                    idServico = value;
                    Changed(nameof(IdServico));
                }
            }

            public String Descricao
            {
                get => descricao;
                set
                {
                    if (descricao == value) return;
                    descricao = value;
                    Changed(nameof(Descricao));
                }
            }

            public Decimal Quantidade
            {
                get => quantidade;
                set
                {
                    if (quantidade == value) return;
                    quantidade = value;
                    Changed(nameof(Quantidade));
                }
            }

            public String UnidadeDeMedida
            {
                get => unidadeDeMedida;
                set
                {
                    if (unidadeDeMedida == value) return;
                    unidadeDeMedida = value;
                    Changed(nameof(UnidadeDeMedida));
                }
            }

            public Decimal ValorUnitario
            {
                get => valorUnitario;
                set
                {
                    if (valorUnitario == value) return;
                    valorUnitario = value;
                    Changed(nameof(ValorUnitario));
                }
            }

            public Decimal Valor
            {
                get => valor;
                set
                {
                    if (valor == value) return;
                    valor = value;
                    Changed(nameof(Valor));
                }
            }

            public Int32? IdContrato
            {
                get => idContrato;
                set
                {
                    if (idContrato == value) return;
                    idContrato = value;
                    Changed(nameof(IdContrato));
                }
            }

            public Int32? IdFaturavel
            {
                get => idFaturavel;
                set
                {
                    if (idFaturavel == value) return;
                    idFaturavel = value;
                    Changed(nameof(IdFaturavel));
                }
            }

            /// <summary>
            /// Subscribed by AdicionaItem and reacts only to the note's Id and Repositorio
            /// notifications. The Id goes through the IdNota setter and is reported; the repository
            /// is written straight to the field, with no notification. The sender is cast with as,
            /// so an event from any other type would throw NullReferenceException.
            /// </summary>
            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(NotaFiscalDeServicosBO.Id):
                        IdNota = (sender as NotaFiscalDeServicosBO).Id;
                        break;
                    case nameof(NotaFiscalDeServicosBO.Repositorio):
                        repositorio = (sender as NotaFiscalDeServicosBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Tax line of the note with rate, withholding percentage, bases and due and retained
        /// amounts. CadastroDoImposto lazily loads the tax registry entry whose accounts both
        /// accounting methods use.
        /// </summary>
        public class Imposto : BasicBO
        {
            private String tipoDeNota;
            private Int32 idNota;
            private Int32 idImposto;
            private Decimal aliquota;
            private Decimal percentagemRetencao;
            private Decimal baseDeCalculoDoImposto;
            private Decimal baseDeCalculoDaRetencao;
            private Decimal valorDevido;
            private Decimal valorRetido;
            private Decimal aliquotaFormacaoDePreco;
            private Decimal valorFormacaoDePreco;
            private ImpostoBO cadastroDoImposto;

            public String TipoDeNota
            {
                get => tipoDeNota;
                set
                {
                    if (tipoDeNota == value) return;
                    tipoDeNota = value;
                    Changed(nameof(TipoDeNota));
                }
            }

            public Int32 IdNota
            {
                get => idNota;
                set
                {
                    if (idNota == value) return;
                    idNota = value;
                    Changed(nameof(IdNota));
                }
            }

            public Int32 IdImposto
            {
                get => idImposto;
                set
                {
                    if (idImposto == value) return;
                    idImposto = value;
                    // Like IdEmpresa: reports CadastroDoImposto and IdImposto, then drops the
                    // cache so the next read loads the registry entry for the new id.
                    Changed(nameof(CadastroDoImposto));
                    Changed(nameof(IdImposto));
                    cadastroDoImposto = null;
                }
            }

            public Decimal Aliquota
            {
                get => aliquota;
                set
                {
                    if (aliquota == value) return;
                    aliquota = value;
                    Changed(nameof(Aliquota));
                }
            }

            public Decimal PercentagemRetencao
            {
                get => percentagemRetencao;
                set
                {
                    if (percentagemRetencao == value) return;
                    percentagemRetencao = value;
                    Changed(nameof(PercentagemRetencao));
                }
            }

            public Decimal BaseDeCalculoDoImposto
            {
                get => baseDeCalculoDoImposto;
                set
                {
                    if (baseDeCalculoDoImposto == value) return;
                    baseDeCalculoDoImposto = value;
                    Changed(nameof(BaseDeCalculoDoImposto));
                }
            }

            public Decimal BaseDeCalculoDaRetencao
            {
                get => baseDeCalculoDaRetencao;
                set
                {
                    if (baseDeCalculoDaRetencao == value) return;
                    baseDeCalculoDaRetencao = value;
                    Changed(nameof(BaseDeCalculoDaRetencao));
                }
            }

            public Decimal ValorDevido
            {
                get => valorDevido;
                set
                {
                    if (valorDevido == value) return;
                    valorDevido = value;
                    Changed(nameof(ValorDevido));
                }
            }

            public Decimal ValorRetido
            {
                get => valorRetido;
                set
                {
                    if (valorRetido == value) return;
                    valorRetido = value;
                    Changed(nameof(ValorRetido));
                }
            }

            public Decimal AliquotaFormacaoDePreco
            {
                get => aliquotaFormacaoDePreco;
                set
                {
                    if (aliquotaFormacaoDePreco == value) return;
                    aliquotaFormacaoDePreco = value;
                    Changed(nameof(AliquotaFormacaoDePreco));
                }
            }

            public Decimal ValorFormacaoDePreco
            {
                get => valorFormacaoDePreco;
                set
                {
                    if (valorFormacaoDePreco == value) return;
                    valorFormacaoDePreco = value;
                    Changed(nameof(ValorFormacaoDePreco));
                }
            }

            /// <summary>
            /// Cached after the first load. It throws without a repository or when the id is
            /// unknown. Unlike Empresa, the loaded object always receives this line's repository,
            /// replacing any it had.
            /// </summary>
            public ImpostoBO CadastroDoImposto
            {
                get
                {
                    if (cadastroDoImposto != null) return cadastroDoImposto;
                    if (repositorio == null) throw new Exception("Falha no acesso ao repositório de impostos!");
                    cadastroDoImposto = repositorio.Impostos.ConsultaImposto(IdImposto);
                    if (cadastroDoImposto == null) throw new Exception("Imposto não encontrado!");
                    cadastroDoImposto.Repositorio = repositorio;
                    return cadastroDoImposto;
                }
            }

            /// <summary>
            /// Same handling as Item.NotaChanged: Id through the setter, the repository straight
            /// into the field.
            /// </summary>
            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(NotaFiscalDeServicosBO.Id):
                        IdNota = (sender as NotaFiscalDeServicosBO).Id;
                        break;
                    case nameof(NotaFiscalDeServicosBO.Repositorio):
                        repositorio = (sender as NotaFiscalDeServicosBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Revenue line: ledger account, optional business unit and contract, and value.
        /// ContabilizaReceita credits it, ContabilizaImpostos splits each tax by its share of the
        /// services total, and GeraFatura takes the business unit of the first line.
        /// </summary>
        public class Receita : BasicBO
        {
            private Int32 idContaContabil;
            private ContaContabilBO contaContabil;
            private Int32 idNota;
            private Int32? idUnidadeDeNegocio;
            private Int32? idContrato;
            private Decimal valor;

            public Int32 IdNota
            {
                get => idNota;
                set
                {
                    if (idNota == value) return;
                    idNota = value;
                    Changed(nameof(IdNota));
                }
            }

            public Int32 IdContaContabil
            {
                get => idContaContabil;
                set
                {
                    if (idContaContabil == value) return;
                    idContaContabil = value;
                    // Reports ContaContabil and IdContaContabil, then clears the cached account so
                    // the next read loads the new one.
                    Changed(nameof(ContaContabil));
                    Changed(nameof(IdContaContabil));
                    contaContabil = null;
                }
            }

            public Int32? IdUnidadeDeNegocio
            {
                get => idUnidadeDeNegocio;
                set
                {
                    if (idUnidadeDeNegocio == value) return;
                    idUnidadeDeNegocio = value;
                    Changed(nameof(IdUnidadeDeNegocio));
                }
            }

            public Int32? IdContrato
            {
                get => idContrato;
                set
                {
                    if (idContrato == value) return;
                    idContrato = value;
                    Changed(nameof(IdContrato));
                }
            }

            public Decimal Valor
            {
                get => valor;
                set
                {
                    if (valor == value) return;
                    valor = value;
                    Changed(nameof(Valor));
                }
            }

            /// <summary>
            /// Loaded and cached like CadastroDoImposto, but the loaded account's repository is
            /// left untouched. Its ExigeUnidadeDeNegocios and ExigeCentroDeCustos flags decide the
            /// unit, customer and contract fields of the partidas in both entries.
            /// </summary>
            public ContaContabilBO ContaContabil
            {
                get
                {
                    if (contaContabil != null) return contaContabil;
                    if (repositorio == null) throw new Exception("Falha no acesso ao repositório de contas contábeis!");
                    contaContabil = repositorio.ContasContabeis.ConsultaConta(idContaContabil);
                    if (contaContabil == null) throw new Exception("Conta contábil não encontrada!");
                    return contaContabil;
                }
            }

            /// <summary>
            /// Same handling as Item.NotaChanged.
            /// </summary>
            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(NotaFiscalDeServicosBO.Id):
                        IdNota = (sender as NotaFiscalDeServicosBO).Id;
                        break;
                    case nameof(NotaFiscalDeServicosBO.Repositorio):
                        repositorio = (sender as NotaFiscalDeServicosBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Reimbursement line with a description and gross, discount and net amounts, all stored as
        /// given. Nothing in this class derives one amount from the others or from the note.
        /// </summary>
        public class Reembolso : BasicBO
        {
            private Int32 idNota;

            private String descricao;

            private Decimal valorDoReembolso;

            private Decimal valorDoDesconto;

            private Decimal valorLiquido;

            public Int32 IdNota
            {
                get => idNota;
                set
                {
                    if (idNota == value) return;
                    idNota = value;
                    Changed(nameof(IdNota));
                }
            }

            public String Descricao
            {
                get => descricao;
                set
                {
                    if (descricao == value) return;
                    descricao = value;
                    Changed(nameof(Descricao));
                }
            }

            public Decimal ValorDoReembolso
            {
                get => valorDoReembolso;
                set
                {
                    if (valorDoReembolso == value) return;
                    valorDoReembolso = value;
                    Changed(nameof(ValorDoReembolso));
                }
            }

            public Decimal ValorDoDesconto
            {
                get => valorDoDesconto;
                set
                {
                    if (valorDoDesconto == value) return;
                    valorDoDesconto = value;
                    Changed(nameof(ValorDoDesconto));
                }
            }

            public Decimal ValorLiquido
            {
                get => valorLiquido;
                set
                {
                    if (valorLiquido == value) return;
                    valorLiquido = value;
                    Changed(nameof(ValorLiquido));
                }
            }

            /// <summary>
            /// Same handling as Item.NotaChanged.
            /// </summary>
            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(NotaFiscalDeServicosBO.Id):
                        IdNota = (sender as NotaFiscalDeServicosBO).Id;
                        break;
                    case nameof(NotaFiscalDeServicosBO.Repositorio):
                        repositorio = (sender as NotaFiscalDeServicosBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
    }
    #endregion
}
