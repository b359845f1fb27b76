/*
 * Models a purchase order as a change-tracked business object that owns its items, payment parcels
 * and each item's requisition origins, and loads related records lazily through the inherited
 * repositorio. Setters skip unchanged values and report real changes through
 * LoggedPropertyChanged. The nested ItemBO, Parcela and OrigemDeItem objects subscribe to their
 * parent's PropertyChanged, so a new Id or Repositorio on the parent is copied down to them.
 * Atualiza loads an OrdemDeCompraDTO into the order and reuses existing items and parcels by Id.
 * The operations then run the approval flow: GeraSolicitacoesDeAprovacao builds request e-mails,
 * Aprova checks limits and returns an event, ReportaAprovacao notifies the requester, and Cancela
 * ends the order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Evento;
using Domain.Financeiro;
using Infra.Email;
using Newtonsoft.Json;
using Constants.Enumeration;

namespace Domain.Compras
{
    /// <summary>
    /// The lazy properties below read the inherited repositorio field, so it must be set before
    /// they are used. Each one caches its result in a private field, and the setters of the
    /// matching id properties clear that cache.
    /// </summary>
    public class OrdemDeCompraBO : BasicBO
    {
        /// <summary>
        /// Items owned by the order. Add them through AdicionaItem or AdicionaItens rather than
        /// Itens.Add, so that each item gets IdOrdem, the repository and a subscription to the
        /// order's change notifications.
        /// </summary>
        public List<ItemBO> Itens { get; } = new List<ItemBO>();

        /// <summary>
        /// Payment parcels of the order. Add them through AdicionaParcela or AdicionaParcelas for
        /// the same reason as Itens.
        /// </summary>
        public List<Parcela> Parcelas { get; } = new List<Parcela>();

        /// <summary>
        /// Backing field for IdEmpresa, declared apart from its property. The Empresa getter also
        /// reads it directly.
        /// </summary>
        private int idEmpresa;
        private string tipoDeOrdem;
        public string TipoDeOrdem
        {
            get { return tipoDeOrdem; }
            // Every setter in this file follows the same pattern. An equal value returns at once,
            // so nothing is logged and no notification is raised. Otherwise the field is stored
            // and LoggedPropertyChanged is called with the matching Campos entry.
            set
            {
                if (tipoDeOrdem == value) return;

                tipoDeOrdem = value;
                LoggedPropertyChanged(Campos.TipoDeOrdem);
            }
        }
        private DateTime dataDeElaboracao;
        public DateTime DataDeElaboracao
        {
            get { return dataDeElaboracao; }
            set
            {
                if (dataDeElaboracao == value) return;

                dataDeElaboracao = value;
                LoggedPropertyChanged(Campos.DataDeElaboracao);
            }
        }
        public int IdEmpresa
        {
            get { return idEmpresa; }
            // The change is also announced under Campos.Empresa, and the cached EmpresaBO is
            // dropped. The next Empresa read then queries the repository for the new id instead of
            // returning the old company.
            set
            {
                if (idEmpresa == value) return;

                idEmpresa = value;
                LoggedPropertyChanged(Campos.Empresa);
                LoggedPropertyChanged(Campos.IdEmpresa);
                empresa = null;
            }
        }
        private int idFornecedor;
        public int IdFornecedor
        {
            get { return idFornecedor; }
            // The change is also announced under Campos.Fornecedor, and the cached supplier is
            // cleared. The next Fornecedor read then loads the record for the new id.
            set
            {
                if (idFornecedor == value) return;

                idFornecedor = value;
                LoggedPropertyChanged(Campos.Fornecedor);
                LoggedPropertyChanged(Campos.IdFornecedor);
                fornecedor = null;
            }
        }
        private int? idMapa;
        public int? IdMapa
        {
            get { return idMapa; }
            set
            {
                if (idMapa == value) return;

                idMapa = value;
                LoggedPropertyChanged(Campos.IdMapa);
            }
        }
        private string enderecoDeEntrega;
        public string EnderecoDeEntrega
        {
            get { return enderecoDeEntrega; }
            set
            {
                if (enderecoDeEntrega == value) return;

                enderecoDeEntrega = value;
                LoggedPropertyChanged(Campos.EnderecoDeEntrega);
            }
        }
        private string complementoDeEntrega;
        public string ComplementoDeEntrega
        {
            get { return complementoDeEntrega; }
            set
            {
                if (complementoDeEntrega == value) return;

                complementoDeEntrega = value;
                LoggedPropertyChanged(Campos.ComplementoDeEntrega);
            }
        }
        private string numeroDeEntrega;
        public string NumeroDeEntrega
        {
            get { return numeroDeEntrega; }
            set
            {
                if (numeroDeEntrega == value) return;

                numeroDeEntrega = value;
                LoggedPropertyChanged(Campos.NumeroDeEntrega);
            }
        }
        /// <summary>
        /// Delivery address fields. Atualiza fills them from ordemDTO.EnderecoDeEntrega, and fills
        /// the route from ordemDTO.Roteiro.
        /// </summary>
        private string bairroDeEntrega;
        public string BairroDeEntrega
        {
            get { return bairroDeEntrega; }
            set
            {
                if (bairroDeEntrega == value) return;

                bairroDeEntrega = value;
                LoggedPropertyChanged(Campos.BairroDeEntrega);
            }
        }
        private string roteiroDeEntrega;
        public string RoteiroDeEntrega
        {
            get { return roteiroDeEntrega; }
            set
            {
                if (roteiroDeEntrega == value) return;

                roteiroDeEntrega = value;
                LoggedPropertyChanged(Campos.RoteiroDeEntrega);
            }
        }
        private string cidadeDeEntrega;
        public string CidadeDeEntrega
        {
            get { return cidadeDeEntrega; }
            set
            {
                if (cidadeDeEntrega == value) return;

                cidadeDeEntrega = value;
                LoggedPropertyChanged(Campos.CidadeDeEntrega);
            }
        }
        private string estadoDeEntrega;
        public string EstadoDeEntrega
        {
            get { return estadoDeEntrega; }
            set
            {
                if (estadoDeEntrega == value) return;

                estadoDeEntrega = value;
                LoggedPropertyChanged(Campos.EstadoDeEntrega);
            }
        }
        /// <summary>
        /// Stored exactly as given. Unlike CepDeCobranca, Atualiza does not strip hyphens from the
        /// delivery or billing CEP.
        /// </summary>
        private string cepDeEntrega;
        public string CepDeEntrega
        {
            get { return cepDeEntrega; }
            set
            {
                if (cepDeEntrega == value) return;

                cepDeEntrega = value;
                LoggedPropertyChanged(Campos.CepDeEntrega);
            }
        }
        /// <summary>
        /// Billing address fields, filled by Atualiza from ordemDTO.EnderecoDeFaturamento.
        /// </summary>
        private string enderecoDeFaturamento;
        public string EnderecoDeFaturamento
        {
            get { return enderecoDeFaturamento; }
            set
            {
                if (enderecoDeFaturamento == value) return;

                enderecoDeFaturamento = value;
                LoggedPropertyChanged(Campos.EnderecoDeFaturamento);
            }
        }
        private string complementoDeFaturamento;
        public string ComplementoDeFaturamento
        {
            get { return complementoDeFaturamento; }
            set
            {
                if (complementoDeFaturamento == value) return;

                complementoDeFaturamento = value;
                LoggedPropertyChanged(Campos.ComplementoDeFaturamento);
            }
        }
        private string numeroDeFaturamento;
        public string NumeroDeFaturamento
        {
            get { return numeroDeFaturamento; }
            set
            {
                if (numeroDeFaturamento == value) return;

                numeroDeFaturamento = value;
                LoggedPropertyChanged(Campos.NumeroDeFaturamento);
            }
        }
        private string bairroDeFaturamento;
        public string BairroDeFaturamento
        {
            get { return bairroDeFaturamento; }
            set
            {
                if (bairroDeFaturamento == value) return;

                bairroDeFaturamento = value;
                LoggedPropertyChanged(Campos.BairroDeFaturamento);
            }
        }
        private string cidadeDeFaturamento;
        public string CidadeDeFaturamento
        {
            get { return cidadeDeFaturamento; }
            set
            {
                if (cidadeDeFaturamento == value) return;

                cidadeDeFaturamento = value;
                LoggedPropertyChanged(Campos.CidadeDeFaturamento);
            }
        }
        private string estadoDeFaturamento;
        public string EstadoDeFaturamento
        {
            get { return estadoDeFaturamento; }
            set
            {
                if (estadoDeFaturamento == value) return;

                estadoDeFaturamento = value;
                LoggedPropertyChanged(Campos.EstadoDeFaturamento);
            }
        }
        private string cepDeFaturamento;
        public string CepDeFaturamento
        {
            get { return cepDeFaturamento; }
            set
            {
                if (cepDeFaturamento == value) return;

                cepDeFaturamento = value;
                LoggedPropertyChanged(Campos.CepDeFaturamento);
            }
        }
        /// <summary>
        /// Collection address fields, filled by Atualiza from ordemDTO.EnderecoDeCobranca.
        /// </summary>
        private string enderecoDeCobranca;
        public string EnderecoDeCobranca
        {
            get { return enderecoDeCobranca; }
            set
            {
                if (enderecoDeCobranca == value) return;

                enderecoDeCobranca = value;
                LoggedPropertyChanged(Campos.EnderecoDeCobranca);
            }
        }
        private string numeroDeCobranca;
        public string NumeroDeCobranca
        {
            get { return numeroDeCobranca; }
            set
            {
                if (numeroDeCobranca == value) return;

                numeroDeCobranca = value;
                LoggedPropertyChanged(Campos.NumeroDeCobranca);
            }
        }
        private string complementoDeCobranca;
        public string ComplementoDeCobranca
        {
            get { return complementoDeCobranca; }
            set
            {
                if (complementoDeCobranca == value) return;

                complementoDeCobranca = value;
                LoggedPropertyChanged(Campos.ComplementoDeCobranca);
            }
        }
        private string bairroDeCobranca;
        public string BairroDeCobranca
        {
            get { return bairroDeCobranca; }
            set
            {
                if (bairroDeCobranca == value) return;

                bairroDeCobranca = value;
                LoggedPropertyChanged(Campos.BairroDeCobranca);
            }
        }
        private string cidadeDeCobranca;
        public string CidadeDeCobranca
        {
            get { return cidadeDeCobranca; }
            set
            {
                if (cidadeDeCobranca == value) return;

                cidadeDeCobranca = value;
                LoggedPropertyChanged(Campos.CidadeDeCobranca);
            }
        }
        private string estadoDeCobranca;
        public string EstadoDeCobranca
        {
            get { return estadoDeCobranca; }
            set
            {
                if (estadoDeCobranca == value) return;

                estadoDeCobranca = value;
                LoggedPropertyChanged(Campos.EstadoDeCobranca);
            }
        }
        private string cepDeCobranca;
        public string CepDeCobranca
        {
            get { return cepDeCobranca; }
            set
            {
                if (cepDeCobranca == value) return;

                cepDeCobranca = value;
                LoggedPropertyChanged(Campos.CepDeCobranca);
            }
        }
        private string inscricaoEstadual;
        public string InscricaoEstadual
        {
            get { return inscricaoEstadual; }
            set
            {
                if (inscricaoEstadual == value) return;

                inscricaoEstadual = value;
                LoggedPropertyChanged(Campos.InscricaoEstadual);
            }
        }
        /// <summary>
        /// Holds a SituacaoDeOrdemDeCompra value stored as an int.
        /// </summary>
        private int situacao;
        public int Situacao
        {
            get { return situacao; }
            set
            {
                // Besides Situacao itself, the setter announces IsAguardandoAprovacao, IsAprovada,
                // IsCancelada and DescricaoDaSituacao. All four getters read Situacao, so
                // listeners would otherwise not learn that their values changed.
                if (situacao == value) return;

                situacao = value;
                LoggedPropertyChanged(Campos.IsAguardandoAprovacao);
                LoggedPropertyChanged(Campos.IsAprovada);
                LoggedPropertyChanged(Campos.IsCancelada);
                LoggedPropertyChanged(Campos.DescricaoDaSituacao);
                LoggedPropertyChanged(Campos.Situacao);
            }
        }
        /// <summary>
        /// A stored count, not one computed from Itens. Atualiza sets it to the DTO's item count;
        /// AdicionaItem and the Itens list leave it unchanged.
        /// </summary>
        private int quantidadeDeItens;
        public int QuantidadeDeItens
        {
            get { return quantidadeDeItens; }
            set
            {
                if (quantidadeDeItens == value) return;

                quantidadeDeItens = value;
                LoggedPropertyChanged(Campos.QuantidadeDeItens);
            }
        }
        private string prazoDeEntrega;
        public string PrazoDeEntrega
        {
            get { return prazoDeEntrega; }
            set
            {
                if (prazoDeEntrega == value) return;

                prazoDeEntrega = value;
                LoggedPropertyChanged(Campos.PrazoDeEntrega);
            }
        }
        private string observacoes;
        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (observacoes == value) return;

                observacoes = value;
                LoggedPropertyChanged(Campos.Observacoes);
            }
        }
        private string condicaoDePagamento;
        public string CondicaoDePagamento
        {
            get { return condicaoDePagamento; }
            set
            {
                if (condicaoDePagamento == value) return;

                condicaoDePagamento = value;
                LoggedPropertyChanged(Campos.CondicaoDePagamento);
            }
        }
        private string numeroDoPedido;
        public string NumeroDoPedido
        {
            get { return numeroDoPedido; }
            set
            {
                if (numeroDoPedido == value) return;

                numeroDoPedido = value;
                LoggedPropertyChanged(Campos.NumeroDoPedido);
            }
        }
        private int? idCultura;
        public int? IdCultura
        {
            get { return idCultura; }
            set
            {
                if (idCultura == value) return;

                idCultura = value;
                LoggedPropertyChanged(Campos.IdCultura);
            }
        }
        /// <summary>
        /// Net order value. Atualiza copies it from the DTO, while
        /// AtualizaPercentagensDeDescontoDORNEVO recomputes it as the sum of item ValorDaCompra.
        /// </summary>
        private decimal total;
        public decimal Total
        {
            get { return total; }
            set
            {
                if (total == value) return;

                total = value;
                LoggedPropertyChanged(Campos.Total);
            }
        }
        private int? idUnidadeDeNegocio;
        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (idUnidadeDeNegocio == value) return;

                idUnidadeDeNegocio = value;
                LoggedPropertyChanged(Campos.IdUnidadeDeNegocio);
            }
        }
        private string dadosBancarios;
        public string DadosBancarios
        {
            get { return dadosBancarios; }
            set
            {
                if (dadosBancarios == value) return;

                dadosBancarios = value;
                LoggedPropertyChanged(Campos.DadosBancarios);
            }
        }
        private string formaDePagamento;
        public string FormaDePagamento
        {
            get { return formaDePagamento; }
            set
            {
                if (formaDePagamento == value) return;

                formaDePagamento = value;
                LoggedPropertyChanged(Campos.FormaDePagamento);
            }
        }
        private string titulo;
        public string Titulo
        {
            get { return titulo; }
            set
            {
                if (titulo == value) return;

                titulo = value;
                LoggedPropertyChanged(Campos.Titulo);
            }
        }
        private bool paga;
        public bool Paga {
            get { return paga; }
            set
            {
                if (paga == value) return;

                paga = value;
                LoggedPropertyChanged(Campos.Paga);
            }
        }
        private decimal desconto;
        public decimal Desconto
        {
            get { return desconto; }
            set
            {
                if (desconto == value) return;

                desconto = value;
                LoggedPropertyChanged(Campos.Desconto);
            }
        }
        /// <summary>
        /// Gross value before discount. Both Atualiza and AtualizaPercentagensDeDescontoDORNEVO
        /// derive it by summing item ValorBruto; neither takes a header value from input.
        /// </summary>
        private decimal valorBruto;
        public decimal ValorBruto
        {
            get { return valorBruto; }
            set
            {
                if (valorBruto == value) return;

                valorBruto = value;
                LoggedPropertyChanged(Campos.ValorBruto);
            }
        }

        private int idMoeda;
        public int IdMoeda
        {
            get { return idMoeda; }
            set
            {
                // The early return also means that setting 0 on a fresh object changes nothing,
                // because 0 is the default. In that case IdMoedaOriginal stays null.
                if (idMoeda == value) return;

                idMoeda = value;
                LoggedPropertyChanged(Campos.DocumentoEmMoedaEstrangeira);
                LoggedPropertyChanged(Campos.IdMoeda);

                // Only the first real assignment records IdMoedaOriginal; later assignments leave
                // it alone. For example, setting IdMoeda to 3 and then to 1 leaves IdMoedaOriginal
                // at 3.
                if (!IdMoedaOriginal.HasValue)
                    IdMoedaOriginal = value;
            }
        }
        private int? idMoedaOriginal;
        /// <summary>
        /// The private setter means only the IdMoeda setter writes this value, and only while it is
        /// still null.
        /// </summary>
        public int? IdMoedaOriginal
        {
            get { return idMoedaOriginal; }
            private set
            {
                if (idMoedaOriginal == value) return;

                idMoedaOriginal = value;
                LoggedPropertyChanged(Campos.IdMoedaOriginal);
            }
        }

        /// <summary>
        /// Net value in the current currency. Aprova compares this value, not Total, with the
        /// approver's ValorAlcadaCompras.
        /// </summary>
        private decimal valorLiquidoEmMoedaCorrente;
        public decimal ValorLiquidoEmMoedaCorrente
        {
            get { return valorLiquidoEmMoedaCorrente; }
            set
            {
                if (valorLiquidoEmMoedaCorrente == value) return;

                valorLiquidoEmMoedaCorrente = value;
                LoggedPropertyChanged(Campos.ValorLiquidoEmMoedaCorrente);
            }
        }
        private decimal valorDaVariacaoCambial;
        public decimal ValorDaVariacaoCambial
        {
            get { return valorDaVariacaoCambial; }
            set
            {
                if (valorDaVariacaoCambial == value) return;

                valorDaVariacaoCambial = value;
                LoggedPropertyChanged(Campos.ValorDaVariacaoCambial);
            }
        }
        private decimal valorAtualEmMoedaCorrente;
        public decimal ValorAtualEmMoedaCorrente
        {
            get { return valorAtualEmMoedaCorrente; }
            set
            {
                if (valorAtualEmMoedaCorrente == value) return;

                valorAtualEmMoedaCorrente = value;
                LoggedPropertyChanged(Campos.ValorAtualEmMoedaCorrente);
            }
        }
        /// <summary>
        /// Atualiza fills this from the DTO's IdCliente property.
        /// </summary>
        private int? idCiente;
        public int? IdCiente
        {
            get { return idCiente; }
            set
            {
                if(idCiente==value) return;

                idCiente = value;
                LoggedPropertyChanged(Campos.IdCiente);
            }
        }

        private string origem;
        public string Origem
        {
            get { return origem; }
            set
            {
                if(origem == value ) return;

                origem = value;
                LoggedPropertyChanged(Campos.Origem);
            }
        }

        private int? idOrigem;
        public int? IdOrigem
        {
            get { return idOrigem; }
            set
            {
                if(idOrigem == value ) return;

                idOrigem = value;
                LoggedPropertyChanged(Campos.IdOrigem);
            }
        }

        private int? idEmpenho;
        public int? IdEmpenho
        {
            get { return idEmpenho; }
            set
            {
                // Besides its own name, the change is announced under Campos.Empenho, and the
                // cached EmpenhoBO is cleared so that Empenho reloads for the new id.
                if (idEmpenho == value) return;

                idEmpenho = value;
                LoggedPropertyChanged(Campos.Empenho);
                LoggedPropertyChanged(Campos.IdEmpenho);
                empenho = null;
            }
        }

        private int? idAnoAgricola;
        public int? IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value) return;

                idAnoAgricola = value;
                LoggedPropertyChanged(Campos.IdAnoAgricola);
            }
        }
        private string tag1;
        public string Tag1
        {
            get { return tag1; }
            set
            {
                if (tag1 == value) return;

                tag1 = value;
                LoggedPropertyChanged(Campos.Tag1);
            }
        }
        private decimal variacaoPercentualPermitida;
        public decimal VariacaoPercentualPermitida
        {
            get { return variacaoPercentualPermitida; }
            set
            {
                if(variacaoPercentualPermitida == value) return;

                variacaoPercentualPermitida = value;
                LoggedPropertyChanged(Campos.VariacaoPercentualPermitida);
            }
        }
        private bool isContratoDeServicosInterno;
        public bool IsContratoDeServicosInterno
        {
            get { return isContratoDeServicosInterno; }
            set
            {
                if (isContratoDeServicosInterno == value) return;

                isContratoDeServicosInterno = value;
                LoggedPropertyChanged(Campos.IsContratoDeServicosInterno);
            }
        }

        /// <summary>
        /// Cached supplier. The IdFornecedor setter resets it to null.
        /// </summary>
        private ClienteFornecedorBO fornecedor;
        public ClienteFornecedorBO Fornecedor
        {
            get
            {
                // Loads the supplier for idFornecedor on first read and caches it. A missing
                // record throws "Fornecedor não encontrado!" instead of returning null.
                if (fornecedor != null)
                    return fornecedor;

                fornecedor = repositorio.ClientesFornecedores.Consulta(idFornecedor);

                if (fornecedor == null)
                    throw new Exception("Fornecedor não encontrado!");

                // The loaded object keeps its own Repositorio if it already has one; otherwise it
                // takes this order's repositorio.
                fornecedor.Repositorio = fornecedor.Repositorio ?? repositorio;

                return fornecedor;
            }
        }

        EmpresaBO empresa;
        public EmpresaBO Empresa
        {
            get
            {
                if (empresa != null)
                    return empresa;

                // Fails with a clear message when no repository is attached, before any query is
                // tried. A missing company also throws rather than returning null, and a result
                // that is found is cached until IdEmpresa changes.
                if (repositorio == null)
                    throw new Exception("Repositório não disponível!");

                empresa = repositorio.Empresas.ConsultaEmpresa(idEmpresa);

                if (empresa == null)
                    throw new Exception("Empresa não encontrada!");

                empresa.Repositorio = empresa.Repositorio ?? repositorio;

                return empresa;
            }
        }
        EmpenhoBO empenho;
        public EmpenhoBO Empenho
        {
            get
            {
                // Returns null when IdEmpenho has no value. Otherwise it loads the record once,
                // caches it, and assigns this order's repositorio to it unconditionally.
                if (empenho != null)
                    return empenho;

                if (!idEmpenho.HasValue)
                    return null;

                empenho = repositorio.Empenhos.ConsultaEmpenho(idEmpenho.Value);

                empenho.Repositorio = repositorio;

                return empenho;
            }
        }
        DocumentoEmMoedaEstrangeiraBO documentoEmMoedaEstrangeira;
        public DocumentoEmMoedaEstrangeiraBO DocumentoEmMoedaEstrangeira
        {
            get
            {
                // No lookup is made when IdMoeda is 1, or when the order has no Id yet (Id 0),
                // because the query is keyed by the order's Id under the name "Ordem de Compra". A
                // null result is not cached, so each read repeats the query until a document is
                // found.
                if (documentoEmMoedaEstrangeira != null)
                    return documentoEmMoedaEstrangeira;

                if (IdMoeda == 1) return null;
                if (Id == 0) return null;

                documentoEmMoedaEstrangeira = repositorio.DocumentosEmMoedaEstrangeira.Consulta("Ordem de Compra", Id);

                if (documentoEmMoedaEstrangeira != null)
                    documentoEmMoedaEstrangeira.Repositorio = repositorio;

                return documentoEmMoedaEstrangeira;
            }
        }

        List<RequisicaoDeCompraBO> requisicoes;
        public List<RequisicaoDeCompraBO> Requisicoes
        {
            // Collects the IdItemDeRequisicao of every origin on every item, then loads the
            // requisitions containing those ids. The list is cached, so origins added after the
            // first read do not change what this property returns.
            get
            {
                if (requisicoes != null)
                    return requisicoes;

                var idsItensDeRequisicao = new List<int>();

                foreach (var item in Itens)
                {
                    if (item.Origens != null && item.Origens.Any())
                        idsItensDeRequisicao.AddRange(item.Origens.Select(o => o.IdItemDeRequisicao));
                }

                // If no item has an origin, an empty list is cached like a loaded result, so the
                // repository is never queried with an empty id list.
                if (!idsItensDeRequisicao.Any())
                {
                    requisicoes = new List<RequisicaoDeCompraBO>();
                    return requisicoes;
                }

                // The loaded requisitions go through repositorio.Associa before they are cached
                // and returned.
                requisicoes = repositorio.RequisicoesDeCompras.ListaRequisicoesContendo(idsItensDeRequisicao);

                repositorio.Associa(requisicoes);

                return requisicoes;
            }
        }
        List<MedicaoDeServicoBO> medicoes;
        public List<MedicaoDeServicoBO> Medicoes
        {
            get
            {
                // Loaded by the order's current Id on first read and cached afterwards. Read it
                // only once the order has its final Id, because a list loaded under Id 0 stays
                // cached.
                if (medicoes != null)
                    return medicoes;

                medicoes = repositorio.MedicoesDeServicos.ListaMedicoesDeOrdemDeCompra(Id);

                repositorio.Associa(medicoes);

                return medicoes;
            }
        }
        List<EntregaDeCompraBO> entregas;
        public List<EntregaDeCompraBO> Entregas
        {
            get
            {
                // Cached the same way as Medicoes: the first read fixes the list for the Id the
                // order had at that moment.
                if (entregas != null)
                    return entregas;

                entregas = repositorio.EntregasDeCompras.ListaEntregasDeOrdemDeCompra(Id);

                repositorio.Associa(entregas);

                return entregas;
            }
        }
        public List<TransacaoRealizadaBO> Aprovacoes
        {
            // Not cached. Every read queries the "ORDENS DE COMPRAS" transactions for this Id and
            // keeps only those named "APROVAÇÃO", so Aprova always sees current approvals but pays
            // one query per access.
            get
            {
                return repositorio.TransacoesRealizadas.ListaTransacoes("ORDENS DE COMPRAS",Id).Where(t => t.Transacao == "APROVAÇÃO").ToList();
            }
        }

        public bool IsAguardandoAprovacao
        {
            get { return Situacao == (int)SituacaoDeOrdemDeCompra.AguardandoAprovacao; }
        }

        public bool IsAprovada
        {
            get { return Situacao == (int)SituacaoDeOrdemDeCompra.Aprovada; }
        }
        public bool IsCancelada
        {
            get { return Situacao == (int)SituacaoDeOrdemDeCompra.Cancelada; }
        }

        public string DescricaoDaSituacao
        {
            // Casts Situacao to SituacaoDeOrdemDeCompra and returns the description that
            // DescriptionEnum.GetDescription gives for that member.
            get
            {
                return Constants.Enumeration.DescriptionEnum.GetDescription((SituacaoDeOrdemDeCompra) Situacao);
            }
        }
        public List<int> IdsItens
        {
            // Lists only persisted items (Id greater than 0). New items that still have Id 0 are
            // left out.
            get
            {
                if (Itens != null)
                    return Itens.Where(i => i.Id > 0).Select(i => i.Id).ToList();

                return new List<int>();
            }
        }
        /// <summary>
        /// Null until the first read of TipoDeAprovacaoRequerida, which then caches the clamped
        /// parameter value here.
        /// </summary>
        private int? tipoDeAprovacaoRequerida;
        public int TipoDeAprovacaoRequerida
        {
            get
            {
                // Reads the ALCADA_APROVACAO_COMPRAS parameter once and clamps it to the range 0
                // to 2. For example, 5 becomes 2, -1 becomes 0 and 1 stays 1. IsAprovacaoPorAlcada
                // is true for 1 or 2, and IsRequerDuplaAlcada only for 2.
                if (tipoDeAprovacaoRequerida.HasValue)
                    return tipoDeAprovacaoRequerida.Value;

                tipoDeAprovacaoRequerida = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("ALCADA_APROVACAO_COMPRAS");

                if (tipoDeAprovacaoRequerida < 0)
                    tipoDeAprovacaoRequerida = 0;

                if (tipoDeAprovacaoRequerida > 2)
                    tipoDeAprovacaoRequerida = 2;

                return tipoDeAprovacaoRequerida.Value;
            }
        }
        public bool IsAprovacaoPorAlcada
        {
            get { return TipoDeAprovacaoRequerida > 0; }
        }
        public bool IsRequerDuplaAlcada
        {
            get { return TipoDeAprovacaoRequerida == 2; }
        }

        public bool IsJaPossuiPrimeiraAprovacao
        {
            // True as soon as any "APROVAÇÃO" transaction exists. Each read runs the Aprovacoes
            // query again.
            get
            {
                return Aprovacoes.Any();
            }
        }

        #region Operações
        /// <summary>
        /// The item takes the order's current Id (0 for an unsaved order), the order's repository,
        /// and a subscription through which ItemBO.OrdemChanged later copies a new order Id or
        /// Repositorio. Duplicates are not checked, so adding the same item twice lists it twice.
        /// </summary>
        public void AdicionaItem(ItemBO item)
        {
            Itens.Add(item);
            item.IdOrdem = Id;
            item.Repositorio = repositorio;
            PropertyChanged+=item.OrdemChanged;
        }
        /// <summary>
        /// Works like AdicionaItem: the parcel takes the current order Id and repository, and
        /// follows later changes to them through Parcela.OrdemChanged.
        /// </summary>
        public void AdicionaParcela(Parcela parcela)
        {
            Parcelas.Add(parcela);
            parcela.IdOrdem = Id;
            parcela.Repositorio = repositorio;
            PropertyChanged += parcela.OrdemChanged;
        }
        public void AdicionaItens(IEnumerable<ItemBO> itens)
        {
            foreach (var item in itens)
            {
                AdicionaItem(item);
            }
        }
        public void AdicionaParcelas(IEnumerable<Parcela> parcelas)
        {
            foreach (var parcela in parcelas)
            {
                AdicionaParcela(parcela);
            }
        }
        /// <summary>
        /// Groups the given origins by IdItemDeOrdem and passes each item only the origins that
        /// carry that item's Id.
        /// </summary>
        public void AdicionaOrigens(IEnumerable<OrigemDeItem> origens)
        {
            var origensPorItemDeOrdem = origens.ToLookup(o => o.IdItemDeOrdem);

            foreach (var itemDeOrdem in Itens)
            {
                // Indexing an ILookup with a missing key returns an empty sequence instead of
                // throwing. Items without origins are therefore skipped, and origins whose
                // IdItemDeOrdem matches no item are dropped.
                var listaDeOrigens = origensPorItemDeOrdem[itemDeOrdem.Id];
                if (listaDeOrigens.Any())
                    itemDeOrdem.AdicionaOrigens(listaDeOrigens);
            }
        }
        /// <summary>
        /// Copies every header field from the DTO through the change-tracking setters, so only
        /// values that really differ are logged. It then rebuilds Itens and Parcelas, keeping
        /// existing objects whose Id appears in the DTO and creating new ones for the rest.
        /// Anything absent from the DTO is removed from the order.
        /// </summary>
        public void Atualiza(OrdemDeCompraDTO ordemDTO)
        {
            // The three address blocks of the DTO are dereferenced without a null check, so the
            // DTO must supply EnderecoDeEntrega, EnderecoDeFaturamento and EnderecoDeCobranca.
            BairroDeEntrega = ordemDTO.EnderecoDeEntrega.Bairro;
            CepDeEntrega = ordemDTO.EnderecoDeEntrega.Cep;
            CidadeDeEntrega = ordemDTO.EnderecoDeEntrega.Cidade;
            ComplementoDeEntrega = ordemDTO.EnderecoDeEntrega.Complemento;
            EnderecoDeEntrega = ordemDTO.EnderecoDeEntrega.Logradouro;
            EstadoDeEntrega = ordemDTO.EnderecoDeEntrega.Estado;
            NumeroDeEntrega = ordemDTO.EnderecoDeEntrega.Numero;

            BairroDeFaturamento = ordemDTO.EnderecoDeFaturamento.Bairro;
            CepDeFaturamento = ordemDTO.EnderecoDeFaturamento.Cep;
            CidadeDeFaturamento = ordemDTO.EnderecoDeFaturamento.Cidade;
            ComplementoDeFaturamento = ordemDTO.EnderecoDeFaturamento.Complemento;
            EnderecoDeFaturamento = ordemDTO.EnderecoDeFaturamento.Logradouro;
            EstadoDeFaturamento = ordemDTO.EnderecoDeFaturamento.Estado;
            NumeroDeFaturamento = ordemDTO.EnderecoDeFaturamento.Numero;

            BairroDeCobranca = ordemDTO.EnderecoDeCobranca.Bairro;
            // Only the collection CEP is normalised. For example, "12345-678" is stored as
            // "12345678", and a null or empty CEP is stored as an empty string rather than null.
            CepDeCobranca = string.IsNullOrEmpty(ordemDTO.EnderecoDeCobranca.Cep) ? string.Empty : ordemDTO.EnderecoDeCobranca.Cep.Replace("-", "");
            CidadeDeCobranca = ordemDTO.EnderecoDeCobranca.Cidade;
            ComplementoDeCobranca = ordemDTO.EnderecoDeCobranca.Complemento;
            EnderecoDeCobranca = ordemDTO.EnderecoDeCobranca.Logradouro;
            EstadoDeCobranca = ordemDTO.EnderecoDeCobranca.Estado;
            NumeroDeCobranca = ordemDTO.EnderecoDeCobranca.Numero;

            CondicaoDePagamento = ordemDTO.CondicaoDePagamento;
            DadosBancarios = ordemDTO.DadosBancarios;
            DataDeElaboracao = ordemDTO.Data;
            Desconto = ordemDTO.Desconto;
            FormaDePagamento = ordemDTO.FormaDePagamento;
            IdAnoAgricola = ordemDTO.IdAnoAgricola;
            IdCiente = ordemDTO.IdCliente;
            IdCultura = ordemDTO.IdCultura;
            IdEmpenho = ordemDTO.IdEmpenho;
            // Empresa and Fornecedor on the DTO must be present. Changing either id also clears
            // the cached EmpresaBO or supplier.
            IdEmpresa = ordemDTO.Empresa.Id;
            IdFornecedor = ordemDTO.Fornecedor.Id;
            IdMapa = ordemDTO.IdMapa;
            // IdMoeda is set here, before the DocumentoEmMoedaEstrangeira lookup at the end of
            // this method, because that getter tests IdMoeda.
            IdMoeda = ordemDTO.IdMoeda;
            IdUnidadeDeNegocio = ordemDTO.IdUnidadeDeNegocio;
            InscricaoEstadual = ordemDTO.InscricaoEstadual;
            IsContratoDeServicosInterno = ordemDTO.IsContratoDeServicosInterno;
            NumeroDoPedido = ordemDTO.NumeroDoPedido;
            Observacoes = ordemDTO.Observacoes;
            PrazoDeEntrega = ordemDTO.PrazoDeEntrega;
            // Taken from the DTO's item count before the items themselves are rebuilt below.
            QuantidadeDeItens = ordemDTO.Itens.Count;
            RoteiroDeEntrega = ordemDTO.Roteiro;
            // The status is chosen in three cases. With Aprovar set, the order becomes Aprovada.
            // Otherwise a new order (IdOrdem 0) starts as AguardandoAprovacao. An existing order
            // keeps its current Situacao, which makes the assignment a no-op through the equality
            // check.
            Situacao = ordemDTO.Aprovar
                ? (int)SituacaoDeOrdemDeCompra.Aprovada
                : (ordemDTO.IdOrdem == 0 ? (int)SituacaoDeOrdemDeCompra.AguardandoAprovacao : Situacao);
            Tag1 = ordemDTO.Tag1;
            TipoDeOrdem = ordemDTO.TipoDeOrdem;
            Titulo = ordemDTO.Titulo;
            Total = ordemDTO.Total;
            ValorAtualEmMoedaCorrente = ordemDTO.ValorAtualEmMoedaCorrente;
            ValorDaVariacaoCambial = ordemDTO.ValorDaVariacaoCambial;
            ValorLiquidoEmMoedaCorrente = ordemDTO.ValorLiquidoEmMoedaCorrente;
            // The gross value is derived, not copied. For example, DTO items with ValorBruto 100
            // and 250 give ValorBruto 350, whatever the DTO header says.
            ValorBruto = ordemDTO.Itens.Sum(i => i.ValorBruto);
            VariacaoPercentualPermitida = ordemDTO.VariacaoPercentualPermitida;

            // Existing items are indexed by Id, so items sent back in the DTO are updated in
            // place, and items missing from it are dropped by the Clear below. Ids must be
            // distinct here: ToDictionary throws ArgumentException on a repeated key, for example
            // two unsaved items that both have Id 0.
            var idsItensOriginais = Itens.ToDictionary(i => i.Id);
            Itens.Clear();
            foreach (var itemDTO in ordemDTO.Itens)
            {
                // A DTO item whose Id is not among the existing items becomes a new ItemBO with
                // default values before the fields below are copied in.
                var item = idsItensOriginais.ContainsKey(itemDTO.Id)
                    ? idsItensOriginais[itemDTO.Id]
                    : new ItemBO();

                item.Aplicacao = itemDTO.Aplicacao;
                item.IdCultura = itemDTO.IdCultura;
                item.Desconto = itemDTO.Desconto;
                item.Destino = itemDTO.Destino;
                item.Especificacao = itemDTO.Especificacao;
                item.IdItemDeEstoque = itemDTO.IdItemDeEstoque;
                item.IdItemDeImobilizado = itemDTO.IdItemDeImobilizado;
                item.IdOperacaoAgricola = itemDTO.IdOperacaoAgricola;
                // This value does not last: AdicionaItem below replaces it with this order's Id.
                item.IdOrdem = itemDTO.IdOrdem;
                item.IdUnidadeDeMedida = itemDTO.IdUnidadeDeMedida;
                item.NomeDoItem = itemDTO.NomeDoItem;
                item.Observacoes = itemDTO.Observacoes;
                // A null unit price from the DTO is stored as 0.
                item.PrecoUnitario = itemDTO.PrecoUnitario.GetValueOrDefault();
                item.Prioridade = itemDTO.Prioridade;
                item.Quantidade = itemDTO.Quantidade;
                item.Referencia = itemDTO.Referencia;
                item.ReferenciaAlternativa = itemDTO.ReferenciaAlternativa;
                item.ValorBruto = itemDTO.ValorBruto;
                item.ValorDaCompra = itemDTO.ValorDaCompra;
                item.ValorNaoReembolsavel = itemDTO.ValorNaoReembolsavel;
                item.ValorRateioDesconto = itemDTO.ValorRateioDesconto;
                item.ValorUnitarioMedio = itemDTO.ValorUnitarioMedio;

                // All current origins are removed and then rebuilt from the DTO, so the item ends
                // up with exactly the DTO's origins. Passing item.Origens itself works because
                // RemoveOrigens copies the list before removing from it.
                item.RemoveOrigens(item.Origens);

                foreach (var origemDTO in itemDTO.Origens)
                {
                    // Each origin is built as a new object. AdicionaOrigem then overwrites
                    // IdItemDeOrdem with the owning item's Id, replacing the DTO value.
                    var origem = new OrigemDeItem
                    {
                        Id = origemDTO.Id,
                        IdItemDeOrdem = origemDTO.IdItemDeOrdem,
                        IdItemDeRequisicao = origemDTO.IdItemDeRequisicao,
                        Quantidade = origemDTO.Quantidade
                    };

                    item.AdicionaOrigem(origem);
                }

                AdicionaItem(item);
            }

            // Parcels are matched in the same way, but by the DTO's IdParcela. The same rule
            // applies: parcel Ids must be distinct or ToDictionary throws.
            var idsParcelasOriginais = Parcelas.ToDictionary(p => p.Id);
            Parcelas.Clear();
            foreach (var parcelaDTO in ordemDTO.Parcelas)
            {
                var parcela = idsParcelasOriginais.ContainsKey(parcelaDTO.IdParcela)
                    ? idsParcelasOriginais[parcelaDTO.IdParcela]
                    : new Parcela();

                parcela.DataVencimento = parcelaDTO.DataVencimento;
                parcela.MesDeReferencia = parcelaDTO.MesDeReferencia;
                // Like the item's IdOrdem, this value is replaced by AdicionaParcela with the
                // order's Id.
                parcela.IdOrdem = parcelaDTO.IdOrdemDeCompra;
                parcela.Numero = parcelaDTO.NumeroParcela;
                parcela.Valor = parcelaDTO.Valor;
                AdicionaParcela(parcela);
            }

            // A DTO without a foreign-currency document leaves the cached document, if any,
            // untouched.
            if (ordemDTO.DocumentoEmMoedaEstrangeira != null)
            {
                // An existing document from the getter is reused and updated. When the getter
                // returns null, which it does for IdMoeda 1, for an unsaved order (Id 0) or when
                // no record exists, a new object is created and stored in the cache field so later
                // reads return it.
                documentoEmMoedaEstrangeira = DocumentoEmMoedaEstrangeira??new DocumentoEmMoedaEstrangeiraBO();

                documentoEmMoedaEstrangeira.Atualiza(ordemDTO.DocumentoEmMoedaEstrangeira);
            }
        }
        /// <summary>
        /// Applies separate discount percentages to the items whose IdItemDeEstoque matches one of
        /// two system parameters. It then recomputes the header totals and shifts any difference
        /// between Total and the parcel sum into the first parcel.
        /// </summary>
        public void AtualizaPercentagensDeDescontoDORNEVO(decimal percentagemDeDescontoPecas, decimal percentagemDeDescontoServicos)
        {
            var idDeItemDeEstoqueDePecas = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS");
            var idDeItemDeEstoqueDeServicos = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS");

            //Recalcula apenas os itens cujo id do item de estoque seja o de peças ou serviços
            foreach (var item in Itens)
            {
                // An item whose IdItemDeEstoque is null equals neither id and is skipped. Every
                // item still counts in the sums below, whether it was recalculated or not.
                if (item.IdItemDeEstoque != idDeItemDeEstoqueDePecas && 
                    item.IdItemDeEstoque != idDeItemDeEstoqueDeServicos) continue;

                // Example: ValorBruto 200 with a 10% parts discount gives Desconto 20.00. If both
                // parameters hold the same id, the parts percentage is used. Math.Round uses
                // banker's rounding by default, so 0.125 becomes 0.12.
                item.Desconto = item.IdItemDeEstoque == idDeItemDeEstoqueDePecas
                    ? Math.Round(item.ValorBruto*percentagemDeDescontoPecas/100, 2)
                    : Math.Round(item.ValorBruto*percentagemDeDescontoServicos/100, 2);

                item.ValorDaCompra = item.ValorBruto - item.Desconto;

                // Example: ValorDaCompra 180 and Quantidade 3 give 60.00. A zero quantity yields 0
                // instead of a DivideByZeroException.
                item.ValorUnitarioMedio = item.Quantidade == 0 ? 0 : Math.Round(item.ValorDaCompra / item.Quantidade, 2);
            }

            ValorBruto = Itens.Sum(i => i.ValorBruto);

            Total = Itens.Sum(i => i.ValorDaCompra);
            // Both current-currency values are set equal to the new Total, so any exchange-rate
            // difference they held before is replaced.
            ValorAtualEmMoedaCorrente = Total;
            ValorLiquidoEmMoedaCorrente = Total;

            // Example: Total 1000 with parcels of 400 and 500 gives a difference of 100, so the
            // first parcel becomes 500. A negative difference lowers the first parcel. With no
            // parcels, nothing is adjusted.
            var valorEmParcelas = Parcelas.Sum(p => p.Valor);

            var diferenca = Total - valorEmParcelas;

            //Recalcula o valor da primeira parcela (se ele existir) a partir da diferença
            //do valor total com a soma do valor das parcelas
            if (Parcelas.Any())
                Parcelas.First().Valor += diferenca;
        }

        /// <summary>
        /// Builds one e-mail parameter set per user, asking that user to approve this order.
        /// Nothing is sent here; the caller receives the list. Each check that fails throws before
        /// any message is built.
        /// </summary>
        public List<ParametrosParaEMail> GeraSolicitacoesDeAprovacao(IEnumerable<int> idsUsuarios)
        {
            if (repositorio.ParametrosDeSistema.ValorDeParametroAsBool("VERIFICAR_PARCELAS_VENCIDAS_ORDEM_DE_COMPRA"))
            {
                // A parcel due today is not counted as overdue, because the comparison is a strict
                // less-than against DateTime.Today.
                var parcelasVencidas = Parcelas.Where(p => p.DataVencimento < DateTime.Today).ToList();

                if (parcelasVencidas.Any())
                    throw new Exception(string.Format("A ordem possui {0} parcela(s) vencida(s)!", parcelasVencidas.Count));
            }

            // The template is looked up by name for this order's IdEmpresa, so IdEmpresa must
            // already be set.
            var modelo = repositorio.ModelosDeEmails.Consulta("Solicitacao de aprovacao de ordem de compra", IdEmpresa);

            if (modelo == null)
                throw new Exception("Modelo de e-mail de solicitação não encontrado!");

            modelo.Repositorio = repositorio;

            var urlBase = repositorio.ParametrosDeSistema.ValorDeParametro("URL_BASE");

            if (string.IsNullOrEmpty(urlBase))
                throw new Exception("Url base não parametrizada!");

            var usuarios = repositorio.Usuarios.ListaUsuarios(idsUsuarios);

            // Every requested id must resolve to a user. If the repository returns a different
            // number of users, no message is built for anyone.
            if (usuarios.Count != idsUsuarios.Count())
                throw new Exception("Usuário(s) de destino não encontrado(s)!");

            var lista = new List<ParametrosParaEMail>();

            foreach (var usuario in usuarios)
            {
                // The subject replaces the order and request placeholders. If NumeroDoPedido is
                // null, String.Replace treats it as empty and removes the "[Número do Pedido]"
                // placeholder.
                var parametros = new ParametrosParaEMail
                {
                    Host = modelo.Conta.ServidorSMTP,
                    Porta = modelo.Conta.Porta,
                    NomeDoUsuario = modelo.Conta.Usuario,
                    Senha = modelo.Conta.Senha,
                    Token = modelo.Conta.Token,
                    IsSslHabilitado = modelo.Conta.IsSslHabilitado,
                    Remetente = modelo.Conta.Usuario,
                    Destinatarios = new List<string> { usuario.Email },
                    EmailsParaResposta = modelo.Conta.EmailParaResposta,
                    Assunto = modelo.Assunto.Replace("[Número da OC]", Id.ToString()).Replace("[Número do Pedido]", NumeroDoPedido),
                    Texto = "<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'>" + modelo.Texto
                };

                // Newlines are converted to HTML line breaks before the link is inserted, so the
                // template's line layout survives inside the HTML body.
                parametros.Texto = parametros.Texto.Replace("\n", "<br/>");
                parametros.Texto = parametros.Texto.Replace("[Número da OC]", Id.ToString());
                parametros.Texto = parametros.Texto.Replace("[Número do Pedido]", NumeroDoPedido);
                // The link is different for each recipient: it combines URL_BASE, the repository's
                // DatabaseName, this order's Uid and the user's Id, under the
                // FormularioDeAprovacao route.
                parametros.Texto = parametros.Texto.Replace("[Link]",
                    string.Format("<a href={0}/Documentos/OrdensDeCompras/FormularioDeAprovacao/{1}/{2}/{3}>Ver detalhes da ordem</a>",
                        urlBase, repositorio.DatabaseName, Uid, usuario.Id));

                parametros.Texto += "</body>";

                lista.Add(parametros);
            }
            return lista;
        }

        /// <summary>
        /// Checks status, overdue parcels, the approver's limit and the dual-approval rule, in that
        /// order, and throws at the first failure. It then marks the order Aprovada unless the
        /// approval still needs a second approver. Either way it returns an unsaved
        /// OrdemDeCompraAprovada event for the caller to handle.
        /// </summary>
        public EventoBO Aprova(UsuarioBO usuario)
        {
            if (IsCancelada)
                throw new Exception(string.Format("A ordem {0:#} está cancelada!", Id));

            // The Id > 0 guard lets an unsaved order pass even when Atualiza has already set it to
            // Aprovada through ordemDTO.Aprovar.
            if (Id>0 && IsAprovada)
                throw new Exception(string.Format("A ordem {0:#} já foi aprovada!", Id));

            if (repositorio.ParametrosDeSistema.ValorDeParametroAsBool("VERIFICAR_PARCELAS_VENCIDAS_ORDEM_DE_COMPRA"))
            {
                var parcelasVencidas = Parcelas.Where(p => p.DataVencimento < DateTime.Today).ToList();

                if (parcelasVencidas.Any())
                    throw new Exception(string.Format("A ordem {0:#} possui {1} parcela(s) vencida(s)!", Id, parcelasVencidas.Count));
            }

            // Applies only when the limit rule is on. Example: an approver with a limit of 5000
            // cannot approve a ValorLiquidoEmMoedaCorrente of 6000, but can approve exactly 5000.
            if (IsAprovacaoPorAlcada && usuario.ValorAlcadaCompras < ValorLiquidoEmMoedaCorrente)
                throw new Exception("Alçada insuficiente!");

            // The two approvals are compared by user name, against the first transaction that
            // Aprovacoes returns.
            if (IsRequerDuplaAlcada && IsJaPossuiPrimeiraAprovacao && Aprovacoes.First().NomeDoUsuario == usuario.Nome)
                throw new Exception("Não é permitida dupla aprovação pelo mesmo usuário!");

            // Example: with the parameter at 0 or 1, the first approval sets Aprovada. With 2 and
            // no earlier approval, the status stays unchanged and only the event records this
            // first approval. The next approval, by another user, then sets Aprovada.
            if (!IsAprovacaoPorAlcada || !IsRequerDuplaAlcada || IsJaPossuiPrimeiraAprovacao)
            {
                Situacao = (int)SituacaoDeOrdemDeCompra.Aprovada;
            }
            
            // The event payload identifies the order and the approver by Id and name.
            var origem = new OrdemDeCompraAprovada
            {
                IdOrdem = Id,
                IdAprovador = usuario.Id,
                NomeDoAprovador = usuario.Nome
            };

            // The event is built with local DateTime.Now and this order's Repositorio but is not
            // saved here. It is returned even when the status did not change.
            var evento = new EventoBO
            {
                Classe = "OrdemDeCompraAprovada",
                Dados = JsonConvert.SerializeObject(origem),
                DataEHoraDaCriacao = DateTime.Now,
                IdOrigem = Id,
                IdUsuario = usuario.Id,
                Origem = "OrdemDeCompraBO",
                Repositorio = Repositorio
            };

            return evento;
        }

        /// <summary>
        /// E-mails the user who made the latest approval request to say the order was approved.
        /// Every exception is caught and discarded, so this method never throws. A missing request,
        /// user, e-mail address or template ends it quietly without sending anything.
        /// </summary>
        public void ReportaAprovacao(string nomeDoAprovador)
        {
            try
            {
                // The latest request is the "SOLICITAÇÃO DE APROVAÇÃO" transaction with the
                // highest Id.
                var transacao = repositorio.TransacoesRealizadas.ListaTransacoes("ORDENS DE COMPRAS",Id)
                    .Where(t => t.Transacao == "SOLICITAÇÃO DE APROVAÇÃO")
                    .OrderByDescending(t => t.Id)
                    .FirstOrDefault();

                if (transacao == null)
                    return;

                // The recipient is found by the user name stored on that transaction.
                var usuario = repositorio.Usuarios.Consulta(transacao.NomeDoUsuario);

                if (usuario == null || string.IsNullOrWhiteSpace(usuario.Email))
                    return;

                var modelo = repositorio.ModelosDeEmails.Consulta("Solicitacao de aprovacao de ordem de compra", IdEmpresa);

                if (modelo == null)
                    return;

                modelo.Repositorio = repositorio;

                var parametros = new ParametrosParaEMail
                {
                    Host = modelo.Conta.ServidorSMTP,
                    Porta = modelo.Conta.Porta,
                    NomeDoUsuario = modelo.Conta.Usuario,
                    Senha = modelo.Conta.Senha,
                    Token = modelo.Conta.Token,
                    IsSslHabilitado = modelo.Conta.IsSslHabilitado,
                    Remetente = modelo.Conta.Usuario,
                    Destinatarios = new List<string> { usuario.Email },
                    EmailsParaResposta = modelo.Conta.EmailParaResposta,
                    Assunto = string.Format("Ordem de compra {0} aprovada", Id),
                    Texto = "<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'><br/><br/>"
                };

                parametros.Texto += string.Format("Ordem: {0}<br/>", Id);
                parametros.Texto += "Pedido: " + NumeroDoPedido + "<br/>";
                // Reading Fornecedor can load the supplier and throw if it is missing. That
                // exception is caught by the empty catch below, so no e-mail is sent in that case.
                parametros.Texto += "Fornecedor: " + Fornecedor.Nome + "<br/>";
                parametros.Texto += "Aprovador: " + nomeDoAprovador + "<br/>";
                parametros.Texto += "</body>";

                var sender = new EmailSender();

                sender.Send(parametros, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cancels the order. Cancelling twice throws. An approved order can only be cancelled when
        /// the session user's profile has functionality permission 145. The items' origins are
        /// released before the status is set.
        /// </summary>
        public void Cancela()
        {
            if (IsCancelada)
                throw new Exception("Ordem já cancelada!");

            if (IsAprovada)
            {
                var usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();
                // A null permission record means the profile lacks the permission.
                if (repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 145) == null)
                    throw new Exception("Sem permissão para cancelar ordens já aprovadas!");
            }

            // Removing every origin detaches the items from the requisition items they came from.
            foreach (var item in Itens)
            {
                item.RemoveOrigens(item.Origens);
            }

            Situacao = (int)SituacaoDeOrdemDeCompra.Cancelada;
        }
        /// <summary>
        /// Requires an IdEmpenho. DataDeElaboracao must fall inside the commitment's validity
        /// period, with both ends included, and both the parts and services balances must be
        /// positive. Example: a period from 1 March to 31 March accepts 31 March, but a parts
        /// balance of 0 fails.
        /// </summary>
        public void ValidaEmpenho()
        {
            if (!IdEmpenho.HasValue)
                throw new Exception("Número da nota de empenho não informado!");

            // Empenho is loaded and cached on its first use here, so the later checks reuse the
            // same object.
            if (DataDeElaboracao < Empenho.DataInicioVigencia || DataDeElaboracao > Empenho.DataTerminoVigencia)
                throw new Exception("Ordem fora do período de vigência do empenho!");

            if (Empenho.SaldoPecas <= 0)
                throw new Exception("Saldo do empenho insuficiente para compras de peças!");

            if (Empenho.SaldoServicos <= 0)
                throw new Exception("Saldo do empenho insuficiente para compras de serviços!");
        }
        /// <summary>
        /// Compares against all item Ids, including unsaved items. ContemItem(0) is therefore true
        /// whenever an unsaved item is present.
        /// </summary>
        public bool ContemItem(int idItemDeOrdem)
        {
            return Itens.Select(i => i.Id).Contains(idItemDeOrdem);
        }
        #endregion

        /// <summary>
        /// An order line. Its origins subscribe to its PropertyChanged in the same way it
        /// subscribes to the order's, so a new item Id reaches each origin's IdItemDeOrdem.
        /// </summary>
        public class ItemBO : BasicBO
        {
            /// <summary>
            /// Requisition origins of this item. Add and remove them through AdicionaOrigem and
            /// RemoveOrigem, so the event subscriptions stay in step with the list.
            /// </summary>
            public List<OrigemDeItem> Origens { get; } = new List<OrigemDeItem>();

            /// <summary>
            /// Backing field for IdUnidadeDeMedida, also read directly by the UnidadeDeMedida
            /// lookup.
            /// </summary>
            private int idUnidadeDeMedida;
            private decimal quantidade;
            public decimal Quantidade
            {
                get { return quantidade; }
                set
                {
                    if (quantidade == value) return;

                    quantidade = value;
                    LoggedPropertyChanged(Campos.Quantidade);
                }
            }
            private int idOrdem;
            public int IdOrdem
            {
                get { return idOrdem; }
                set
                {
                    if (idOrdem == value) return;

                    idOrdem = value;
                    LoggedPropertyChanged(Campos.IdOrdem);
                }
            }
            private int? idItemDeEstoque;
            public int? IdItemDeEstoque
            {
                get { return idItemDeEstoque; }
                set
                {
                    if (idItemDeEstoque == value) return;

                    idItemDeEstoque = value;
                    LoggedPropertyChanged(Campos.IdItemDeEstoque);
                }
            }
            private string nomeDoItem;
            public string NomeDoItem
            {
                get { return nomeDoItem; }
                set
                {
                    if (nomeDoItem == value) return;

                    nomeDoItem = value;
                    LoggedPropertyChanged(Campos.NomeDoItem);
                }
            }
            private string especificacao;
            public string Especificacao
            {
                get { return especificacao; }
                set
                {
                    if (especificacao == value) return;

                    especificacao = value;
                    LoggedPropertyChanged(Campos.Especificacao);
                }
            }
            private string referencia;
            public string Referencia
            {
                get { return referencia; }
                set
                {
                    if (referencia == value) return;

                    referencia = value;
                    LoggedPropertyChanged(Campos.Referencia);
                }
            }
            private string observacoes;
            public string Observacoes
            {
                get { return observacoes; }
                set
                {
                    if (observacoes == value) return;

                    observacoes = value;
                    LoggedPropertyChanged(Campos.Observacoes);
                }
            }
            private decimal precoUnitario;
            public decimal PrecoUnitario
            {
                get { return precoUnitario; }
                set
                {
                    if (precoUnitario == value) return;

                    precoUnitario = value;
                    LoggedPropertyChanged(Campos.PrecoUnitario);
                }
            }
            private decimal valorDaCompra;
            public decimal ValorDaCompra
            {
                get { return valorDaCompra; }
                set
                {
                    if (valorDaCompra == value) return;

                    valorDaCompra = value;
                    LoggedPropertyChanged(Campos.ValorDaCompra);
                }
            }
            public int IdUnidadeDeMedida
            {
                get { return idUnidadeDeMedida; }
                set
                {
                    // Besides its own name, the change is announced under Campos.UnidadeDeMedida,
                    // and the cached unit is dropped so the next read loads the new one.
                    if (idUnidadeDeMedida == value) return;

                    idUnidadeDeMedida = value;
                    LoggedPropertyChanged(Campos.UnidadeDeMedida);
                    LoggedPropertyChanged(Campos.IdUnidadeDeMedida);

                    unidadeDeMedida = null;
                }
            }
            private string prioridade;
            public string Prioridade
            {
                get { return prioridade; }
                set
                {
                    if (prioridade == value) return;

                    prioridade = value;
                    LoggedPropertyChanged(Campos.Prioridade);
                }
            }
            private string aplicacao;
            public string Aplicacao
            {
                get { return aplicacao; }
                set
                {
                    if (aplicacao == value) return;

                    aplicacao = value;
                    LoggedPropertyChanged(Campos.Aplicacao);
                }
            }
            private int? idItemDeImobilizado;
            public int? IdItemDeImobilizado
            {
                get { return idItemDeImobilizado; }
                set
                {
                    if (idItemDeImobilizado == value) return;

                    idItemDeImobilizado = value;
                    LoggedPropertyChanged(Campos.IdItemDeImobilizado);
                }
            }
            private string referenciaAlternativa;
            public string ReferenciaAlternativa
            {
                get { return referenciaAlternativa; }
                set
                {
                    if (referenciaAlternativa == value) return;

                    referenciaAlternativa = value;
                    LoggedPropertyChanged(Campos.ReferenciaAlternativa);
                }
            }
            private decimal desconto;
            public decimal Desconto
            {
                get { return desconto; }
                set
                {
                    if (desconto == value) return;

                    desconto = value;
                    LoggedPropertyChanged(Campos.Desconto);
                }
            }
            private decimal valorBruto;
            public decimal ValorBruto
            {
                get { return valorBruto; }
                set
                {
                    if (valorBruto == value) return;

                    valorBruto = value;
                    LoggedPropertyChanged(Campos.ValorBruto);
                }
            }
            private decimal valorRateioDesconto;
            public decimal ValorRateioDesconto
            {
                get { return valorRateioDesconto; }
                set
                {
                    if (valorRateioDesconto == value) return;

                    valorRateioDesconto = value;
                    LoggedPropertyChanged(Campos.ValorRateioDesconto);
                }
            }
            /// <summary>
            /// AtualizaPercentagensDeDescontoDORNEVO recomputes this as ValorDaCompra divided by
            /// Quantidade, rounded to two places.
            /// </summary>
            private decimal valorUnitarioMedio;
            public decimal ValorUnitarioMedio
            {
                get { return valorUnitarioMedio; }
                set
                {
                    if (valorUnitarioMedio == value) return;

                    valorUnitarioMedio = value;
                    LoggedPropertyChanged(Campos.ValorUnitarioMedio);
                }
            }
            private string destino;
            public string Destino
            {
                get { return destino; }
                set
                {
                    if (destino == value) return;

                    destino = value;
                    LoggedPropertyChanged(Campos.Destino);
                }
            }
            private decimal valorNaoReembolsavel;
            public decimal ValorNaoReembolsavel
            {
                get { return valorNaoReembolsavel; }
                set
                {
                    if (valorNaoReembolsavel == value) return;

                    valorNaoReembolsavel = value;
                    LoggedPropertyChanged(Campos.ValorNaoReembolsavel);
                }
            }
            private int? idOperacaoAgricola;
            public int? IdOperacaoAgricola
            {
                get { return idOperacaoAgricola; }
                set
                {
                    if (idOperacaoAgricola == value) return;

                    idOperacaoAgricola = value;
                    LoggedPropertyChanged(Campos.IdOperacaoAgricola);
                }
            }
            private int? idCultura;
            public int? IdCultura
            {
                get { return idCultura; }
                set
                {
                    if (idCultura == value) return;

                    idCultura = value;
                    LoggedPropertyChanged(Campos.IdCultura);
                }
            }

            private UnidadeDeMedidaBO unidadeDeMedida;
            public UnidadeDeMedidaBO UnidadeDeMedida
            {
                // Loads the unit for idUnidadeDeMedida once and caches it. A missing unit throws
                // instead of returning null, and the loaded object keeps its own Repositorio if it
                // already has one.
                get
                {
                    if (unidadeDeMedida != null)
                        return unidadeDeMedida;

                    unidadeDeMedida = repositorio.UnidadesDeMedida.ConsultaUnidade(idUnidadeDeMedida);

                    if (unidadeDeMedida == null)
                        throw new Exception("Unidade de medida não encontrada!");

                    unidadeDeMedida.Repositorio = unidadeDeMedida.Repositorio ?? repositorio;

                    return unidadeDeMedida;
                }
            }

            /// <summary>
            /// The origin takes this item's current Id and repository, and subscribes to this
            /// item's PropertyChanged so it follows a later Id or Repositorio change.
            /// </summary>
            public void AdicionaOrigem(OrigemDeItem origem)
            {
                Origens.Add(origem);
                origem.IdItemDeOrdem = Id;
                origem.Repositorio = repositorio;

                PropertyChanged += origem.ItemChanged;
            }
            public void AdicionaOrigens(IEnumerable<OrigemDeItem> origens)
            {
                foreach (var origem in origens)
                {
                    AdicionaOrigem(origem);
                }
            }
            /// <summary>
            /// Assumes the sender is an OrdemDeCompraBO: for any other sender the as-cast gives
            /// null, and the member access then throws. An "Id" change is copied into IdOrdem and a
            /// "Repositorio" change into the repositorio field; other property names are ignored.
            /// </summary>
            public void OrdemChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdOrdem = (sender as OrdemDeCompraBO).Id;
                        break;

                    case "Repositorio":
                        repositorio = (sender as OrdemDeCompraBO).Repositorio;
                        break;
                }
            }
            /// <summary>
            /// Removes the origin from the list and detaches its handler, so it no longer follows
            /// this item's Id or Repositorio.
            /// </summary>
            public void RemoveOrigem(OrigemDeItem origem)
            {
                Origens.Remove(origem);

                try { PropertyChanged -= origem.ItemChanged; }
                catch { }
            }
            /// <summary>
            /// Iterates over a copy because callers may pass Origens itself. Removing from a List
            /// while enumerating it would throw InvalidOperationException.
            /// </summary>
            public void RemoveOrigens(IEnumerable<OrigemDeItem> origens)
            {
                foreach (var origem in origens.ToList())
                {
                    RemoveOrigem(origem);
                }
            }
            /// <summary>
            /// Asks the repository for the delivered and ordered totals of this item's Id. It
            /// throws if any delivered quantity exceeds the ordered one; an equal quantity passes.
            /// </summary>
            public void ValidaQuantidadeEntregue()
            {
                var totaisEntregues = repositorio.EntregasDeCompras.ListaTotaisEntreguesPorItemDeOrdem(new List<int> { Id });

                if (totaisEntregues.Any(e => e.QuantidadeEntregue > e.QuantidadePedida))
                    throw new Exception("Quantidade(s) acima da ordem de compra!");
            }
        }
        /// <summary>
        /// A payment parcel of an order. Parcels follow the order's Id and Repositorio through
        /// OrdemChanged.
        /// </summary>
        public class Parcela : BasicBO
        {
            private int idOrdem;
            public int IdOrdem
            {
                get { return idOrdem; }
                set
                {
                    if (idOrdem == value) return;

                    idOrdem = value;
                    LoggedPropertyChanged(Campos.IdOrdem);
                }
            }
            private int numero;
            public int Numero
            {
                get { return numero; }
                set
                {
                    if (numero == value) return;

                    numero = value;
                    LoggedPropertyChanged(Campos.Numero);
                }
            }

            private DateTime dataVencimento;
            public DateTime DataVencimento
            {
                get { return dataVencimento; }
                set
                {
                    // DateTime equality compares ticks and ignores Kind, so the same instant given
                    // with a different Kind returns early and keeps the stored Kind.
                    if (dataVencimento == value) return;

                    // SpecifyKind relabels the value as UTC without converting it. For example,
                    // 10:00 local is stored as 10:00 UTC, not shifted by the time zone offset.
                    dataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    LoggedPropertyChanged(Campos.DataVencimento);
                }
            }

            private DateTime? mesDeReferencia;
            public DateTime? MesDeReferencia
            {
                get { return mesDeReferencia; }
                set
                {
                    if (mesDeReferencia == value) return;

                    // Null is kept as null. Any other value is relabelled as UTC in the same way
                    // as DataVencimento, without converting it.
                    mesDeReferencia = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                    LoggedPropertyChanged(Campos.MesDeReferencia);
                }
            }
            private decimal valor;
            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (valor == value) return;

                    valor = value;
                    LoggedPropertyChanged(Campos.Valor);
                }
            }

            /// <summary>
            /// Same behaviour as ItemBO.OrdemChanged: assumes an OrdemDeCompraBO sender and copies
            /// its Id into IdOrdem or its Repositorio into the repositorio field.
            /// </summary>
            public void OrdemChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdOrdem = (sender as OrdemDeCompraBO).Id;
                        break;

                    case "Repositorio":
                        repositorio = (sender as OrdemDeCompraBO).Repositorio;
                        break;
                }
            }
            
        }
        /// <summary>
        /// Links an order item to a requisition item, with a quantity. Requisicoes gathers the
        /// requisition item ids from these links.
        /// </summary>
        public class OrigemDeItem : BasicBO
        {
            private int idItemDeOrdem;
            public int IdItemDeOrdem
            {
                get
                {
                    return idItemDeOrdem;
                }
                set
                {
                    if (idItemDeOrdem == value)
                        return;

                    idItemDeOrdem = value;
                    LoggedPropertyChanged(Campos.IdItemDeOrdem);
                }
            }
            private int idItemDeRequisicao;
            public int IdItemDeRequisicao
            {
                get
                {
                    return idItemDeRequisicao;
                }
                set
                {
                    if (idItemDeRequisicao == value)
                        return;

                    idItemDeRequisicao = value;
                    LoggedPropertyChanged(Campos.IdItemDeRequisicao);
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
                    if (quantidade == value)
                        return;

                    quantidade = value;
                    LoggedPropertyChanged(Campos.Quantidade);
                }
            }
            /// <summary>
            /// Assumes the sender is an ItemBO. An "Id" change becomes this origin's IdItemDeOrdem,
            /// and a "Repositorio" change replaces the repositorio field.
            /// </summary>
            public void ItemChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdItemDeOrdem = (sender as ItemBO).Id;
                        break;

                    case "Repositorio":
                        repositorio = (sender as ItemBO).Repositorio;
                        break;
                }
            }
        }
    }
}
