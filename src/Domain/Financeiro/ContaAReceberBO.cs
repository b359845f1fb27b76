/*
 * Models a receivable title that keeps its amounts split into parts already received and parts
 * still to receive, and recomputes its totals whenever one of them changes. Every tracked monetary
 * setter calls CalculaValores, so Valor, ValorRecebido and SaldoAReceber stay in step with the
 * parts. Related records (company, client, business unit, invoice, receipts, accounting entry) are
 * loaded lazily through the inherited repositorio and cached in private fields; changing an Id
 * clears the matching cache. Receipts flow in through Baixa or Atualiza, ContabilizaBaixa builds
 * the accounting entry for one receipt from the title's provision entry, and GeraBoletoBancario
 * turns the open balance into a bank slip.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Vendas;
using Infra;
using Infra.TypeExtension;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Domain.Financeiro
{
    /// <summary>
    /// Every component pair follows the same rule: the total of a component is what was received or
    /// applied plus what is still pending. For example, ValorDaMulta is ValorDaMultaRecebida plus
    /// ValorDaMultaAReceber.
    /// </summary>
    public class ContaAReceberBO : BasicBO
    {
        public string Tipo { get; set; }
        public DateTime DataVencimento { get; set; }
        public DateTime DataFluxoDeCaixa { get; set; }
        private decimal valorPrincipal;
        /// <summary>
        /// Setters of tracked amounts act only when the value really changes, then pass the
        /// affected property names to onPropertyChanged and recompute the totals.
        /// ValorParaRecebimento is named as well because it is computed from ValorPrincipal.
        /// </summary>
        public decimal ValorPrincipal { get { return valorPrincipal; } set { if (valorPrincipal != value) { valorPrincipal = value; onPropertyChanged(Prop.ValorParaRecebimento, Prop.ValorPrincipal); CalculaValores(); } } }
        private decimal valorDosJurosAReceber;
        public decimal ValorDosJurosAReceber { get { return valorDosJurosAReceber; } set { if (valorDosJurosAReceber != value) { valorDosJurosAReceber = value; onPropertyChanged(Prop.ValorDosJurosAReceber); CalculaValores(); } } }
        private decimal valorDaMultaAReceber;
        public decimal ValorDaMultaAReceber { get { return valorDaMultaAReceber; } set { if (valorDaMultaAReceber != value) { valorDaMultaAReceber = value; onPropertyChanged(Prop.ValorDaMultaAReceber); CalculaValores(); } } }
        private decimal valorDeOutrosAcrescimosAReceber;
        public decimal ValorDeOutrosAcrescimosAReceber { get { return valorDeOutrosAcrescimosAReceber; } set { if (valorDeOutrosAcrescimosAReceber != value) { valorDeOutrosAcrescimosAReceber = value; onPropertyChanged(Prop.ValorDeOutrosAcrescimosAReceber); CalculaValores(); } } }
        private decimal valorDosDescontosAAplicar;
        public decimal ValorDosDescontosAAplicar { get { return valorDosDescontosAAplicar; } set { if (valorDosDescontosAAplicar != value) { valorDosDescontosAAplicar = value; onPropertyChanged(Prop.ValorDosDescontosAAplicar); CalculaValores(); } } }
        private decimal valorDaVariacaoCambial;
        public decimal ValorDaVariacaoCambial { get { return valorDaVariacaoCambial; } set { if (valorDaVariacaoCambial != value) { valorDaVariacaoCambial = value; onPropertyChanged(Prop.ValorDaVariacaoCambial); CalculaValores(); } } }
        private int idEmpresa;
        /// <summary>
        /// Clearing the cached empresa makes the next read of Empresa query the repository for the
        /// new id.
        /// </summary>
        public int IdEmpresa { get { return idEmpresa; } set { if (idEmpresa != value) { idEmpresa = value; onPropertyChanged(Prop.Empresa, Prop.IdEmpresa); empresa = null; } } }
        private int idCliente;
        public int IdCliente { get { return idCliente; } set { if (idCliente != value) { idCliente = value; onPropertyChanged(Prop.Cliente, Prop.IdCliente); cliente = null; } } }
        public string NumeroDocumento { get; set; }
        public string NumeroParcela { get; set; }
        public DateTime? DataLiquidacao { get; set; }
        public string Observacoes { get; set; }
        public DateTime? DataRecebimento { get; set; }
        public int? IdContaCorrente { get; set; }
        public string NfEntrada { get; set; }
        public DateTime? DataEmissao { get; set; }
        public int? IdMovimentacaoFinanceira { get; set; }
        public int IdAnoAgricola { get; set; }
        private int? idUnidadeDeNegocio;
        /// <summary>
        /// The cache is cleared before the id changes, so UnidadeDeNegocio is reloaded on its next
        /// read.
        /// </summary>
        public int? IdUnidadeDeNegocio { get { return idUnidadeDeNegocio; } set { if (idUnidadeDeNegocio != value) { unidadeDeNegocio = null; idUnidadeDeNegocio = value; onPropertyChanged(Prop.UnidadeDeNegocio, Prop.IdUnidadeDeNegocio); } } }
        private int? idFatura;
        /// <summary>
        /// LancamentoContabil is named here because the invoice id decides which lookup path that
        /// getter takes.
        /// </summary>
        public int? IdFatura { get { return idFatura; } set { if (idFatura != value) { idFatura = value; onPropertyChanged(Prop.LancamentoContabil, Prop.Fatura, Prop.IdFatura); fatura = null; } } }
        public string Origem { get; set; }
        public int? IdOrigem { get; set; }
        public int IdMoeda { get; set; }
        public string NumeroDaLiquidacao { get; set; }
        public string NumeroDaDotacao { get; set; }
        public DateTime? DataDoUltimoRecebimento { get; set; }
        private decimal valorPrincipalRecebido;
        public decimal ValorPrincipalRecebido { get { return valorPrincipalRecebido; } set { if (valorPrincipalRecebido != value) { valorPrincipalRecebido = value; onPropertyChanged(Prop.ValorPrincipalRecebido); CalculaValores(); } } }
        private decimal valorDosDescontosAplicados;
        public decimal ValorDosDescontosAplicados { get { return valorDosDescontosAplicados; } set { if (valorDosDescontosAplicados != value) { valorDosDescontosAplicados = value; onPropertyChanged(Prop.ValorDosDescontosAplicados); CalculaValores(); } } }
        private decimal valorDaMultaRecebida;
        public decimal ValorDaMultaRecebida { get { return valorDaMultaRecebida; } set { if (valorDaMultaRecebida != value) { valorDaMultaRecebida = value; onPropertyChanged(Prop.ValorDaMultaRecebida); CalculaValores(); } } }
        private decimal valorDosJurosRecebidos;
        public decimal ValorDosJurosRecebidos { get { return valorDosJurosRecebidos; } set { if (valorDosJurosRecebidos != value) { valorDosJurosRecebidos = value; onPropertyChanged(Prop.ValorDosJurosRecebidos); CalculaValores(); } } }
        private decimal valorDeOutrosAcrescimosRecebidos;
        public decimal ValorDeOutrosAcrescimosRecebidos { get { return valorDeOutrosAcrescimosRecebidos; } set { if (valorDeOutrosAcrescimosRecebidos != value) { valorDeOutrosAcrescimosRecebidos = value; onPropertyChanged(Prop.ValorDeOutrosAcrescimosRecebidos); CalculaValores(); } } }
        private decimal valorDaVariacaoCambialRecebida;
        public decimal ValorDaVariacaoCambialRecebida { get { return valorDaVariacaoCambialRecebida; } set { if (valorDaVariacaoCambialRecebida != value) { valorDaVariacaoCambialRecebida = value; onPropertyChanged(Prop.ValorDaVariacaoCambialRecebida); CalculaValores(); } } }
        /// <summary>
        /// Set only by CalculaValores: received principal minus applied discounts plus the fine,
        /// interest, other additions and exchange variation already received.
        /// </summary>
        public decimal ValorRecebido { get; private set; }
        /// <summary>
        /// Has a public setter, but CalculaValores overwrites it with ValorPrincipal minus
        /// ValorPrincipalRecebido on every recalculation.
        /// </summary>
        public decimal ValorPrincipalAReceber { get; set; }
        public decimal ValorDaVariacaoCambialAReceber { get; set; }
        /// <summary>
        /// Gross value of the title, including pending and received parts and the exchange
        /// variation; set only by CalculaValores.
        /// </summary>
        public decimal Valor { get; private set; }
        public decimal ValorDosDescontos { get; private set; }
        public decimal ValorDaMulta { get; private set; }
        public decimal ValorDosJuros { get; private set; }
        public decimal ValorDeOutrosAcrescimos { get; private set; }
        /// <summary>
        /// By construction it always equals Valor minus ValorRecebido, because the received parts
        /// cancel out of the difference.
        /// </summary>
        public decimal SaldoAReceber { get; private set; }
        public int? CodigoDoTipoDeDocumento { get; set; }
        public bool IsProtestar { get; set; }
        public int DiasProtesto { get; set; }
        public int? IdPrevisao { get; set; }
        public decimal ValorDasRetencoes { get; set; }
        public int? IdNotaFiscalDeServicos { get; set; }
        /// <summary>
        /// Unlike Valor, this sum leaves out the exchange variation.
        /// </summary>
        public decimal ValorParaRecebimento { get { return ValorPrincipal - ValorDosDescontos + ValorDaMulta + ValorDosJuros + ValorDeOutrosAcrescimos; } }
        public string NossoNumero { get; set; }
        private EmpresaBO empresa;
        /// <summary>
        /// Throws when no repository is attached or the company does not exist; a company loaded
        /// without its own repository is given this title's one so it can load its own relations.
        /// </summary>
        public EmpresaBO Empresa
        {
            get
            {
                if (empresa != null)
                    return empresa;
                if (repositorio == null)
                    throw new Exception("Repositorio não disponível!");
                empresa = repositorio.Empresas.ConsultaEmpresa(idEmpresa);
                if (empresa == null)
                    throw new Exception("Empresa não encontrada!");
                empresa.Repositorio = empresa.Repositorio ?? repositorio;
                return empresa;
            }
        }
        private ClienteFornecedorBO cliente;
        /// <summary>
        /// Unlike Empresa, there is no check for a missing repository here; a missing client raises
        /// an exception that names the id.
        /// </summary>
        public ClienteFornecedorBO Cliente
        {
            get
            {
                if (cliente != null)
                    return cliente;
                cliente = repositorio.ClientesFornecedores.Consulta(idCliente);
                if (cliente == null)
                    throw new Exception(string.Format("Cliente {0} não encontrado!", idCliente));
                cliente.Repositorio = cliente.Repositorio ?? repositorio;
                return cliente;
            }
        }
        private UnidadeDeNegocioBO unidadeDeNegocio;
        /// <summary>
        /// Returns null, without querying, when the title has no business unit; an id that points
        /// to no unit raises an exception.
        /// </summary>
        public UnidadeDeNegocioBO UnidadeDeNegocio
        {
            get
            {
                if (unidadeDeNegocio != null)
                    return unidadeDeNegocio;
                if (!idUnidadeDeNegocio.HasValue)
                    return null;
                unidadeDeNegocio = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocio.Value);
                if (unidadeDeNegocio == null)
                    throw new Exception(string.Format("Unidade de negócio {0} não encontrada!", idUnidadeDeNegocio));
                unidadeDeNegocio.Repositorio = unidadeDeNegocio.Repositorio ?? repositorio;
                return unidadeDeNegocio;
            }
        }
        private LancamentoContabilBO lancamentoContabil;
        /// <summary>
        /// Finds the provision entry that recorded this receivable, trying the sources in a fixed
        /// order and returning the first match. ContabilizaBaixa depends on it, so null here makes
        /// ContabilizaBaixa throw.
        /// </summary>
        public LancamentoContabilBO LancamentoContabil
        {
            get
            {
                if (lancamentoContabil != null)
                    return lancamentoContabil;
                // Titles created by an outgoing invoice are looked up only by that origin, which
                // needs IdOrigem to have a value; no other path is tried, even when nothing is
                // found.
                if (Origem == "NF Saída")
                {
                    lancamentoContabil = repositorio.LancamentosContabeis.Consulta("Nota Fiscal de Saída", IdOrigem.Value);
                    if (lancamentoContabil != null)
                        lancamentoContabil.Repositorio = repositorio;
                    return lancamentoContabil;
                }
                // With an invoice, the direct invoice entry wins. If there is none, provisions
                // booked by the sales invoices of that invoice are merged into one entry by the
                // service.
                if (IdFatura.HasValue)
                {
                    lancamentoContabil = repositorio.LancamentosContabeis.Consulta("Fatura", IdFatura.Value);
                    if (lancamentoContabil != null)
                    {
                        lancamentoContabil.Repositorio = repositorio;
                        return lancamentoContabil;
                    }
                    var provisoesDeContasAReceberDeFaturas = repositorio.LancamentosContabeis.ListaLancamentosDeContaAReceberOriginadosEmFaturaEContabilizadosPelasNFsDeVenda(IdFatura);
                    if (provisoesDeContasAReceberDeFaturas.Any())
                    {
                        var service = new Domain.service.LancamentoContabilFacilities();
                        return service.ConsolidaLancamentos(provisoesDeContasAReceberDeFaturas);
                    }
                }
                // Titles with no invoice are looked up by their own Id and return here, so all the
                // code below runs only when IdFatura has a value.
                if (!IdFatura.HasValue)
                {
                    lancamentoContabil = repositorio.LancamentosContabeis.Consulta("ContasAReceber", Id);
                    if (lancamentoContabil != null)
                        lancamentoContabil.Repositorio = repositorio;
                    return lancamentoContabil;
                }
                // The remaining fallbacks try service invoices, then service receipts, then debit
                // notes. Each merges the lists it finds and replaces Valor with the sum of the
                // merged debits.
                var lancamentos = repositorio.LancamentosContabeis.ListaLancamentosDeContaAReceberVinculadasANotasFiscaisDeServicos(IdFatura); // NF Serviços
                if (lancamentos.Any())
                {
                    lancamentoContabil = consolidaLancamentosContabeis(lancamentos);
                    lancamentoContabil.Valor = lancamentoContabil.Debitos.Sum(d => d.ValorDebito.Value);
                    lancamentoContabil.Repositorio = repositorio;
                    return lancamentoContabil;
                }
                lancamentos = repositorio.LancamentosContabeis.ListaLancamentosDeContaAReceberVinculadasARecibosDeServicos(IdFatura); // Recibo de serviços
                if (lancamentos.Any())
                {
                    lancamentoContabil = consolidaLancamentosContabeis(lancamentos);
                    lancamentoContabil.Valor = lancamentoContabil.Debitos.Sum(d => d.ValorDebito.Value);
                    lancamentoContabil.Repositorio = repositorio;
                    return lancamentoContabil;
                }
                lancamentos = repositorio.LancamentosContabeis.ListaLancamentosDeNotaDeDebito(IdFatura);
                if (lancamentos.Any())
                {
                    lancamentoContabil = consolidaLancamentosContabeis(lancamentos);
                    lancamentoContabil.Repositorio = repositorio;
                    lancamentoContabil.Valor = lancamentoContabil.Debitos.Sum(d => d.ValorDebito.Value);
                    return lancamentoContabil;
                }
                return null;
            }
        }
        private FaturaBO fatura;
        /// <summary>
        /// Unlike the other lazy getters, an invoice id that matches no invoice yields null instead
        /// of an exception, and the miss is not cached.
        /// </summary>
        public FaturaBO Fatura
        {
            get
            {
                if (fatura != null)
                    return fatura;
                if (!idFatura.HasValue)
                    return null;
                fatura = repositorio.Faturas.ConsultaFatura(idFatura.Value);
                if (fatura == null)
                    return null;
                fatura.Repositorio = repositorio;
                return fatura;
            }
        }
        private List<RecebimentoDeTituloBO> recebimentos;
        /// <summary>
        /// Loads the receipts of this title by its Id on first read and passes them to
        /// repositorio.Associa before caching the list.
        /// </summary>
        public List<RecebimentoDeTituloBO> Recebimentos
        {
            get
            {
                if (recebimentos != null)
                    return recebimentos;
                recebimentos = repositorio.RecebimentosDeTitulos.ListaRecebimentosDoTitulo(Id);
                repositorio.Associa(recebimentos);
                return recebimentos;
            }
        }
        /// <summary>
        /// Rebuilds every derived total from the stored components. Example: principal 1000,
        /// discounts applied 10 and to apply 20, fine to receive 15, interest received 5 and to
        /// receive 5, principal received 400. That gives Valor 995 (1000 - 30 + 15 + 10),
        /// ValorRecebido 395 (400 - 10 + 5) and SaldoAReceber 600 (600 - 20 + 15 + 5), which is 995
        /// - 395.
        /// </summary>
        public void CalculaValores()
        {
            ValorDosDescontos = ValorDosDescontosAplicados + ValorDosDescontosAAplicar;
            ValorDaMulta = ValorDaMultaRecebida + ValorDaMultaAReceber;
            ValorDosJuros = ValorDosJurosRecebidos + ValorDosJurosAReceber;
            ValorDeOutrosAcrescimos = ValorDeOutrosAcrescimosRecebidos + ValorDeOutrosAcrescimosAReceber;
            // The exchange variation counts in Valor but not in ValorParaRecebimento.
            Valor = ValorPrincipal - ValorDosDescontos + ValorDaMulta + ValorDosJuros + ValorDeOutrosAcrescimos + ValorDaVariacaoCambial;
            // Only the discounts already applied reduce the received amount. Pending discounts
            // reduce the balance instead.
            ValorRecebido = ValorPrincipalRecebido - ValorDosDescontosAplicados + ValorDaMultaRecebida + ValorDosJurosRecebidos + ValorDeOutrosAcrescimosRecebidos
                + ValorDaVariacaoCambialRecebida;
            // Derived here and not stored as a component, so Atualiza never reduces it directly;
            // raising ValorDaVariacaoCambialRecebida is what lowers it.
            ValorDaVariacaoCambialAReceber = ValorDaVariacaoCambial - ValorDaVariacaoCambialRecebida;
            ValorPrincipalAReceber = ValorPrincipal - ValorPrincipalRecebido;
            // Only the pending parts enter the balance, so a title whose every pending part is
            // zero has a zero balance.
            SaldoAReceber = ValorPrincipalAReceber - ValorDosDescontosAAplicar + ValorDaMultaAReceber + ValorDosJurosAReceber + ValorDeOutrosAcrescimosAReceber
                + ValorDaVariacaoCambialAReceber;
        }
        /// <summary>
        /// Records only the principal of a receipt and its date. Pending fines, interest, discounts
        /// and additions are left as they are, unlike in Atualiza.
        /// </summary>
        public void Baixa(RecebimentoDeTituloBO recebimento)
        {
            DataDoUltimoRecebimento = recebimento.DataRecebimento;
            ValorPrincipalRecebido += recebimento.ValorPrincipal;
        }
        /// <summary>
        /// Applies a full receipt. Each pending accessory is reduced by the amount received, and
        /// all received components are increased. Every setter recalculates, so the totals are
        /// consistent once the method ends.
        /// </summary>
        public void Atualiza(RecebimentoDeTituloBO recebimento)
        {
            // Pending amounts never go below zero. With 10 of interest pending, a receipt of 4
            // leaves 6, while a receipt of 15 leaves 0 and the extra 5 still counts as interest
            // received.
            ValorDosDescontosAAplicar = recebimento.ValorDosDescontos > ValorDosDescontosAAplicar ? decimal.Zero : ValorDosDescontosAAplicar - recebimento.ValorDosDescontos;
            ValorDaMultaAReceber = recebimento.ValorDaMulta > ValorDaMultaAReceber ? decimal.Zero : ValorDaMultaAReceber - recebimento.ValorDaMulta;
            ValorDosJurosAReceber = recebimento.ValorDosJuros > ValorDosJurosAReceber ? decimal.Zero : ValorDosJurosAReceber - recebimento.ValorDosJuros;
            ValorDeOutrosAcrescimosAReceber = recebimento.ValorDeOutrosAcrescimos > ValorDeOutrosAcrescimosAReceber ? decimal.Zero : ValorDeOutrosAcrescimosAReceber - recebimento.ValorDeOutrosAcrescimos;
            ValorPrincipalRecebido += recebimento.ValorPrincipal;
            ValorDosDescontosAplicados += recebimento.ValorDosDescontos;
            ValorDaMultaRecebida += recebimento.ValorDaMulta;
            ValorDosJurosRecebidos += recebimento.ValorDosJuros;
            ValorDeOutrosAcrescimosRecebidos += recebimento.ValorDeOutrosAcrescimos;
            ValorDaVariacaoCambialRecebida += recebimento.ValorDaVariacaoCambial;
            DataDoUltimoRecebimento = recebimento.DataRecebimento;
        }
        /// <summary>
        /// Copies a persisted record into this object. Id setters clear the matching caches, and
        /// monetary setters recompute the totals.
        /// </summary>
        public void Atualiza(entity.ContaAReceber entity)
        {
            CodigoDoTipoDeDocumento = entity.CodigoDoTipoDeDocumento;
            DataEmissao = entity.DataEmissao;
            DataFluxoDeCaixa = entity.DataFluxoDeCaixa;
            DataLiquidacao = entity.DataLiquidacao;
            DataRecebimento = entity.DataRecebimento;
            DataVencimento = entity.DataVencimento;
            DiasProtesto = entity.DiasProtesto;
            IdAnoAgricola = entity.IdAnoAgricola;
            IdCliente = entity.IdCliente;
            IdContaCorrente = entity.IdContaCorrente;
            IdEmpresa = entity.IdEmpresa;
            IdFatura = entity.IdFatura;
            IdMoeda = entity.IdMoeda;
            IdMovimentacaoFinanceira = entity.IdMovimentacaoFinanceira;
            IdOrigem = entity.IdOrigem;
            IdUnidadeDeNegocio = entity.IdUnidadeDeNegocio;
            IsProtestar = entity.IsProtestar;
            NfEntrada = entity.NfEntrada;
            NossoNumero = entity.NossoNumero;
            NumeroDaDotacao = entity.NumeroDaDotacao;
            NumeroDaLiquidacao = entity.NumeroDaLiquidacao;
            NumeroDocumento = entity.NumeroDocumento;
            NumeroParcela = entity.NumeroParcela;
            Observacoes = entity.Observacoes;
            Origem = entity.Origem;
            // This copied balance stays only if none of the later monetary assignments changes a
            // value. Any change triggers CalculaValores, which recomputes SaldoAReceber from the
            // components.
            SaldoAReceber = entity.SaldoAReceber;
            TimeStamp = entity.TimeStamp;
            Tipo = entity.Tipo;
            ValorPrincipal = entity.ValorPrincipal;
            ValorDosJurosAReceber = entity.ValorDosJurosAReceber;
            ValorDaMultaAReceber = entity.ValorDaMultaAReceber;
            ValorDeOutrosAcrescimosAReceber = entity.ValorDeOutrosAcrescimosAReceber;
            ValorDosDescontosAAplicar = entity.ValorDosDescontosAAplicar;
            ValorDaVariacaoCambial = entity.ValorDaVariacaoCambial;
            ValorDasRetencoes = entity.ValorDasRetencoes;
            ValorPrincipalRecebido = entity.ValorPrincipalRecebido;
            ValorDosDescontosAplicados = entity.ValorDosDescontosAplicados;
            ValorDaMultaRecebida = entity.ValorDaMultaRecebida;
            ValorDosJurosRecebidos = entity.ValorDosJurosRecebidos;
            ValorDeOutrosAcrescimosRecebidos = entity.ValorDeOutrosAcrescimosRecebidos;
            ValorDaVariacaoCambialRecebida = entity.ValorDaVariacaoCambialRecebida;
            DataDoUltimoRecebimento = entity.DataDoUltimoRecebimento;
        }
        /// <summary>
        /// Moves both the due date and the cash-flow date to the new date. The fine and interest
        /// passed in are added to what is already pending, not substituted. Dates before the issue
        /// date are rejected only when an issue date exists.
        /// </summary>
        public void AlteraDataDeVencimento(DateTime dataDeVencimento, decimal valorDaMulta, decimal valorDosJuros)
        {
            if (DataEmissao.HasValue && dataDeVencimento < DataEmissao.Value)
                throw new Exception("Vencimento inferior à data de emissão!");
            DataVencimento = dataDeVencimento;
            DataFluxoDeCaixa = dataDeVencimento;
            ValorDaMultaAReceber += valorDaMulta;
            ValorDosJurosAReceber += valorDosJuros;
        }
        /// <summary>
        /// Moves only the cash-flow date; the due date and the amounts are kept.
        /// </summary>
        public void AlteraDataDoFluxoDeCaixa(DateTime dataDoFluxoDeCaixa)
        {
            if (DataEmissao.HasValue && dataDoFluxoDeCaixa < DataEmissao.Value)
                throw new Exception("Data do fluxo de caixa inferior à data de emissão!");
            DataFluxoDeCaixa = dataDoFluxoDeCaixa;
        }
        /// <summary>
        /// The original date in the request must match the current due date, so a request based on
        /// stale data is rejected. No issue-date check is made on this path.
        /// </summary>
        public void AlteraDataDeVencimento(AlteracaoDeVencimentoDTO alteracao)
        {
            if (DataVencimento != alteracao.DataVencimentOriginal)
                throw new Exception("A data de vencimento original não confere!");
            DataVencimento = alteracao.DataVencimentoProposta;
            // The cash-flow date follows the new due date when it was equal to the old due date or
            // falls before the new one; otherwise it is kept. Example: due 10/05, cash flow 12/05,
            // proposed 20/05 gives cash flow 20/05. With a proposed date of 08/05, cash flow stays
            // at 12/05.
            DataFluxoDeCaixa = (DataFluxoDeCaixa == alteracao.DataVencimentOriginal || DataFluxoDeCaixa < alteracao.DataVencimentoProposta) ? alteracao.DataVencimentoProposta : DataFluxoDeCaixa;
        }
        /// <summary>
        /// Checks in order that nothing has been received, that the title does not belong to an
        /// invoice and that it was not created by an outgoing invoice. The first failing check
        /// raises its message.
        /// </summary>
        public void ValidaParaExclusao()
        {
            if (ValorRecebido > decimal.Zero)
                throw new Exception(string.Format("O título {0} já foi recebido!", Id));
            if (IdFatura.HasValue)
                throw new Exception(string.Format("O título {0} deve ser excluído através da respectiva fatura!", Id));
            if (Origem == "NF Saída")
                throw new Exception(string.Format("O título {0} deve ser excluído através da respectiva nota fiscal-fatura!", Id));
        }
        /// <summary>
        /// Builds and validates, but does not save, the accounting entry for one receipt. It
        /// credits the account of the provision's largest debit and debits the client advance
        /// account, plus a discount account when there is a discount.
        /// </summary>
        public LancamentoContabilBO ContabilizaBaixa(RecebimentoDeTituloBO recebimento)
        {
            var provisao = LancamentoContabil;
            if (provisao == null)
                throw new Exception(string.Format("Provisão contábil do título {0} não encontrada!", Id));
            // Either parameterized advance account is enough; the entry fails only when both are
            // missing.
            var adiantamento = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES");
            var adiantamentoPagtoDespesas = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES_PGTO_DESPESAS");
            if (adiantamento == null && adiantamentoPagtoDespesas == null)
                throw new Exception("A conta contábil de adiantamentos de clientes não foi encontrada. Verifique se o seu código reduzido foi informado na tela de parâmetros e se a mesma existe no plano de contas!");
            // The entry's Valor is the principal received. AjustaDebitos and AjustaCreditos are
            // later called with this value.
            var lancamentoContabil = new LancamentoContabilBO
            {
                DataReferencia = recebimento.DataRecebimento,
                Historico = historico(),
                IdAnoAgricola = provisao.IdAnoAgricola,
                IdEmpresa = IdEmpresa,
                IdOrigem = recebimento.Id,
                NumeroDocumento = Id.ToString("#,##0"),
                Origem = "RecebimentoDeTitulo",
                Valor = recebimento.ValorPrincipal,
                Repositorio = repositorio
            };
            // When several debits share the largest value, the first one found gives the account
            // and the client.
            var valorDoMaiorDebito = provisao.Debitos.Max(d => d.ValorDebito.Value);
            var pdebito = provisao.Debitos.FirstOrDefault(p => p.ValorDebito.Value == valorDoMaiorDebito);
            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida();
            partida.IdClienteFornecedor = pdebito.IdClienteFornecedor ?? 0;
            partida.IdContaContabil = pdebito.IdContaContabil;
            // The credit is the receipt principal multiplied by the share of the largest debit in
            // the provision total, rounded to 2 places. Example: provision 1000, largest debit
            // 800, principal 500 gives 0.8 × 500 = 400.00.
            partida.ValorCredito = decimal.Round((pdebito.ValorDebito.Value / provisao.Valor.Value) * recebimento.ValorPrincipal, 2);
            lancamentoContabil.AdicionaPartida(partida);
            // Without an invoice, or with an invoice that has no debit-note item, the general
            // advance account is preferred. An invoice with a debit-note item prefers the
            // expense-payment advance account. Either way the other account is the fallback.
            var contaBaixa = Fatura == null ? adiantamento ?? adiantamentoPagtoDespesas :
                Fatura.Itens.Any(i => i.TipoDeOrigem == "NOTA DE DÉBITO") ? adiantamentoPagtoDespesas ?? adiantamento : adiantamento ?? adiantamentoPagtoDespesas;

            // The debit is the full amount received by the receipt, not only the principal that
            // sized the credit.
            partida = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = IdCliente,
                IdContaContabil = contaBaixa.Id,
                ValorDebito = recebimento.ValorRecebido,
            };
            lancamentoContabil.AdicionaPartida(partida);
            // The discount account has to be configured only when the receipt carries a discount.
            // When that account needs a business unit, it is taken from the first credit of the
            // provision.
            if (recebimento.ValorDosDescontos > decimal.Zero)
            {
                var descontosConcedidos = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESCONTOS_CONCEDIDOS");
                if (descontosConcedidos == null) throw new Exception("Conta de descontos não encontrada!");
                partida = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = descontosConcedidos.Id,
                    IdUnidadeDeNegocios = descontosConcedidos.ExigeUnidadeDeNegocios ? provisao.Creditos.First().IdUnidadeDeNegocios : default(int?),
                    ValorDebito = recebimento.ValorDosDescontos,
                };
                lancamentoContabil.AdicionaPartida(partida);
            }
            // Both sides are adjusted to the entry's Valor before Valida runs.
            lancamentoContabil.AjustaDebitos(lancamentoContabil.Valor.Value);
            lancamentoContabil.AjustaCreditos(lancamentoContabil.Valor.Value);
            lancamentoContabil.Valida();
            return lancamentoContabil;

            // Fills the client-compensation history template from system parameters with client
            // name, document, installment, due date, notes and the provision's history. A missing
            // template throws.
            string historico()
            {
                var historico = repositorio.ParametrosDeSistema.ValorDeParametro("HISTORICO_COMPENSACOES_CLIENTES");
                if (historico == null)
                    throw new Exception("Histórico padrão não localizado!");
                var result = historico.Replace("[NomeDoCliente]", Cliente.Nome).Replace("[NumeroDocumento]", NumeroDocumento ?? string.Empty);
                // A single-installment label such as "1" or "01/01" is left out. Any other label,
                // for example "3", becomes " PARC.3".
                var parcelas = new List<string> { "1", "01", "1/1", "01/01" };
                var parc = string.IsNullOrEmpty(NumeroParcela) || parcelas.Contains(NumeroParcela) ? string.Empty : " PARC." + NumeroParcela;
                result = result.Replace("[NumeroParcela]", parc);
                var venc = "VENC." + DataVencimento.ToString("dd/MM/yyyy");
                // Braces around placeholders are removed, double spaces are collapsed in one pass
                // and the ends trimmed.
                result = result.Replace("[DataVencimento]", venc).Replace("[Observacoes]", Observacoes ?? string.Empty)
                    .Replace("[HistoricoDaProvisao]", provisao.Historico ?? string.Empty)
                    .Replace("{", "")
                    .Replace("}", "")
                    .Replace("  ", " ")
                    .Trim();
                return result.Truncate(150);
            }
        }
        /// <summary>
        /// Builds a bank slip for the open balance using the given current account. As a side
        /// effect it advances that account's next sequence number in memory; saving it is up to the
        /// caller.
        /// </summary>
        public BoletoBancarioBO GeraBoletoBancario(ContaCorrenteBO contaCorrente)
        {
            // Refuses forecasts, titles with no positive balance and titles already past their due
            // date, checked in that order.
            if (Tipo != "Titulo") throw new Exception("Não é possível emitir boletos para previsões!");
            if (SaldoAReceber <= decimal.Zero) throw new Exception("Não é possível emitir boletos para títulos já liquidadas!");
            if (DataVencimento < DateTime.Today) throw new Exception("Não é possível emitir boletos para títulos vencidos!");
            var tipoDeDocumento = repositorio.ParametrosDeSistema.ValorDeParametro("BOLETOS_TIPO_DE_DOCUMENTO");
            if (string.IsNullOrEmpty(tipoDeDocumento)) throw new Exception("Tipo de documento para emissão de boletos não foi informado na tela de parâmetros do sistema!");
            // A parameter value of 1 uses the title Id as the slip's document number; any other
            // value joins the document and installment with "/" and passes the result to Left(10).
            var criterioNumeroDocumento = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("CRITERIO_NUMERO_DOCUMENTO_BOLETOS");
            var usaIdDoTituloComoNumeroDocumento = criterioNumeroDocumento == 1;
            // Every client field comes from the lazily loaded Cliente, so building the slip loads
            // the client and its municipality and state.
            var result = new BoletoBancarioBO
            {
                Aceite = contaCorrente.Aceite ? "Sim" : "Não",
                BairroDoSacado = Cliente.Bairro,
                CNPJDoSacado = string.IsNullOrEmpty(Cliente.Cnpj) ? null : Cliente.Cnpj.Formatted("##.###.###/####-##"),
                CPFDoSacado = string.IsNullOrEmpty(Cliente.Cpf) ? null : Cliente.Cpf.Formatted("###.###.###-##"),
                CepDoSacado = string.IsNullOrEmpty(Cliente.Cep) ? null : Cliente.Cep.Formatted("#####-###"),
                CidadeDoSacado = Cliente.Municipio.Nome,
                CodigoDaAgencia = contaCorrente.CodigoAgencia,
                CodigoDaCarteiraDeCobranca = contaCorrente.CodigoDaCarteiraDeCobranca,
                CodigoDoBanco = contaCorrente.Banco.Codigo,
                CodigoDoCedente = contaCorrente.CodigoDoCedente,
                ComplementoDoEnderecoDoSacado = Cliente.Complemento,
                DataDeVencimento = DataVencimento,
                DataDoDocumento = DateTime.Today,
                Demonstrativo = NumeroDocumento,
                DiasProtesto = DiasProtesto,
                EmailDoSacado = Cliente.Email,
                EnderecoDoSacado = Cliente.Logradouro + " " + Cliente.Numero + " " + Cliente.Complemento,
                EstadoDoSacado = Cliente.Municipio.Estado.Sigla,
                IdBeneficiarioFinal = contaCorrente.IdBeneficiarioFinal,
                IdContaAReceber = Id,
                IdContaCorrente = contaCorrente.Id,
                IdFatura = IdFatura,
                InstrucoesCaixa = contaCorrente.InstrucoesCaixa,
                IdEmpresa = contaCorrente.IdEmpresa,
                IsProtestar = IsProtestar,
                LogradouroDoSacado = Cliente.Logradouro,
                NomeDoMunicipioDoSacado = Cliente.Municipio.Nome,
                NomeLogotipo = contaCorrente.NomeLogotipoBoleto,
                NossoNumero = contaCorrente.ProximoNossoNumero,
                NumeroDaContaCorrente = contaCorrente.Numero,
                NomeDoSacado = Cliente.Nome,
                NumeroDocumento = usaIdDoTituloComoNumeroDocumento ? Id.ToString() : (NumeroDocumento + "/" + NumeroParcela).Left(10),
                NumeroDoEnderecoDoSacado = Cliente.Numero,
                NumeroParcela = NumeroParcela,
                Repositorio = repositorio,
                SiglaDoEstadoDoSacado = Cliente.Municipio.Estado.Sigla,
                TipoDeDocumento = tipoDeDocumento,
                Valor = ValorPrincipal - ValorPrincipalRecebido - ValorDosDescontosAAplicar + ValorDosJurosAReceber + ValorDaMultaAReceber + ValorDeOutrosAcrescimosAReceber,
                ValorDesconto = ValorDosDescontosAAplicar,
                ValorMulta = ValorDaMultaAReceber,
                ValorJuros = ValorDosJurosAReceber,
                ValorOutrosAcrescimos = ValorDeOutrosAcrescimosAReceber,
                ValorFinal = ValorPrincipal - ValorPrincipalRecebido - ValorDosDescontosAAplicar + ValorDosJurosAReceber + ValorDaMultaAReceber + ValorDeOutrosAcrescimosAReceber,
                ValorAbatimento = decimal.Zero
            };

            // The next number is incremented while its width is kept with zero padding. For
            // example, "000123" becomes "000124". A number that needs more digits grows longer
            // instead of wrapping.
            var widthNN = contaCorrente.ProximoNossoNumero.Length;
            var zeros = new string('0', widthNN);
            contaCorrente.ProximoNossoNumero = (Convert.ToInt64(contaCorrente.ProximoNossoNumero) + 1).ToString(zeros);
            return result;
        }
        /// <summary>
        /// Merges several entries into one new entry that takes its agricultural year and company
        /// from the first entry, adds up their values and takes all their entries before
        /// consolidating them. Returns null for a null or empty list.
        /// </summary>
        private LancamentoContabilBO consolidaLancamentosContabeis(List<LancamentoContabilBO> lancamentos)
        {
            if (lancamentos == null || !lancamentos.Any())
                return null;
            LancamentoContabilBO result = null;
            foreach (var lancamento in lancamentos)
            {
                if (result == null)
                    result = new LancamentoContabilBO
                    {
                        IdAnoAgricola = lancamento.IdAnoAgricola,
                        IdEmpresa = lancamento.IdEmpresa,
                        Valor = decimal.Zero
                    };
                // Valor is nullable, so one entry without a value makes the sum null. The getter
                // that calls this replaces Valor with the sum of the debits.
                result.Valor = result.Valor + lancamento.Valor;
                result.AdicionaPartidas(lancamento.Partidas);
            }
            // Runs once, after every entry has been added, so matching entries from different
            // sources are merged together.
            result.ConsolidaPartidas();
            return result;
        }
    }
}
