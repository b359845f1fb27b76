/*
 * Represents one payable title. It keeps the title's amounts, dates, identifiers and references.
 * It loads related objects lazily through the repositorio inherited from BasicBO: supplier,
 * company, currency, financing contract, foreign-currency document, payments, invoice integrations
 * and accounting provisions. It rebuilds the total Valor from its parts whenever a settlement, a
 * cancellation, an interest adjustment or an exchange update changes them. Every setter returns
 * early when the value is unchanged and otherwise raises OnPropertyChanged for itself and for
 * dependent properties, and changing IdEmpresa, IdFornecedor, IdMoeda or IdContratoDeFinanciamento
 * drops the matching cached object. The accounting methods build or rewrite LancamentoContabilBO
 * entries for interest provisions and for exchange variation still to be realized.
 */
using Constants.VO;
using DataTransfer.DTO;
using Domain.Compras;
using Domain.ContabilidadeGerencial;
using Infra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Financeiro
{
    /// <summary>
    /// The individual amount setters never recompute Valor. Only the methods that change several
    /// parts at once rebuild it from principal, discounts, interest, fine, other additions and
    /// exchange variation: Atualiza, CancelaPagamento, AjustaProvisaoDeJuros and
    /// AtualizaVariacaoCambialARealizar.
    /// </summary>
    public class ContaAPagarBO : BasicBO
    {
        private int idEmpresa;
        private int idFornecedor;
        private int? idContratoDeFinanciamento;
        private int idMoeda;
        /// <summary>
        /// Cache behind Fornecedor: null means not loaded yet, and it is reset whenever
        /// IdFornecedor changes to a different value.
        /// </summary>
        private ClienteFornecedorBO fornecedor;
        /// <summary>
        /// Cache behind Empresa: null means not loaded yet, and it is reset whenever IdEmpresa
        /// changes to a different value.
        /// </summary>
        private EmpresaBO empresa;
        private string tipo;
        private DateTime dataVencimento;
        private DateTime dataFluxoDeCaixa;
        /// <summary>
        /// Filled once by the ProvisoesContabeis getter and never reloaded by this class, so later
        /// changes in the repository are not seen by this instance.
        /// </summary>
        private List<ProvisaoContabilDeContaAPagarDTO> provisoesContabeis;
        private decimal valorPrincipal;
        private decimal valorDosJurosProvisionados;
        private decimal valorDosJurosPagos;
        private decimal valorDaMulta;
        private decimal valorDeOutrosAcrescimos;
        private decimal valorDosDescontos;
        private decimal valor;
        private decimal valorPrincipalEmMoedaEstrangeiraPago;
        private decimal valorDosJurosEmMoedaEstrangeiraPago;
        private decimal valorDaVariacaoCambialPaga;
        /// <summary>
        /// Cache behind Pagamentos; the first read of SaldoAPagar,
        /// ContabilizaVariacaoCambialARealizar or Pagamentos triggers the repository query.
        /// </summary>
        private List<PagamentoDeTituloBO> pagamentos;
        private List<IntegracaoDeNotaFiscalDeFornecedorBO> integracoesDeNotasFiscais;
        private string numeroDocumento;
        private string numeroDoPedido;
        private string numeroParcela;
        private string observacoes;
        private string formaPagamento;
        private string numeroCheque;
        private string numeroComprovante;
        private DateTime? dataEmissao;
        private int idAnoAgricola;
        private string origem;
        private int? idOrigem;
        private int? idUnidadeDeNegocio;
        /// <summary>
        /// Set by the lazy getter or replaced directly by AtualizaDocumentoEmMoedaEstrangeira and
        /// CriaDocumentoEmMoedaEstrangeira. A change of IdMoeda does not clear it.
        /// </summary>
        private DocumentoEmMoedaEstrangeiraBO documentoEmMoedaEstrangeira;
        /// <summary>
        /// Cache behind ContratoDeFinanciamento, reset when IdContratoDeFinanciamento changes.
        /// </summary>
        private ContratoDeFinanciamentoBO contratoDeFinanciamento;
        /// <summary>
        /// Cache behind Moeda, reset when IdMoeda changes.
        /// </summary>
        private MoedaBO moeda;
        /// <summary>
        /// AtualizaVariacaoCambialARealizar sets this to the paid part plus the part still to
        /// realize. Atualiza(baixa), Consolida and Atualiza(entity) also write it directly.
        /// </summary>
        private decimal valorDaVariacaoCambial;
        /// <summary>
        /// Principal and interest parts of the variation still to realize; their sum is exposed as
        /// ValorDaVariacaoCambialARealizar.
        /// </summary>
        private decimal valorDaVariacaoCambialDoPrincipalARealizar;
        private decimal valorDaVariacaoCambialDosJurosARealizar;
        private string formaDeCobranca;
        private string tag1;
        private string tag2;
        private string codigoDeBarras;
        private int? codigoDoTipoDeDocumento;
        private string historicoLCDPR;
        private int? idNotaDeDebito;

        public string Tipo
        {
            get { return tipo; }
            set
            {
                // Ordinal comparison, so a change only in letter case still counts as a change and
                // raises the notification; two nulls are equal and raise nothing.
                if (string.Equals(tipo, value, StringComparison.Ordinal)) { return; }
                tipo = value;
                OnPropertyChanged(nameof(Tipo));
            }
        }
        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set
            {
                if (DateTime.Equals(dataVencimento, value)) { return; }
                dataVencimento = value;
                OnPropertyChanged(nameof(DataVencimento));
            }
        }
        public DateTime DataFluxoDeCaixa
        {
            get { return dataFluxoDeCaixa; }
            set
            {
                if (DateTime.Equals(dataFluxoDeCaixa, value)) { return; }
                dataFluxoDeCaixa = value;
                OnPropertyChanged(nameof(DataFluxoDeCaixa));
            }
        }
        /// <summary>
        /// Loads once by Id. A null result throws instead of being cached, while an empty list is
        /// cached and returned.
        /// </summary>
        public List<ProvisaoContabilDeContaAPagarDTO> ProvisoesContabeis
        {
            get
            {
                if (provisoesContabeis != null) { return provisoesContabeis; }
                provisoesContabeis = repositorio.ContasAPagar.ListaProvisoesContabeis(Id);
                if (provisoesContabeis == null) { throw new Exception("Título sem provisão contábil!"); }
                return provisoesContabeis;
            }
        }
        public decimal ValorPrincipal
        {
            get { return valorPrincipal; }
            set
            {
                if (decimal.Equals(valorPrincipal, value)) { return; }
                valorPrincipal = value;
                OnPropertyChanged(nameof(ValorPrincipal));
            }
        }
        public decimal ValorDosJurosProvisionados
        {
            get { return valorDosJurosProvisionados; }
            set
            {
                if (decimal.Equals(valorDosJurosProvisionados, value)) { return; }
                valorDosJurosProvisionados = value;
                OnPropertyChanged(nameof(ValorDosJurosProvisionados));
            }
        }
        public decimal ValorDosJurosPagos
        {
            get { return valorDosJurosPagos; }
            set
            {
                if (decimal.Equals(valorDosJurosPagos, value)) { return; }
                valorDosJurosPagos = value;
                OnPropertyChanged(nameof(ValorDosJurosPagos));
            }
        }
        public decimal ValorDaMulta
        {
            get { return valorDaMulta; }
            set
            {
                if (decimal.Equals(valorDaMulta, value)) { return; }
                valorDaMulta = value;
                OnPropertyChanged(nameof(ValorDaMulta));
            }
        }
        public decimal ValorDeOutrosAcrescimos
        {
            get { return valorDeOutrosAcrescimos; }
            set
            {
                if (decimal.Equals(valorDeOutrosAcrescimos, value)) { return; }
                valorDeOutrosAcrescimos = value;
                OnPropertyChanged(nameof(ValorDeOutrosAcrescimos));
            }
        }
        public decimal ValorDosDescontos
        {
            get { return valorDosDescontos; }
            set
            {
                if (decimal.Equals(valorDosDescontos, value)) { return; }
                valorDosDescontos = value;
                OnPropertyChanged(nameof(ValorDosDescontos));
            }
        }
        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (decimal.Equals(valor, value)) { return; }
                valor = value;
                // SaldoAPagar is derived from Valor, so its listeners are notified alongside
                // Valor's.
                OnPropertyChanged(nameof(SaldoAPagar));
                OnPropertyChanged(nameof(Valor));
            }
        }
        public decimal ValorPrincipalEmMoedaEstrangeira
        {
            // Zero whenever there is no foreign-currency document, which includes IdMoeda 1 and an
            // unsaved title with Id 0.
            get { return DocumentoEmMoedaEstrangeira?.ValorPrincipal ?? 0m; }
        }
        public decimal ValorPrincipalEmMoedaEstrangeiraPago
        {
            get { return valorPrincipalEmMoedaEstrangeiraPago; }
            set
            {
                if (decimal.Equals(valorPrincipalEmMoedaEstrangeiraPago, value)) { return; }
                valorPrincipalEmMoedaEstrangeiraPago = value;
                OnPropertyChanged(nameof(ValorPrincipalEmMoedaEstrangeiraPago));
            }
        }
        public decimal ValorDosJurosEmMoedaEstrangeiraPago
        {
            get { return valorDosJurosEmMoedaEstrangeiraPago; }
            set
            {
                if (decimal.Equals(valorDosJurosEmMoedaEstrangeiraPago, value)) { return; }
                valorDosJurosEmMoedaEstrangeiraPago = value;
                OnPropertyChanged(nameof(ValorDosJurosEmMoedaEstrangeiraPago));
            }
        }
        public decimal ValorDaVariacaoCambialPaga
        {
            get { return valorDaVariacaoCambialPaga; }
            set
            {
                if (decimal.Equals(valorDaVariacaoCambialPaga, value)) { return; }
                valorDaVariacaoCambialPaga = value;
                OnPropertyChanged(nameof(ValorDaVariacaoCambialPaga));
            }
        }
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) { return; }
                idEmpresa = value;
                OnPropertyChanged(nameof(Empresa));
                OnPropertyChanged(nameof(IdEmpresa));
                // Clearing the cache makes the next Empresa read query the repository with the new
                // id. The notifications above are raised before this clear happens.
                empresa = null;
            }
        }
        public int IdFornecedor
        {
            get { return idFornecedor; }
            set
            {
                if (idFornecedor == value) { return; }
                idFornecedor = value;
                OnPropertyChanged(nameof(Fornecedor));
                OnPropertyChanged(nameof(IdFornecedor));
                // Clearing the cache makes the next Fornecedor read load the supplier for the new
                // id.
                fornecedor = null;
            }
        }
        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (string.Equals(numeroDocumento, value, StringComparison.Ordinal)) { return; }
                numeroDocumento = value;
                OnPropertyChanged(nameof(NumeroDocumento));
            }
        }
        public string NumeroDoPedido
        {
            get { return numeroDoPedido; }
            set
            {
                if (string.Equals(numeroDoPedido, value, StringComparison.Ordinal)) { return; }
                numeroDoPedido = value;
                OnPropertyChanged(nameof(NumeroDoPedido));
            }
        }
        public string NumeroParcela
        {
            get { return numeroParcela; }
            set
            {
                if (string.Equals(numeroParcela, value, StringComparison.Ordinal)) { return; }
                numeroParcela = value;
                OnPropertyChanged(nameof(NumeroParcela));
            }
        }
        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (string.Equals(observacoes, value, StringComparison.Ordinal)) { return; }
                observacoes = value;
                OnPropertyChanged(nameof(Observacoes));
            }
        }
        public string FormaPagamento
        {
            get { return formaPagamento; }
            set
            {
                if (string.Equals(formaPagamento, value, StringComparison.Ordinal)) { return; }
                formaPagamento = value;
                OnPropertyChanged(nameof(FormaPagamento));
            }
        }
        public string NumeroCheque
        {
            get { return numeroCheque; }
            set
            {
                if (string.Equals(numeroCheque, value, StringComparison.Ordinal)) { return; }
                numeroCheque = value;
                OnPropertyChanged(nameof(NumeroCheque));
            }
        }
        public string NumeroComprovante
        {
            get { return numeroComprovante; }
            set
            {
                if (string.Equals(numeroComprovante, value, StringComparison.Ordinal)) { return; }
                numeroComprovante = value;
                OnPropertyChanged(nameof(NumeroComprovante));
            }
        }
        public DateTime? DataEmissao
        {
            get { return dataEmissao; }
            set
            {
                // Both operands are DateTime?, so they are compared as objects: two nulls count as
                // equal, while a null against a date counts as a change.
                if (DateTime.Equals(dataEmissao, value)) { return; }
                dataEmissao = value;
                OnPropertyChanged(nameof(DataEmissao));
            }
        }
        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value) { return; }
                idAnoAgricola = value;
                OnPropertyChanged(nameof(IdAnoAgricola));
            }
        }
        public string Origem
        {
            get { return origem; }
            set
            {
                if (string.Equals(origem, value, StringComparison.Ordinal)) { return; }
                origem = value;
                OnPropertyChanged(nameof(Origem));
            }
        }
        public int? IdOrigem
        {
            get { return idOrigem; }
            set
            {
                // The int? values are compared as objects here, so null equals null and null
                // against a number is a change.
                if (int.Equals(idOrigem, value)) { return; }
                idOrigem = value;
                OnPropertyChanged(nameof(IdOrigem));
            }
        }
        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (int.Equals(idUnidadeDeNegocio, value)) { return; }
                idUnidadeDeNegocio = value;
                OnPropertyChanged(nameof(IdUnidadeDeNegocio));
            }
        }
        public int IdMoeda
        {
            get { return idMoeda; }
            set
            {
                if (idMoeda == value) { return; }
                idMoeda = value;
                // Only the moeda cache is dropped below; an already loaded
                // documentoEmMoedaEstrangeira stays cached even though its notification is raised.
                OnPropertyChanged(nameof(DocumentoEmMoedaEstrangeira));
                OnPropertyChanged(nameof(ValorPrincipalEmMoedaEstrangeira));
                OnPropertyChanged(nameof(Moeda));
                OnPropertyChanged(nameof(IdMoeda));
                moeda = null;
            }
        }
        public decimal ValorDaVariacaoCambial
        {
            get { return valorDaVariacaoCambial; }
            set
            {
                if (decimal.Equals(valorDaVariacaoCambial, value)) { return; }
                valorDaVariacaoCambial = value;
                OnPropertyChanged(nameof(ValorDaVariacaoCambial));
            }
        }
        public decimal ValorDaVariacaoCambialDoPrincipalARealizar
        {
            get { return valorDaVariacaoCambialDoPrincipalARealizar; }
            set
            {
                if (decimal.Equals(valorDaVariacaoCambialDoPrincipalARealizar, value)) { return; }
                valorDaVariacaoCambialDoPrincipalARealizar = value;
                // The combined ValorDaVariacaoCambialARealizar depends on both parts, so it is
                // notified as well.
                OnPropertyChanged(nameof(ValorDaVariacaoCambialARealizar));
                OnPropertyChanged(nameof(ValorDaVariacaoCambialDoPrincipalARealizar));
            }
        }
        public decimal ValorDaVariacaoCambialDosJurosARealizar
        {
            get { return valorDaVariacaoCambialDosJurosARealizar; }
            set
            {
                if (decimal.Equals(valorDaVariacaoCambialDosJurosARealizar, value)) { return; }
                valorDaVariacaoCambialDosJurosARealizar = value;
                // Same reason as for the principal part: the combined amount changes with this
                // one.
                OnPropertyChanged(nameof(ValorDaVariacaoCambialARealizar));
                OnPropertyChanged(nameof(ValorDaVariacaoCambialDosJurosARealizar));
            }
        }
        public string FormaDeCobranca
        {
            get { return formaDeCobranca; }
            set
            {
                if (string.Equals(formaDeCobranca, value, StringComparison.Ordinal)) { return; }
                formaDeCobranca = value;
                OnPropertyChanged(nameof(FormaDeCobranca));
            }
        }
        public string Tag1
        {
            get { return tag1; }
            set
            {
                if (string.Equals(tag1, value, StringComparison.Ordinal)) { return; }
                tag1 = value;
                OnPropertyChanged(nameof(Tag1));
            }
        }
        public string Tag2
        {
            get { return tag2; }
            set
            {
                if (string.Equals(tag2, value, StringComparison.Ordinal)) { return; }
                tag2 = value;
                OnPropertyChanged(nameof(Tag2));
            }
        }
        public string CodigoDeBarras
        {
            get { return codigoDeBarras; }
            set
            {
                if (string.Equals(codigoDeBarras, value, StringComparison.Ordinal)) { return; }
                codigoDeBarras = value;
                OnPropertyChanged(nameof(CodigoDeBarras));
            }
        }
        public int? IdContratoDeFinanciamento
        {
            get { return idContratoDeFinanciamento; }
            set
            {
                if (int.Equals(idContratoDeFinanciamento, value)) { return; }
                idContratoDeFinanciamento = value;
                OnPropertyChanged(nameof(ContratoDeFinanciamento));
                OnPropertyChanged(nameof(IdContratoDeFinanciamento));
                // The next ContratoDeFinanciamento read will load the contract for the new id, or
                // return null when the id is cleared.
                contratoDeFinanciamento = null;
            }
        }
        public int? CodigoDoTipoDeDocumento
        {
            get { return codigoDoTipoDeDocumento; }
            set
            {
                if (int.Equals(codigoDoTipoDeDocumento, value)) { return; }
                codigoDoTipoDeDocumento = value;
                OnPropertyChanged(nameof(CodigoDoTipoDeDocumento));
            }
        }
        public string HistoricoLCDPR
        {
            get { return historicoLCDPR; }
            set
            {
                if (string.Equals(historicoLCDPR, value, StringComparison.Ordinal)) { return; }
                historicoLCDPR = value;
                OnPropertyChanged(nameof(HistoricoLCDPR));
            }
        }
        public int? IdNotaDeDebito
        {
            get { return idNotaDeDebito; }
            set
            {
                if (int.Equals(idNotaDeDebito, value)) { return; }
                idNotaDeDebito = value;
                OnPropertyChanged(nameof(IdNotaDeDebito));
            }
        }

        public decimal SaldoAPagar
        {
            get
            {
                // Reading this loads Pagamentos on first use. Example: Valor 1000 with payments of
                // 300 and 200 gives 500; with no payments the balance is the whole Valor.
                return Valor - Pagamentos.Sum(p => p.ValorPago);
            }
        }
        public decimal ValorDaVariacaoCambialARealizar
        {
            // Derived only from the two stored parts, so it is never out of step with them.
            get { return ValorDaVariacaoCambialDoPrincipalARealizar + ValorDaVariacaoCambialDosJurosARealizar; }
        }
        public ClienteFornecedorBO Fornecedor
        {
            get
            {
                if (fornecedor == null)
                {
                    // Loads on first read after a reset; a supplier that cannot be found throws
                    // with its id instead of leaving the cache null.
                    fornecedor = repositorio.ClientesFornecedores.Consulta(idFornecedor);
                    if (fornecedor == null) { throw new Exception(string.Format("Fornecedor {0} não encontrado!", idFornecedor)); }
                    // Gives the loaded supplier this title's repository only when it has none of
                    // its own.
                    fornecedor.Repositorio = fornecedor.Repositorio ?? repositorio;
                }
                return fornecedor;
            }
        }
        public EmpresaBO Empresa
        {
            get
            {
                if (empresa == null)
                {
                    // Unlike the other lazy getters, this one checks for a missing repository and
                    // reports it with its own message.
                    if (repositorio == null) { throw new Exception("Repositorio não disponível!"); }
                    empresa = repositorio.Empresas.ConsultaEmpresa(idEmpresa);
                    if (empresa == null) { throw new Exception("Empresa não encontrada!"); }
                    empresa.Repositorio = empresa.Repositorio ?? repositorio;
                }
                return empresa;
            }
        }
        public DocumentoEmMoedaEstrangeiraBO DocumentoEmMoedaEstrangeira
        {
            get
            {
                if (documentoEmMoedaEstrangeira == null)
                {
                    // IdMoeda 1 short-circuits to null. A null result is not cached, so every read
                    // while no document exists repeats these checks and the query.
                    if (IdMoeda == 1) { return null; }
                    // An unsaved title (Id 0) has no stored document to look up.
                    if (Id == 0) { return null; }
                    documentoEmMoedaEstrangeira = repositorio.DocumentosEmMoedaEstrangeira.Consulta("Conta a Pagar", Id);
                    if (documentoEmMoedaEstrangeira != null)
                    {
                        documentoEmMoedaEstrangeira.Repositorio = documentoEmMoedaEstrangeira?.Repositorio ?? repositorio;
                    }
                }
                return documentoEmMoedaEstrangeira;
            }
        }
        public ContratoDeFinanciamentoBO ContratoDeFinanciamento
        {
            get
            {
                if (contratoDeFinanciamento == null)
                {
                    if (!idContratoDeFinanciamento.HasValue) { return null; }
                    contratoDeFinanciamento = repositorio.ContratosDeFinanciamento.ConsultaContrato(idContratoDeFinanciamento.Value);
                    if (contratoDeFinanciamento == null) { throw new Exception(string.Format("Contrato de financiamento {0} não encontrado!", idContratoDeFinanciamento)); }
                    // Here the repository is always overwritten, where the other getters keep one
                    // the object already has.
                    contratoDeFinanciamento.Repositorio = repositorio;
                }
                return contratoDeFinanciamento;
            }
        }
        public MoedaBO Moeda
        {
            get
            {
                if (moeda != null) { return moeda; }
                // Loaded for any idMoeda, including 1; a missing currency throws.
                moeda = repositorio.Moedas.ConsultaMoeda(idMoeda);
                if (moeda == null) { throw new Exception("Moeda não encontrada!"); }
                moeda.Repositorio = moeda.Repositorio ?? repositorio;
                return moeda;
            }
        }
        public List<PagamentoDeTituloBO> Pagamentos
        {
            get
            {
                if (pagamentos != null) { return pagamentos; }
                pagamentos = repositorio.PagamentosDeTitulos.ListaPagamentosDoTitulo(Id);
                // The list is cached before being passed to repositorio.Associa, and that same
                // instance is returned on later reads.
                repositorio.Associa(pagamentos);
                return pagamentos;
            }
        }
        public List<IntegracaoDeNotaFiscalDeFornecedorBO> IntegracoesDeNotasFiscais
        {
            get
            {
                if (integracoesDeNotasFiscais != null) { return integracoesDeNotasFiscais; }
                // ToList copies the query result into the List that is cached.
                integracoesDeNotasFiscais = repositorio.IntegracoesDeNotasFiscaisDeFornecedores.ListaIntegracoesDaContaAPagar(Id).ToList();
                repositorio.Associa(integracoesDeNotasFiscais);
                return integracoesDeNotasFiscais;
            }
        }

        public void Atualiza(CompensacaoDeContasAPagarDTO.Baixa baixa)
        {
            // Fine, other additions, discounts and paid interest accumulate across successive
            // partial settlements. The interest provision shrinks by the amount the settlement
            // writes off.
            ValorDaMulta += baixa.ValorDaMulta;
            ValorDeOutrosAcrescimos += baixa.ValorDeOutrosAcrescimos;
            ValorDosDescontos += baixa.ValorDosDescontos;
            ValorDosJurosPagos += baixa.ValorDosJuros;
            ValorDosJurosProvisionados -= baixa.ValorBaixaProvisaoJuros;

            // The settlement's variation is adopted only while the title carries none. An existing
            // nonzero value is kept as it is.
            if (ValorDaVariacaoCambial == 0 && baixa.ValorDaVariacaoCambial != 0) { ValorDaVariacaoCambial = baixa.ValorDaVariacaoCambial; }

            // Example: principal 1000 with provision 50; a settlement with interest 20, fine 10
            // and provision write-off 50 leaves provision 0. Valor becomes 1000 + 20 + 10 = 1030.
            Valor = ValorPrincipal - ValorDosDescontos + ValorDosJurosProvisionados + ValorDosJurosPagos + ValorDaMulta + ValorDeOutrosAcrescimos
                    + ValorDaVariacaoCambial;
        }
        public void Atualiza(TributoSobreFolhaBO tributo)
        {
            // Fills the title from a payroll tax; the LCDPR document type is the FolhaPgto code.
            CodigoDoTipoDeDocumento = TipoDeDocumentoLCDPRVO.FolhaPgto.Codigo;
            DataEmissao = tributo.DataDeLancamento;
            DataFluxoDeCaixa = tributo.DataDeVencimento;
            DataVencimento = tributo.DataDeVencimento;
            // Same boleto form that AtualizaCodigoDeBarras enforces.
            FormaDeCobranca = "Boleto";
            IdAnoAgricola = tributo.AnoAgricola.Id;
            IdEmpresa = tributo.IdEmpresa;
            // The supplier comes from the system parameter ID_FORNECEDOR_TRIBUTO_SOBRE_FOLHA, not
            // from the tax object.
            IdFornecedor = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("ID_FORNECEDOR_TRIBUTO_SOBRE_FOLHA");
            // These titles are always set to currency id 1, which makes
            // DocumentoEmMoedaEstrangeira return null.
            IdMoeda = 1;
            // {0:00} pads the month to two digits, so month 3 is written as 03.
            Observacoes = string.Format("TRIBUTOS S/FOLHA DE PGTO REF. {0:00}/{1}", tributo.MesDeCompetencia, tributo.AnoDeCompetencia);
            IdOrigem = tributo.Id;
            Origem = "Tributo Sobre Folha";
            Tipo = "Titulo";
            // Valor is the tax value plus the extras the title already holds minus its discounts.
            // ValorPrincipal is assigned only afterwards, so this sum never reads the old
            // principal.
            Valor = tributo.Valor + ValorDosJurosPagos + ValorDosJurosProvisionados + ValorDaMulta + ValorDaVariacaoCambial + ValorDeOutrosAcrescimos
                    - ValorDosDescontos;
            ValorPrincipal = tributo.Valor;
        }
        /// <summary>
        /// Copies every persisted field from the entity, including TimeStamp. Valor is taken as
        /// stored instead of being recalculated from its parts.
        /// </summary>
        public void Atualiza(Domain.entity.ContaAPagar contaAPagar)
        {
            CodigoDeBarras = contaAPagar.CodigoDeBarras;
            CodigoDoTipoDeDocumento = contaAPagar.CodigoDoTipoDeDocumento;
            DataEmissao = contaAPagar.DataEmissao;
            DataFluxoDeCaixa = contaAPagar.DataFluxoDeCaixa;
            DataVencimento = contaAPagar.DataVencimento;
            FormaDeCobranca = contaAPagar.FormaDeCobranca;
            FormaPagamento = contaAPagar.FormaPagamento;
            HistoricoLCDPR = contaAPagar.HistoricoLCDPR;
            IdAnoAgricola = contaAPagar.IdAnoAgricola;
            IdContratoDeFinanciamento = contaAPagar.IdContratoDeFinanciamento;
            // Assigning the ids through the setters clears the company, supplier, currency and
            // contract caches whenever the ids differ from the current ones.
            IdEmpresa = contaAPagar.IdEmpresa;
            IdFornecedor = contaAPagar.IdFornecedor;
            IdMoeda = contaAPagar.IdMoeda;
            IdNotaDeDebito = contaAPagar.IdNotaDeDebito;
            IdOrigem = contaAPagar.IdOrigem;
            IdUnidadeDeNegocio = contaAPagar.IdUnidadeDeNegocio;
            NumeroCheque = contaAPagar.NumeroCheque;
            NumeroComprovante = contaAPagar.NumeroComprovante;
            NumeroDoPedido = contaAPagar.NumeroDoPedido;
            NumeroDocumento = contaAPagar.NumeroDocumento;
            NumeroParcela = contaAPagar.NumeroParcela;
            Observacoes = contaAPagar.Observacoes;
            Origem = contaAPagar.Origem;
            Tag1 = contaAPagar.Tag1;
            Tag2 = contaAPagar.Tag2;
            TimeStamp = contaAPagar.TimeStamp;
            Tipo = contaAPagar.Tipo;
            Valor = contaAPagar.Valor;
            ValorDaMulta = contaAPagar.ValorDaMulta;
            ValorDaVariacaoCambial = contaAPagar.ValorDaVariacaoCambial;
            ValorDeOutrosAcrescimos = contaAPagar.ValorDeOutrosAcrescimos;
            ValorDosDescontos = contaAPagar.ValorDosDescontos;
            ValorDosJurosPagos = contaAPagar.ValorDosJurosPagos;
            ValorDosJurosProvisionados = contaAPagar.ValorDosJurosProvisionados;
            ValorPrincipal = contaAPagar.ValorPrincipal;
        }
        public void AtualizaDocumentoEmMoedaEstrangeira(decimal taxaDeCambioInicial)
        {
            // A document whose exchange is fixed is left untouched, including its initial rate and
            // amounts.
            if (DocumentoEmMoedaEstrangeira != null && DocumentoEmMoedaEstrangeira.IsCambioFixado) { return; }
            // When no document exists, a new one starts with the currency's latest quote as its
            // final rate and date, or 1 and today when there is no quote. The getter then returns
            // this instance because the field is set.
            if (DocumentoEmMoedaEstrangeira == null)
            {
                documentoEmMoedaEstrangeira = new DocumentoEmMoedaEstrangeiraBO()
                {
                    TipoDeDocumento = "Conta a Pagar",
                    IdMoeda = IdMoeda,
                    IdDocumento = Id,
                    IdSituacaoDoCambio = SituacaoDeCambioVO.EmAberto.Id,
                    DataDoCambioFinal = Moeda.UltimoValor?.Data ?? DateTime.Today,
                    TaxaDeCambioFinal = Moeda.UltimoValor?.ValorVenda ?? 1m
                };
            }
            // DataEmissao.Value throws InvalidOperationException when the issue date is null.
            DocumentoEmMoedaEstrangeira.DataDoCambioInicial = DataEmissao.Value;
            DocumentoEmMoedaEstrangeira.TaxaDeCambioInicial = taxaDeCambioInicial;
            DocumentoEmMoedaEstrangeira.ValorPrincipal = ValorPrincipal;
            DocumentoEmMoedaEstrangeira.ValorDosJuros = ValorDosJurosProvisionados;
            // Calcula runs only after the initial date, initial rate, principal and interest have
            // all been set.
            DocumentoEmMoedaEstrangeira.Calcula();
        }
        public void AtualizaCodigoDeBarras(string codigoDeBarras)
        {
            CodigoDeBarras = codigoDeBarras;
            // Any form other than the two boleto forms is switched to plain Boleto, since a bar
            // code was supplied.
            if (FormaDeCobranca != "Boleto" && FormaDeCobranca != "Boleto instr. cart.") { FormaDeCobranca = "Boleto"; }
        }
        public void AlteraDataDeVencimento(DateTime dataDeVencimento)
        {
            // Comparing with a null DataEmissao yields false, so a title without an issue date
            // accepts any due date.
            if (dataDeVencimento < DataEmissao) { throw new Exception("Vencimento inferior à data de emissão!"); }
            DataVencimento = dataDeVencimento;
            // Here the cash-flow date always follows the new due date, unlike the
            // AlteracaoDeVencimentoDTO overload.
            DataFluxoDeCaixa = dataDeVencimento;
        }
        public void AlteraDataDeVencimento(AlteracaoDeVencimentoDTO alteracao)
        {
            // The change is refused unless the caller's original due date matches the current one.
            if (DataVencimento != alteracao.DataVencimentOriginal) { throw new Exception("A data de vencimento original não confere!"); }
            DataVencimento = alteracao.DataVencimentoProposta;
            // The cash-flow date moves when it equalled the old due date or would fall before the
            // new one. Example: old due day 10, cash flow day 15, proposal day 12 keeps day 15; a
            // proposal of day 20 moves it to 20.
            DataFluxoDeCaixa = DataFluxoDeCaixa == alteracao.DataVencimentOriginal || DataFluxoDeCaixa < alteracao.DataVencimentoProposta
                                 ? alteracao.DataVencimentoProposta
                                 : DataFluxoDeCaixa;
        }
        public void AlteraDataDoFluxoDeCaixa(DateTime dataDoFluxoDeCaixa)
        {
            // As in AlteraDataDeVencimento, a null DataEmissao makes this test false and any date
            // is accepted.
            if (dataDoFluxoDeCaixa < DataEmissao) { throw new Exception("Data do fluxo de caixa inferior à data de emissão!"); }
            DataFluxoDeCaixa = dataDoFluxoDeCaixa;
        }
        public void AjustaProvisaoDeJuros(decimal valorDoAjuste)
        {
            // Example: provision 30 with an adjustment of -40 would give -10 and throws; -20
            // leaves 10.
            if (ValorDosJurosProvisionados + valorDoAjuste < 0) { throw new Exception("Provisão de juros negativa!"); }
            ValorDosJurosProvisionados += valorDoAjuste;
            // Valor moves by the same amount, keeping it in line with its parts without a full
            // recalculation.
            Valor += valorDoAjuste;
        }
        public LancamentoContabilBO ContabilizaProvisaoDeJuros(int idContaDebito)
        {
            // Reuses the stored ProvisaoDeJuros entry for this title when one exists, so repeated
            // calls rewrite one entry instead of adding another. All its debit and credit lines
            // are removed before rebuilding.
            var lancamento = Repositorio.LancamentosContabeis.Consulta("ProvisaoDeJuros", Id) ?? new LancamentoContabilBO();
            lancamento.RemovePartidas(lancamento.Debitos);
            lancamento.RemovePartidas(lancamento.Creditos);
            lancamento.Origem = "ProvisaoDeJuros";
            lancamento.IdOrigem = Id;
            // DataEmissao.Value throws when the issue date is null.
            lancamento.DataReferencia = DataEmissao.Value;
            lancamento.Historico = string.Format("PROVISÃO DE JUROS A PAGAR A {0} VENCIMENTO {1:dd/MM/yyyy}", Fornecedor.Nome, DataVencimento);
            lancamento.IdAnoAgricola = IdAnoAgricola;
            lancamento.IdEmpresa = IdEmpresa;
            // The entry is flagged as a forecast exactly when the title's Tipo is Previsao.
            lancamento.IsPrevisao = (Tipo == "Previsao");
            lancamento.NumeroDocumento = NumeroDocumento;
            lancamento.Valor = ValorDosJurosProvisionados;
            // One debit line carries the whole provision on the account chosen by the caller.
            var partida = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = idContaDebito,
                ValorDebito = ValorDosJurosProvisionados
            };
            lancamento.AdicionaPartida(partida);
            // ProvisoesContabeis throws when the repository returns no list. If the provisions sum
            // to zero while the list is not empty, the division below throws
            // DivideByZeroException.
            var somaDosCreditos = ProvisoesContabeis.Sum(p => p.Valor);
            foreach (var credito in ProvisoesContabeis)
            {
                // Each credit takes its provision's share of the total. Example: provisions 100
                // and 200 split an interest of 90 into 30.00 and 60.00; three equal provisions
                // split 100 into 33.33 each, totalling 99.99.
                var rateio = credito.Valor / somaDosCreditos;
                partida = new LancamentoContabilBO.Partida()
                {
                    ValorCredito = decimal.Round(ValorDosJurosProvisionados * rateio, 2),
                    IdContaContabil = credito.IdContaContabil,
                    IdCentroDeCustos = credito.IdCentroDeCusto,
                    IdUnidadeDeNegocios = credito.IdUnidadeDeNegocio,
                    IdClienteFornecedor = IdFornecedor
                };
                lancamento.AdicionaPartida(partida);
            }
            // AjustaCreditos receives the exact provision total after the per-line rounding above.
            lancamento.AjustaCreditos(ValorDosJurosProvisionados);
            return lancamento;
        }
        public LancamentoContabilBO ContabilizaProvisaoDeJuros(ClassificacaoContabilDTO classificacaoDoDebito)
        {
            var lancamento = Repositorio.LancamentosContabeis.Consulta("ProvisaoDeJuros", Id) ?? new LancamentoContabilBO();
            // The previous debit lines are captured before removal so the loop can reuse them by
            // position. The i-th classification item updates the i-th old line, and any extra
            // items get new lines.
            var creditosExistentes = lancamento.Debitos.ToList();
            lancamento.RemovePartidas(lancamento.Debitos);
            lancamento.RemovePartidas(lancamento.Creditos);
            lancamento.Origem = "ProvisaoDeJuros";
            lancamento.IdOrigem = Id;
            lancamento.DataReferencia = DataEmissao.Value;
            lancamento.Historico = string.Format("PROVISÃO DE JUROS A PAGAR A {0} VENCIMENTO {1:dd/MM/yyyy}", Fornecedor.Nome, DataVencimento);
            lancamento.IdAnoAgricola = IdAnoAgricola;
            lancamento.IdEmpresa = IdEmpresa;
            lancamento.IsPrevisao = (Tipo == "Previsao");
            lancamento.NumeroDocumento = NumeroDocumento;
            lancamento.Valor = ValorDosJurosProvisionados;
            for (var i = 0; i < classificacaoDoDebito.Itens.Count; i++)
            {
                var item = classificacaoDoDebito.Itens[i];
                // Each item's share of classificacaoDoDebito.ValorTotal splits the provision. A
                // zero total throws DivideByZeroException, and a null IdContaContabil makes .Value
                // throw.
                var rateio = item.Valor / classificacaoDoDebito.ValorTotal;
                var debitoExistente = creditosExistentes.Count > i ? creditosExistentes[i] : new LancamentoContabilBO.Partida();
                debitoExistente.IdContaContabil = item.IdContaContabil.Value;
                debitoExistente.IdCentroDeCustos = item.IdCentroDeCustos;
                debitoExistente.IdUnidadeDeNegocios = item.IdUnidadeDeNegocio;
                debitoExistente.IdClienteFornecedor = item.IdClienteFornecedor;
                debitoExistente.IdImovelRural = item.IdImovelRural;
                debitoExistente.ValorDebito = decimal.Round(ValorDosJurosProvisionados * rateio, 2);
                lancamento.AdicionaPartida(debitoExistente);
            }
            // AjustaDebitos receives the exact provision total after the rounded debit shares.
            lancamento.AjustaDebitos(ValorDosJurosProvisionados);
            // Credits are built exactly as in the overload that takes a single debit account.
            var somaDosCreditos = ProvisoesContabeis.Sum(p => p.Valor);
            foreach (var credito in ProvisoesContabeis)
            {
                var rateio = credito.Valor / somaDosCreditos;
                var partida = new LancamentoContabilBO.Partida()
                {
                    ValorCredito = decimal.Round(ValorDosJurosProvisionados * rateio, 2),
                    IdContaContabil = credito.IdContaContabil,
                    IdCentroDeCustos = credito.IdCentroDeCusto,
                    IdUnidadeDeNegocios = credito.IdUnidadeDeNegocio,
                    IdClienteFornecedor = IdFornecedor
                };
                lancamento.AdicionaPartida(partida);
            }
            lancamento.AjustaCreditos(ValorDosJurosProvisionados);
            return lancamento;
        }
        public LancamentoContabilBO ContabilizaVariacaoCambialARealizar()
        {
            // Only the variation not already carried by payments is booked. Example: 150 on the
            // title and 50 on its payments leaves 100.
            var variacao = ValorDaVariacaoCambial - Pagamentos.Sum(p => p.ValorDaVariacaoCambial);
            // No entry is produced when nothing remains to realize.
            if (variacao == 0m) { return null; }
            // A positive amount uses the expenses-to-realize account and a negative one the
            // revenues-to-realize account.
            var conta = variacao > 0m
                          ? repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL")
                          : repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL");
            if (conta == null) { throw new Exception("Conta contábil de variação cambial a realizar não encontrada!"); }
            // The principal's provision is the one whose value equals ValorPrincipal, failing that
            // the one with the largest value. On an empty list Max throws
            // InvalidOperationException.
            var provisao = ProvisoesContabeis.FirstOrDefault(p => p.Valor == ValorPrincipal);
            if (provisao == null)
            {
                var maiorCredito = ProvisoesContabeis.Max(p => p.Valor);
                provisao = ProvisoesContabeis.First(p => p.Valor == maiorCredito);
            }
            if (provisao == null) { throw new Exception("Crédito do valor principal não encontrado!"); }
            // Dated today, with the absolute variation as the entry's total.
            var lancamento = new LancamentoContabilBO()
            {
                DataReferencia = DateTime.Today,
                Historico = "VARIAÇÃO CAMBIAL A REALIZAR REF.CONTA A PAGAR A " + Fornecedor.Nome + " " + NumeroDocumento,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = IdEmpresa,
                IdOrigem = Id,
                NumeroDocumento = NumeroDocumento,
                Origem = "Variação cambial de conta a pagar",
                Valor = variacao > 0 ? variacao : -variacao
            };
            // A positive variation debits the to-realize account and credits the provision's
            // account for the supplier; a negative one swaps the sides. The amounts are always
            // positive.
            var partida = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = conta.Id,
                ValorCredito = variacao < 0 ? (decimal?)-variacao : null,
                ValorDebito = variacao > 0 ? (decimal?)variacao : null,
            };
            lancamento.AdicionaPartida(partida);
            partida = new LancamentoContabilBO.Partida()
            {
                IdClienteFornecedor = IdFornecedor,
                IdContaContabil = provisao.IdContaContabil,
                ValorCredito = variacao > 0 ? (decimal?)variacao : null,
                ValorDebito = variacao < 0 ? (decimal?)-variacao : null
            };
            lancamento.AdicionaPartida(partida);
            return lancamento;
        }

        public void CancelaPagamento(PagamentoDeTituloBO pagamento)
        {
            // A payment whose principal equals the title's principal is treated as having carried
            // all the extras, so they are zeroed instead of subtracted.
            if (ValorPrincipal == pagamento.ValorPrincipal)
            {
                ValorDosDescontos = 0m;
                ValorDaMulta = 0m;
                ValorDosJurosPagos = 0m;
                ValorDeOutrosAcrescimos = 0m;
                ValorDosJurosProvisionados += pagamento.ValorBaixaProvisaoJuros;
            }
            else
            {
                // For a partial payment only that payment's own extras are taken back.
                ValorDosDescontos -= pagamento.ValorDosDescontos;
                ValorDaMulta -= pagamento.ValorDaMulta;
                ValorDosJurosPagos -= pagamento.ValorDosJuros;
                ValorDeOutrosAcrescimos -= pagamento.ValorDeOutrosAcrescimos;
                // In both branches the interest provision the payment wrote off is restored.
                ValorDosJurosProvisionados += pagamento.ValorBaixaProvisaoJuros;
            }
            // Example: principal 1000, extras back to 0, provision 50 restored and variation 20
            // gives Valor 1070.
            Valor = ValorPrincipal - ValorDosDescontos + ValorDaMulta + ValorDosJurosPagos + ValorDosJurosProvisionados + ValorDeOutrosAcrescimos
                    + ValorDaVariacaoCambial;
        }
        public void Consolida(IEnumerable<ContaAPagarBO> contasAPagar)
        {
            // Each given title's amounts are added here and then zeroed on that title, so the
            // totals move rather than copy. Valor is summed as stored, not recomputed, and an
            // empty sequence changes nothing.
            foreach (var conta in contasAPagar)
            {
                Valor += conta.Valor;
                ValorDaMulta += conta.ValorDaMulta;
                ValorDaVariacaoCambial += conta.ValorDaVariacaoCambial;
                ValorDeOutrosAcrescimos += conta.ValorDeOutrosAcrescimos;
                ValorDosDescontos += conta.ValorDosDescontos;
                ValorDosJurosPagos += conta.ValorDosJurosPagos;
                ValorDosJurosProvisionados += conta.ValorDosJurosProvisionados;
                ValorPrincipal += conta.ValorPrincipal;
                conta.Valor = 0m;
                conta.ValorDaMulta = 0m;
                conta.ValorDaVariacaoCambial = 0m;
                conta.ValorDeOutrosAcrescimos = 0m;
                conta.ValorDosDescontos = 0m;
                conta.ValorDosJurosPagos = 0m;
                conta.ValorDosJurosProvisionados = 0m;
                conta.ValorPrincipal = 0m;
            }
        }
        public void CriaDocumentoEmMoedaEstrangeira(DocumentoEmMoedaEstrangeiraDTO documentoDTO, decimal valorPrincipal, decimal valorDosJurosProvisionados)
        {
            // Principal and interest come from the parameters; every other figure, including the
            // rates and situation, comes from the DTO.
            documentoEmMoedaEstrangeira = new DocumentoEmMoedaEstrangeiraBO()
            {
                TipoDeDocumento = "Conta a Pagar",
                ValorPrincipal = valorPrincipal,
                ValorDosJuros = valorDosJurosProvisionados,
                DataDoCambioFinal = documentoDTO.DataDoCambioFinal,
                DataDoCambioInicial = documentoDTO.DataDoCambioInicial,
                IdDocumento = documentoDTO.IdDocumento,
                IdMoeda = documentoDTO.IdMoeda,
                IdSituacaoDoCambio = documentoDTO.SituacaoDoCambio.Id,
                TaxaDeCambioFinal = documentoDTO.TaxaDeCambioFinal,
                TaxaDeCambioInicial = documentoDTO.TaxaDeCambioInicial,
                TimeStamp = documentoDTO.TimeStamp,
                ValorDaVariacaoCambialDoPrincipal = documentoDTO.ValorDaVariacaoCambialDoPrincipal,
                ValorDaVariacaoCambialDosJuros = documentoDTO.ValorDaVariacaoCambialDosJuros,
                ValorDaVariacaoCambialTotal = documentoDTO.ValorDaVariacaoCambialTotal,
                ValorDosJurosAoCambioFinal = documentoDTO.ValorDosJurosAoCambioFinal,
                ValorDosJurosAoCambioInicial = documentoDTO.ValorDosJurosAoCambioInicial,
                ValorPrincipalAoCambioFinal = documentoDTO.ValorPrincipalAoCambioFinal,
                ValorPrincipalAoCambioInicial = documentoDTO.ValorPrincipalAoCambioInicial,
                ValorTotal = documentoDTO.ValorTotal,
                ValorTotalAoCambioFinal = documentoDTO.ValorTotalAoCambioFinal,
                ValorTotalAoCambioInicial = documentoDTO.ValorTotalAoCambioInicial
            };
            // Calcula runs once every input has been copied.
            documentoEmMoedaEstrangeira.Calcula();
            // Subscribes the document to this title's PropertyChanged, so later property changes
            // here reach its OrigemChanged handler. Each call adds a subscription, and an earlier
            // document's subscription is not removed.
            PropertyChanged += documentoEmMoedaEstrangeira.OrigemChanged;
        }
        public LancamentoContabilBO AtualizaVariacaoCambialARealizar(DateTime dataDeReferencia, decimal taxaDeCambio, LancamentoContabilBO provisaoVcOriginal)
        {
            // DocumentoEmMoedaEstrangeira must exist here; a null document throws
            // NullReferenceException on this first access.
            DocumentoEmMoedaEstrangeira.TaxaDeCambioFinal = taxaDeCambio;
            DocumentoEmMoedaEstrangeira.DataDoCambioFinal = dataDeReferencia;
            DocumentoEmMoedaEstrangeira.Calcula();
            // Variation per foreign unit. Example: rates 5.00 to 5.20 give 0.20, and with
            // principal 1000 of which 400 is paid, the principal part is 600 × 0.20 = 120.00.
            var variacaoCambial = DocumentoEmMoedaEstrangeira.TaxaDeCambioFinal - DocumentoEmMoedaEstrangeira.TaxaDeCambioInicial;
            var valorDoPrincipal = DocumentoEmMoedaEstrangeira.ValorPrincipal - ValorPrincipalEmMoedaEstrangeiraPago;
            // Interest counts only while no foreign-currency interest has been paid. After any
            // such payment its variation to realize is zero.
            var valorDosJuros = ValorDosJurosEmMoedaEstrangeiraPago > 0 ? 0 : DocumentoEmMoedaEstrangeira.ValorDosJuros;
            ValorDaVariacaoCambialDoPrincipalARealizar = decimal.Round(valorDoPrincipal * variacaoCambial, 2);
            ValorDaVariacaoCambialDosJurosARealizar = decimal.Round(valorDosJuros * variacaoCambial, 2);
            // Example: 120.00 principal plus 10.00 interest to realize and 30 already paid gives a
            // total variation of 160.
            ValorDaVariacaoCambial = ValorDaVariacaoCambialPaga + ValorDaVariacaoCambialARealizar;
            // Valor is rebuilt so that it includes the new variation.
            Valor = ValorPrincipal + ValorDaMulta + ValorDosJurosPagos + ValorDosJurosProvisionados + ValorDeOutrosAcrescimos - ValorDosDescontos
                    + ValorDaVariacaoCambial;
            // Both accounts are looked up and validated before the Previsao check, so a forecast
            // still fails when either parameter is missing. A forecast returns null only after its
            // amounts above were updated.
            var contaDespesasARealizar = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL");
            if (contaDespesasARealizar == null) { throw new Exception("Conta contábil de despesas de variação cambial a realizar não encontrada!"); }
            contaDespesasARealizar.Repositorio = contaDespesasARealizar.Repositorio ?? repositorio;
            var contaReceitasARealizar = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL");
            if (contaReceitasARealizar == null) { throw new Exception("Conta contábil de receitas de variação cambial a realizar não encontrada!"); }
            contaReceitasARealizar.Repositorio = contaReceitasARealizar.Repositorio ?? repositorio;
            if (Tipo == "Previsao") { return null; }
            if (provisaoVcOriginal != null)
            {
                // With CONTABILIZAR_PROVISOES_DE_JUROS_A_PAGAR on, the whole variation is booked;
                // otherwise only the principal part is.
                var valorVc = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("CONTABILIZAR_PROVISOES_DE_JUROS_A_PAGAR")
                                ? ValorDaVariacaoCambialARealizar
                                : ValorDaVariacaoCambialDoPrincipalARealizar;
                provisaoVcOriginal.DataReferencia = DateTime.Today;
                provisaoVcOriginal.Valor = Math.Abs(valorVc);
                var partidaFornecedor = provisaoVcOriginal.Partidas.FirstOrDefault(p => p.IdClienteFornecedor == IdFornecedor);
                if (partidaFornecedor == null) { throw new Exception(string.Format("Partida do fornecedor da conta a pagar {0} não encontrada!", Id)); }
                // The direction follows the sign of the combined ValorDaVariacaoCambialARealizar
                // even when valorVc is the principal part alone. Zero falls into the else branch.
                if (ValorDaVariacaoCambialARealizar > 0)
                {
                    partidaFornecedor.ValorCredito = Math.Abs(valorVc);
                    partidaFornecedor.ValorDebito = null;
                }
                else
                {
                    partidaFornecedor.ValorCredito = null;
                    partidaFornecedor.ValorDebito = Math.Abs(valorVc);
                }
                // The variation line is identified as the one with no supplier, meaning a null or
                // 0 IdClienteFornecedor.
                var partidaVariacaoCambialARealizar = provisaoVcOriginal.Partidas.FirstOrDefault(p => p.IdClienteFornecedor == null || p.IdClienteFornecedor == 0);
                if (partidaVariacaoCambialARealizar == null)
                {
                    throw new Exception(string.Format("Partida da variação cambial da conta a pagar {0} não encontrada!", Id));
                }
                if (ValorDaVariacaoCambialARealizar > 0)
                {
                    partidaVariacaoCambialARealizar.IdContaContabil = contaDespesasARealizar.Id;
                    partidaVariacaoCambialARealizar.ValorCredito = null;
                    partidaVariacaoCambialARealizar.ValorDebito = Math.Abs(valorVc);
                }
                else
                {
                    partidaVariacaoCambialARealizar.IdContaContabil = contaReceitasARealizar.Id;
                    partidaVariacaoCambialARealizar.ValorCredito = Math.Abs(valorVc);
                    partidaVariacaoCambialARealizar.ValorDebito = null;
                }
                // The given entry is changed in place, redated to today and returned.
                return provisaoVcOriginal;
            }
            else
            {
                // Without a given entry, the entry of the largest provision supplies the supplier
                // account. No provisions, an id of 0, a missing entry, or one dated today or later
                // all yield null.
                var idLancamentoOriginal = ProvisoesContabeis.Any() ? ProvisoesContabeis.OrderByDescending(p => p.Valor).First().IdLancamento : 0;
                if (idLancamentoOriginal == 0) { return null; }
                var lancamentoOriginal = repositorio.LancamentosContabeis.Consulta(idLancamentoOriginal);
                if (lancamentoOriginal == null) { return null; }
                if (lancamentoOriginal.DataReferencia >= DateTime.Today) { return null; }
                lancamentoOriginal.Repositorio = lancamentoOriginal.Repositorio ?? repositorio;
                // The first credit line with a supplier gives the account that the new supplier
                // line will use.
                var partidaFornecedor = lancamentoOriginal.Creditos.FirstOrDefault(p => p.IdClienteFornecedor > 0);
                var valorVc = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("CONTABILIZAR_PROVISOES_DE_JUROS_A_PAGAR")
                                ? ValorDaVariacaoCambialARealizar
                                : ValorDaVariacaoCambialDoPrincipalARealizar;
                // A new entry dated today, built the same way as in
                // ContabilizaVariacaoCambialARealizar but using valorVc.
                var lancamento = new LancamentoContabilBO()
                {
                    DataReferencia = DateTime.Today,
                    Historico = "VARIAÇÃO CAMBIAL A REALIZAR REF.CONTA A PAGAR A " + Fornecedor.Nome + " " + NumeroDocumento,
                    IdAnoAgricola = IdAnoAgricola,
                    IdEmpresa = IdEmpresa,
                    IdOrigem = Id,
                    NumeroDocumento = NumeroDocumento,
                    Origem = "Variação cambial de conta a pagar",
                    Repositorio = repositorio,
                    Valor = Math.Abs(valorVc)
                };
                // When valorVc is zero, both lines get neither debit nor credit, and this line
                // uses the revenues account.
                var partida = new LancamentoContabilBO.Partida()
                {
                    IdContaContabil = valorVc > 0 ? contaDespesasARealizar.Id : contaReceitasARealizar.Id,
                    ValorCredito = valorVc < 0 ? (decimal?)Math.Abs(valorVc) : null,
                    ValorDebito = valorVc > 0 ? (decimal?)Math.Abs(valorVc) : null,
                };
                lancamento.AdicionaPartida(partida);
                partida = new LancamentoContabilBO.Partida()
                {
                    IdClienteFornecedor = IdFornecedor,
                    ValorCredito = valorVc > 0 ? (decimal?)Math.Abs(valorVc) : null,
                    ValorDebito = valorVc < 0 ? (decimal?)Math.Abs(valorVc) : null
                };
                // Supplier account fallback order: the original entry's supplier line, then the
                // contract's credit account, then the supplier's own account, then the
                // CONTA_CONTABIL_FORNECEDORES parameter, and finally 0.
                if (partidaFornecedor != null) { partida.IdContaContabil = partidaFornecedor.IdContaContabil; }
                else if (ContratoDeFinanciamento?.IdContaCredito.HasValue == true) { partida.IdContaContabil = ContratoDeFinanciamento.IdContaCredito.Value; }
                else if (Fornecedor?.IdContaFornecedor.HasValue == true) { partida.IdContaContabil = Fornecedor.IdContaFornecedor.Value; }
                else { partida.IdContaContabil = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_FORNECEDORES")?.Id ?? 0; }
                lancamento.AdicionaPartida(partida);
                return lancamento;
            }
        }
    }
}
