/*
 * Models a batch payment of payable titles as a bindable object. It holds header data such as
 * payment date, paying company and account, the approval code and five accounting classifications
 * for discount, fine, interest, other additions and exchange variation, plus one nested Pagamento
 * per title and a Favorecido list of payees. Every setter returns early on an equal value;
 * otherwise it stores the value and raises PropertyChanged for itself and for each computed
 * property that reads it. Splitting into instalments must run in order: DivideEmParcelas hands the
 * shared Parcelamento to each Pagamento, which fills its own Parcelas, and only then can
 * PagamentosDaParcela pick the nth instalment of every payment. ClassificacaoContabil and
 * Favorecido validate themselves by throwing an Exception whose message lists the problems found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Constants.VO;
using DataTransfer.DTO;
using Domain.entity;
using Infra.Service;
using Infra.TypeExtension;

namespace Domain.dto
{
    /// <summary>
    /// Root of the payment data. It nests the Pagamento, ClassificacaoContabil and Favorecido
    /// types, each with its own PropertyChanged event, so a change inside a nested object is not
    /// raised by this class.
    /// </summary>
    public class 
        PagamentoDeTitulosDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields, written only by their property setters, so every change passes the
        /// equality check and raises notification.
        /// </summary>
        private DateTime dataDePagamento;
        private bool isArquivoDePagamentos;
        private bool isConsolidado;
        private List<Pagamento> pagamentos;
        private List<ContaAPagar> titulosPagos;
        private int idContaSacada;
        private int idEmpresa;
        private int idEmpresaPagadora;
        private int? idImovelRural;
        private string formaDePagamento;
        private string numeroDoCheque;
        private string numeroDoComprovante;
        private string justificativa;
        private int aprovacao;
        private bool notificarFavorecidos;
        private bool anexarRecibo;
        private int? idModeloDoRecibo;
        private ParcelamentoDTO parcelamento;
        private ClassificacaoContabil classificacaoDesconto;
        private ClassificacaoContabil classificacaoMulta;
        private ClassificacaoContabil classificacaoJuros;
        private ClassificacaoContabil classificacaoOutrosAcrescimos;
        private ClassificacaoContabil classificacaoVariacaoCambial;
        private List<Favorecido> favorecidos;
        private List<OrigemDeContaAPagarDTO> origens;
        private string nomeDoImovelRural;
        private ContasAPagarDTO contasAPagarAtualizadas;

        public bool IsArquivoDePagamentos
        {
            get { return isArquivoDePagamentos; }
            set
            {
                // Setter pattern used by every property here: an equal value returns before
                // assignment, so setting true over true raises no event. A new value is stored
                // first and then announced, so handlers that read the property see the new value.
                if (isArquivoDePagamentos == value) return;
                isArquivoDePagamentos = value;
                OnPropertyChanged(nameof(IsArquivoDePagamentos));
            }
        }

        public bool IsConsolidado
        {
            get { return isConsolidado; }
            set
            {
                if (isConsolidado == value) return;
                isConsolidado = value;
                OnPropertyChanged(nameof(IsConsolidado));
            }
        }

        public List<Pagamento> Pagamentos
        {
            get { return pagamentos; }
            set
            {
                // The static Equals falls back to reference comparison for List. Assigning a
                // different list with the same items still notifies, while adding to or removing
                // from the current list raises nothing.
                if (Equals(pagamentos, value)) return;
                pagamentos = value;
                OnPropertyChanged(nameof(Pagamentos));
            }
        }

        public List<ContaAPagar> TitulosPagos {
            get { return titulosPagos; }
            set
            {
                // Reference comparison: only assigning another list object counts as a change.
                if (titulosPagos == value) return;
                titulosPagos = value;
                // IdsTitulosPagos is computed from this list and has no setter, so it is announced
                // here, before the list itself.
                OnPropertyChanged(nameof(IdsTitulosPagos));
                OnPropertyChanged(nameof(TitulosPagos));
            }
        }

        public List<int> IdsTitulosPagos
        {
            // Builds a new list on every read. A null or empty TitulosPagos yields an empty list
            // rather than null, so callers can enumerate without a null check. Example: titles
            // with Id 4 and 9 give [4, 9].
            get
            {
                if (TitulosPagos != null && TitulosPagos.Any())
                    return TitulosPagos.Select(t => t.Id).ToList();

                return new List<int>();
            }
        }

        /// <summary>
        /// True when the paying company differs from the company of the titles; for example,
        /// IdEmpresa 1 with IdEmpresaPagadora 2 gives true. It has no setter of its own, so both id
        /// setters announce it.
        /// </summary>
        public bool IsTitulosDeColigada => IdEmpresaPagadora != IdEmpresa;

        public DateTime DataDePagamento {
            get { return dataDePagamento; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, and the comparison uses
                // the incoming value before conversion.
                if (DateTime.Equals(dataDePagamento, value)) return;
                // The stored value is the result of ToUtc, so the getter can return a different
                // DateTime than the one assigned.
                dataDePagamento = value.ToUtc();
                OnPropertyChanged(nameof(DataDePagamento));
            }
        }

        public int IdContaSacada {
            get { return idContaSacada; }
            set
            {
                if (idContaSacada == value) return;
                idContaSacada = value;
                OnPropertyChanged(nameof(IdContaSacada));
            }
        }

        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                // Announces IsTitulosDeColigada before itself, because that flag compares this id
                // with IdEmpresaPagadora.
                OnPropertyChanged(nameof(IsTitulosDeColigada));
                OnPropertyChanged(nameof(IdEmpresa));
            }
        }

        public int IdEmpresaPagadora
        {
            get { return idEmpresaPagadora; }
            set
            {
                if (idEmpresaPagadora == value) return;
                idEmpresaPagadora = value;
                OnPropertyChanged(nameof(IsTitulosDeColigada));
                OnPropertyChanged(nameof(IdEmpresaPagadora));
            }
        }

        public int? IdImovelRural {
            get { return idImovelRural; }
            set
            {
                // Nullable.Equals treats two nulls as equal and compares the values otherwise, so
                // assigning null to an id that is already null raises no event.
                if (Nullable.Equals(idImovelRural, value)) return;
                idImovelRural = value;
                OnPropertyChanged(nameof(IdImovelRural));
            }
        }

        public string FormaDePagamento {
            get { return formaDePagamento; }
            set
            {
                // string.Equals here is ordinal and case-sensitive. Changing "abc" to "ABC" counts
                // as a change and notifies; null to null does not.
                if (string.Equals(formaDePagamento, value)) return;
                formaDePagamento = value;
                OnPropertyChanged(nameof(FormaDePagamento));
            }
        }

        public string NumeroDoCheque {
            get { return numeroDoCheque; }
            set
            {
                if (string.Equals(numeroDoCheque, value)) return;
                numeroDoCheque = value;
                OnPropertyChanged(nameof(NumeroDoCheque));
            }
        }

        public string NumeroDoComprovante {
            get { return numeroDoComprovante; }
            set
            {
                if (string.Equals(numeroDoComprovante, value)) return;
                numeroDoComprovante = value;
                OnPropertyChanged(nameof(NumeroDoComprovante));
            }
        }

        public string Justificativa {
            get { return justificativa; }
            set
            {
                if (string.Equals(justificativa, value)) return;
                justificativa = value;
                OnPropertyChanged(nameof(Justificativa));
            }
        }

        /// <summary>
        /// Approval code, matched against SituacaoDeAprovacaoVO codes by the four Is* properties
        /// below.
        /// </summary>
        public int Aprovacao {
            get { return aprovacao; }
            set
            {
                if (aprovacao == value) return;
                aprovacao = value;
                // Each status flag is derived from this code, so all four are announced on every
                // change, including those whose value stays the same.
                OnPropertyChanged(nameof(IsPendente));
                OnPropertyChanged(nameof(IsAprovada));
                OnPropertyChanged(nameof(IsIndeferida));
                OnPropertyChanged(nameof(IsCancelada));
                OnPropertyChanged(nameof(Aprovacao));
            }
        }

        public bool NotificarFavorecidos {
            get { return notificarFavorecidos; }
            set
            {
                if (notificarFavorecidos == value) return;
                notificarFavorecidos = value;
                OnPropertyChanged(nameof(NotificarFavorecidos));
            }
        }

        public bool AnexarRecibo
        {
            get { return anexarRecibo; }
            set
            {
                if (anexarRecibo == value) return;
                anexarRecibo = value;
                OnPropertyChanged(nameof(AnexarRecibo));
            }
        }

        public int? IdModeloDoRecibo
        {
            get { return idModeloDoRecibo; }
            set
            {
                if (Nullable.Equals(idModeloDoRecibo, value)) return;
                idModeloDoRecibo = value;
                OnPropertyChanged(nameof(IdModeloDoRecibo));
            }
        }

        /// <summary>
        /// Instalment plan shared by every Pagamento when DivideEmParcelas runs. Replacing it does
        /// not rebuild Parcelas that already exist.
        /// </summary>
        public ParcelamentoDTO Parcelamento {
            get { return parcelamento; }
            set
            {
                if (Equals(parcelamento, value)) return;
                parcelamento = value;
                OnPropertyChanged(nameof(Parcelamento));
            }
        }

        public ClassificacaoContabil ClassificacaoDesconto
        {
            get { return classificacaoDesconto; }
            set
            {
                // Replacing the whole classification announces IdsCentrosDeCustos. Changing
                // IdCentroDeCusto on the current object raises only that object's own event, not
                // this class's.
                if (Equals(classificacaoDesconto, value)) return;
                classificacaoDesconto = value;
                OnPropertyChanged(nameof(IdsCentrosDeCustos));
                OnPropertyChanged(nameof(ClassificacaoDesconto));
            }
        }

        public ClassificacaoContabil ClassificacaoMulta
        {
            get { return classificacaoMulta; }
            set
            {
                if (Equals(classificacaoMulta, value)) return;
                classificacaoMulta = value;
                OnPropertyChanged(nameof(IdsCentrosDeCustos));
                OnPropertyChanged(nameof(ClassificacaoMulta));
            }
        }

        public ClassificacaoContabil ClassificacaoJuros
        {
            get { return classificacaoJuros; }
            set
            {
                if (Equals(classificacaoJuros, value)) return;
                classificacaoJuros = value;
                OnPropertyChanged(nameof(IdsCentrosDeCustos));
                OnPropertyChanged(nameof(ClassificacaoJuros));
            }
        }

        public ClassificacaoContabil ClassificacaoOutrosAcrescimos
        {
            get { return classificacaoOutrosAcrescimos; }
            set
            {
                if (Equals(classificacaoOutrosAcrescimos, value)) return;
                classificacaoOutrosAcrescimos = value;
                OnPropertyChanged(nameof(IdsCentrosDeCustos));
                OnPropertyChanged(nameof(ClassificacaoOutrosAcrescimos));
            }
        }

        public ClassificacaoContabil ClassificacaoVariacaoCambial {
            get { return classificacaoVariacaoCambial; }
            set
            {
                if (Equals(classificacaoVariacaoCambial, value)) return;
                classificacaoVariacaoCambial = value;
                OnPropertyChanged(nameof(IdsCentrosDeCustos));
                OnPropertyChanged(nameof(ClassificacaoVariacaoCambial));
            }
        }

        /// <summary>
        /// Collects the cost-centre ids of the five classifications in the order discount, fine,
        /// interest, other additions, exchange variation, skipping those without one. All five
        /// classifications must be set: each is dereferenced without a null check, and a missing
        /// one throws NullReferenceException.
        /// </summary>
        public List<int> IdsCentrosDeCustos
        {
            get
            {
                var ids = new List<int>();

                if (ClassificacaoDesconto.IdCentroDeCusto.HasValue) 
                    ids.Add(ClassificacaoDesconto.IdCentroDeCusto.Value);

                if (ClassificacaoMulta.IdCentroDeCusto.HasValue) 
                    ids.Add(ClassificacaoMulta.IdCentroDeCusto.Value);

                if (ClassificacaoJuros.IdCentroDeCusto.HasValue) 
                    ids.Add(ClassificacaoJuros.IdCentroDeCusto.Value);

                if (ClassificacaoOutrosAcrescimos.IdCentroDeCusto.HasValue) 
                    ids.Add(ClassificacaoOutrosAcrescimos.IdCentroDeCusto.Value);

                if (ClassificacaoVariacaoCambial.IdCentroDeCusto.HasValue) 
                    ids.Add(ClassificacaoVariacaoCambial.IdCentroDeCusto.Value);

                // Removes repeated ids. Example: discount 5, fine none, interest 5, other
                // additions 7, exchange variation none gives 5, 5, 7, which is reduced here to the
                // two ids 5 and 7. An empty list is returned as is.
                if (ids.Any())
                    ids = ids.Select(c => c).Distinct().ToList();

                return ids;
            }
        }

        public List<Favorecido> Favorecidos
        {
            get { return favorecidos; }
            set
            {
                // Compared by reference as a List; the Favorecido equality override plays no part
                // here.
                if (Equals(favorecidos, value)) return;
                favorecidos = value;
                // FavorecidosComEmailAlterado filters this list, so it is announced along with it.
                OnPropertyChanged(nameof(FavorecidosComEmailAlterado));
                OnPropertyChanged(nameof(Favorecidos));
            }
        }

        /// <summary>
        /// Payees whose Email no longer matches EmailOriginal by ordinal, case-sensitive
        /// comparison, so a value that differs only in letter case counts as changed. Returns null
        /// when Favorecidos is null and a new list on each read otherwise. Editing Email on an item
        /// raises no event for this property.
        /// </summary>
        public List<Favorecido> FavorecidosComEmailAlterado => Favorecidos?.Where(f => f.Email != f.EmailOriginal).ToList();

        /// <summary>
        /// IgnoreDataMember keeps this property and the next two out of data-contract
        /// serialization, so a round trip through that serializer does not carry them.
        /// </summary>
        [IgnoreDataMember] public List<OrigemDeContaAPagarDTO> Origens
        {
            get { return origens; }
            set
            {
                if (Equals(origens, value)) return;
                origens = value;
                OnPropertyChanged(nameof(Origens));
            }
        }

        [IgnoreDataMember] 
        public string NomeDoImovelRural
        {
            get { return nomeDoImovelRural; }
            set
            {
                if (string.Equals(nomeDoImovelRural, value)) return;
                nomeDoImovelRural = value;
                OnPropertyChanged(nameof(NomeDoImovelRural));
            }
        }

        [IgnoreDataMember]
        public ContasAPagarDTO ContasAPagarAtualizadas {
            get { return contasAPagarAtualizadas; }
            set
            {
                if (Equals(contasAPagarAtualizadas, value)) return;
                contasAPagarAtualizadas = value;
                OnPropertyChanged(nameof(ContasAPagarAtualizadas));
            }
        }

        /// <summary>
        /// Each flag is true when Aprovacao equals the code of one SituacaoDeAprovacaoVO entry. The
        /// flags are read-only and are announced by the Aprovacao setter.
        /// </summary>
        public bool IsPendente => Aprovacao == SituacaoDeAprovacaoVO.Pendente.Codigo;

        public bool IsAprovada => Aprovacao == SituacaoDeAprovacaoVO.Aprovada.Codigo;

        public bool IsIndeferida => Aprovacao == SituacaoDeAprovacaoVO.Indeferida.Codigo;

        public bool IsCancelada => Aprovacao == SituacaoDeAprovacaoVO.Cancelada.Codigo;

        /// <summary>
        /// Splits every payment with the same Parcelamento, so all payments end up with the same
        /// number of instalments, which PagamentosDaParcela relies on. Pagamentos and Parcelamento
        /// must both be set. Calling it again replaces each payment's previous Parcelas.
        /// </summary>
        public void DivideEmParcelas()
        {
            foreach (var pagamento in Pagamentos)
            {
                pagamento.DivideEmParcelas(Parcelamento);
            }
        }

        /// <summary>
        /// Returns the instalment with the given 1-based number from each payment, in the order of
        /// Pagamentos. The result is a new list holding references to the existing instalment
        /// objects.
        /// </summary>
        public List<Pagamento> PagamentosDaParcela(int numeroDaParcela)
        {
            var pagamentos = new List<Pagamento>();
            foreach (var pagamento in Pagamentos)
            {
                // Number 1 reads index 0. DivideEmParcelas must have run first, because Parcelas
                // is null before that. A number outside 1 to the instalment count throws
                // ArgumentOutOfRangeException.
                pagamentos.Add(pagamento.Parcelas[numeroDaParcela - 1]);
            }

            return pagamentos;
        }

        /// <summary>
        /// One payable title inside the batch: its amounts in local and foreign currency, supplier
        /// and document data, a slot for an error message and, after DivideEmParcelas, its own
        /// instalments as further Pagamento objects.
        /// </summary>
        public class Pagamento : INotifyPropertyChanged
        {
            private DateTime dataVencimento;
            private int id;
            private int idContaAPagar;
            private int idMoeda;
            private string numeroDocumento;
            private decimal valorPrincipalEmMoedaEstrangeira;
            private decimal valorDosJurosEmMoedaEstrangeira;
            private decimal taxaDeCambio;
            private decimal valorPrincipal;
            private decimal valorDosJuros;
            private decimal valorDaMulta;
            private decimal valorDeOutrosAcrescimos;
            private decimal valorDaVariacaoCambial;
            private decimal valorDosDescontos;
            private decimal valorBaixaProvisaoJuros;
            private int? idMovimentacaoFinanceira;
            private int idFornecedor;
            private string nomeDoFornecedor;
            private int idAnoAgricola;
            private string numeroParcela;
            private int? idNotificacao;
            private string origemDaContaAPagar;
            private string formaDeCobranca;
            private decimal valorDoDepositoAoFornecedor;
            private string mensagemDeErro;
            private List<Pagamento> parcelas;

            public int Id {
                get { return id; }
                set
                {
                    if (id == value) return;
                    id = value;
                    OnPropertyChanged(nameof(Id));
                }
            }

            public int IdContaAPagar {
                get { return idContaAPagar; }
                set
                {
                    if (idContaAPagar == value) return;
                    idContaAPagar = value;
                    OnPropertyChanged(nameof(IdContaAPagar));
                }
            }

            public int IdMoeda {
                get { return idMoeda; }
                set
                {
                    if (idMoeda == value) return;
                    idMoeda = value;
                    OnPropertyChanged(nameof(IdMoeda));
                }
            }

            public DateTime DataVencimento {
                get { return dataVencimento; }
                set
                {
                    if (DateTime.Equals(dataVencimento, value)) return;
                    // Stored through ToUtc, as in DataDePagamento, so the value read back may
                    // differ from the one assigned.
                    dataVencimento = value.ToUtc();
                    OnPropertyChanged(nameof(DataVencimento));
                }
            }

            public string NumeroDocumento {
                get { return numeroDocumento; }
                set
                {
                    if (string.Equals(numeroDocumento, value)) return;
                    numeroDocumento = value;
                    OnPropertyChanged(nameof(NumeroDocumento));
                }
            }

            /// <summary>
            /// Foreign-currency amounts and TaxaDeCambio enter neither ValorParaPagamento nor the
            /// instalments built by DivideEmParcelas.
            /// </summary>
            public decimal ValorPrincipalEmMoedaEstrangeira {
                get { return valorPrincipalEmMoedaEstrangeira; }
                set
                {
                    if (decimal.Equals(valorPrincipalEmMoedaEstrangeira, value)) return;
                    valorPrincipalEmMoedaEstrangeira = value;
                    OnPropertyChanged(nameof(ValorPrincipalEmMoedaEstrangeira));
                }
            }

            public decimal ValorDosJurosEmMoedaEstrangeira {
                get { return valorDosJurosEmMoedaEstrangeira; }
                set
                {
                    if (decimal.Equals(valorDosJurosEmMoedaEstrangeira, value)) return;
                    valorDosJurosEmMoedaEstrangeira = value;
                    OnPropertyChanged(nameof(ValorDosJurosEmMoedaEstrangeira));
                }
            }

            public decimal TaxaDeCambio {
                get { return taxaDeCambio; }
                set
                {
                    if (decimal.Equals(taxaDeCambio, value)) return;
                    taxaDeCambio = value;
                    OnPropertyChanged(nameof(TaxaDeCambio));
                }
            }

            public decimal ValorPrincipal {
                get { return valorPrincipal; }
                set
                {
                    if (decimal.Equals(valorPrincipal, value)) return;
                    valorPrincipal = value;
                    // Every amount that enters ValorParaPagamento announces it before announcing
                    // itself, as do the five setters that follow.
                    OnPropertyChanged(nameof(ValorParaPagamento));
                    OnPropertyChanged(nameof(ValorPrincipal));
                }
            }

            public decimal ValorDosJuros {
                get { return valorDosJuros; }
                set
                {
                    if (decimal.Equals(valorDosJuros, value)) return;
                    valorDosJuros = value;
                    OnPropertyChanged(nameof(ValorParaPagamento));
                    OnPropertyChanged(nameof(ValorDosJuros));
                }
            }

            public decimal ValorDaMulta {
                get { return valorDaMulta; }
                set
                {
                    if (decimal.Equals(valorDaMulta, value)) return;
                    valorDaMulta = value;
                    OnPropertyChanged(nameof(ValorParaPagamento));
                    OnPropertyChanged(nameof(ValorDaMulta));
                }
            }

            public decimal ValorDeOutrosAcrescimos {
                get { return valorDeOutrosAcrescimos; }
                set
                {
                    if (decimal.Equals(valorDeOutrosAcrescimos, value)) return;
                    valorDeOutrosAcrescimos = value;
                    OnPropertyChanged(nameof(ValorParaPagamento));
                    OnPropertyChanged(nameof(ValorDeOutrosAcrescimos));
                }
            }

            public decimal ValorDaVariacaoCambial {
                get { return valorDaVariacaoCambial; }
                set
                {
                    if (decimal.Equals(valorDaVariacaoCambial, value)) return;
                    valorDaVariacaoCambial = value;
                    OnPropertyChanged(nameof(ValorParaPagamento));
                    OnPropertyChanged(nameof(ValorDaVariacaoCambial));
                }
            }

            public decimal ValorDosDescontos {
                get { return valorDosDescontos; }
                set
                {
                    if (decimal.Equals(valorDosDescontos, value)) return;
                    valorDosDescontos = value;
                    OnPropertyChanged(nameof(ValorParaPagamento));
                    OnPropertyChanged(nameof(ValorDosDescontos));
                }
            }

            public decimal ValorBaixaProvisaoJuros
            {
                get { return valorBaixaProvisaoJuros; }
                set
                {
                    // Not part of ValorParaPagamento, so this setter announces only itself;
                    // DivideEmParcelas still splits it across instalments.
                    if (decimal.Equals(valorBaixaProvisaoJuros, value)) return;
                    valorBaixaProvisaoJuros = value;
                    OnPropertyChanged(nameof(ValorBaixaProvisaoJuros));
                }
            }

            /// <summary>
            /// Net amount to pay: principal minus discounts plus fine, interest, exchange variation
            /// and other additions. Example: 1000 - 50 + 20 + 10 + 5 + 15 = 1000.
            /// ValorBaixaProvisaoJuros and ValorDoDepositoAoFornecedor are not included.
            /// </summary>
            public decimal ValorParaPagamento => ValorPrincipal - ValorDosDescontos + ValorDaMulta + ValorDosJuros +
                                                 ValorDaVariacaoCambial + ValorDeOutrosAcrescimos;

            public int? IdMovimentacaoFinanceira {
                get { return idMovimentacaoFinanceira; }
                set
                {
                    if (Nullable.Equals(idMovimentacaoFinanceira, value)) return;
                    idMovimentacaoFinanceira = value;
                    OnPropertyChanged(nameof(IdMovimentacaoFinanceira));
                }
            }

            public int IdFornecedor {
                get { return idFornecedor; }
                set
                {
                    if (idFornecedor == value) return;
                    idFornecedor = value;
                    OnPropertyChanged(nameof(IdFornecedor));
                }
            }

            public string NomeDoFornecedor {
                get { return nomeDoFornecedor; }
                set
                {
                    if (string.Equals(nomeDoFornecedor, value)) return;
                    nomeDoFornecedor = value;
                    OnPropertyChanged(nameof(NomeDoFornecedor));
                }
            }

            public int IdAnoAgricola {
                get { return idAnoAgricola; }
                set
                {
                    if (idAnoAgricola == value) return;
                    idAnoAgricola = value;
                    OnPropertyChanged(nameof(IdAnoAgricola));
                }
            }

            /// <summary>
            /// On instalments built by DivideEmParcelas this holds "number/total", for example
            /// "2/3".
            /// </summary>
            public string NumeroParcela {
                get { return numeroParcela; }
                set
                {
                    if (string.Equals(numeroParcela, value)) return;
                    numeroParcela = value;
                    OnPropertyChanged(nameof(NumeroParcela));
                }
            }

            public int? IdNotificacao {
                get { return idNotificacao; }
                set
                {
                    if (Nullable.Equals(idNotificacao, value)) return;
                    idNotificacao = value;
                    OnPropertyChanged(nameof(IdNotificacao));
                }
            }

            public string OrigemDaContaAPagar {
                get { return origemDaContaAPagar; }
                set
                {
                    if (string.Equals(origemDaContaAPagar, value)) return;
                    origemDaContaAPagar = value;
                    OnPropertyChanged(nameof(OrigemDaContaAPagar));
                }
            }

            public string FormaDeCobranca {
                get { return formaDeCobranca; }
                set
                {
                    if (string.Equals(formaDeCobranca, value)) return;
                    formaDeCobranca = value;
                    OnPropertyChanged(nameof(FormaDeCobranca));
                }
            }

            /// <summary>
            /// Kept apart from ValorParaPagamento and not copied into instalments.
            /// </summary>
            public decimal ValorDoDepositoAoFornecedor {
                get { return valorDoDepositoAoFornecedor; }
                set
                {
                    if (decimal.Equals(valorDoDepositoAoFornecedor, value)) return;
                    valorDoDepositoAoFornecedor = value;
                    OnPropertyChanged(nameof(ValorDoDepositoAoFornecedor));
                }
            }

            public string MensagemDeErro {
                get { return mensagemDeErro; }
                set
                {
                    if (string.Equals(mensagemDeErro, value)) return;
                    mensagemDeErro = value;
                    OnPropertyChanged(nameof(MensagemDeErro));
                }
            }

            /// <summary>
            /// Filled only by DivideEmParcelas, which the private setter enforces; null until that
            /// method runs.
            /// </summary>
            public List<Pagamento> Parcelas {
                get { return parcelas; }
                private set
                {
                    if (Equals(parcelas, value)) return;
                    parcelas = value;
                    OnPropertyChanged(nameof(Parcelas));
                }
            }

            /// <summary>
            /// Builds one instalment per entry of parcelamento.Parcelas, scaling every amount by
            /// that entry's share of ValorTotal and rounding to two places. It then pushes the
            /// rounding remainder of each amount onto the last instalment, so the instalments add
            /// up exactly to this payment. It needs at least one entry, because Last throws on an
            /// empty list, and a non-zero ValorTotal, because the decimal division throws
            /// DivideByZeroException.
            /// </summary>
            public void DivideEmParcelas(ParcelamentoDTO parcelamento)
            {
                // The new empty list is assigned and announced before any items are added; the
                // later Add calls raise no event.
                Parcelas = new List<Pagamento>();

                foreach (var parcela in parcelamento.Parcelas)
                {
                    // Share of this instalment; for example, 100 of a 300 total gives
                    // 0.3333333333333333333333333333.
                    decimal porcentagem = parcela.Valor / parcelamento.ValorTotal;
                    // Copies only the date, identity, supplier and document fields, plus
                    // NumeroParcela as "number/total". Other fields keep their defaults, among
                    // them Id, IdMoeda, the foreign-currency values, TaxaDeCambio and
                    // IdMovimentacaoFinanceira. decimal.Round uses banker's rounding here, so
                    // 0.125 becomes 0.12.
                    var valorParcela = new Pagamento
                                       {
                                           DataVencimento = DataVencimento,
                                           IdContaAPagar = IdContaAPagar,
                                           IdFornecedor = IdFornecedor,
                                           NomeDoFornecedor = NomeDoFornecedor,
                                           IdAnoAgricola = IdAnoAgricola,
                                           NumeroDocumento = NumeroDocumento,
                                           NumeroParcela = $@"{parcela.Numero}/{parcelamento.NumeroDeParcelas}",
                                           ValorPrincipal = decimal.Round(ValorPrincipal * porcentagem, 2),
                                           ValorDosDescontos = decimal.Round(ValorDosDescontos * porcentagem, 2),
                                           ValorDosJuros = decimal.Round(ValorDosJuros * porcentagem, 2),
                                           ValorDaMulta = decimal.Round(ValorDaMulta * porcentagem, 2),
                                           ValorDeOutrosAcrescimos = decimal.Round(ValorDeOutrosAcrescimos * porcentagem, 2),
                                           ValorDaVariacaoCambial = decimal.Round(ValorDaVariacaoCambial * porcentagem, 2),
                                           ValorBaixaProvisaoJuros = decimal.Round(ValorBaixaProvisaoJuros * porcentagem, 2)
                                       };
                    Parcelas.Add(valorParcela);
                }

                // Adds to the last instalment the difference between the payment's amount and the
                // sum of all instalments, the last one included. Example: a principal of 100 in
                // three equal shares rounds to 33.33 each, summing to 99.99, so the last becomes
                // 33.34. If the shares do not add up to ValorTotal, the last instalment absorbs
                // that gap too.
                Parcelas.Last().ValorPrincipal += ValorPrincipal - Parcelas.Sum(p => p.ValorPrincipal);

                Parcelas.Last().ValorDosDescontos += ValorDosDescontos - Parcelas.Sum(p => p.ValorDosDescontos);

                // The same correction for each remaining amount. Each assignment goes through the
                // setter and announces ValorParaPagamento on the last instalment.
                Parcelas.Last().ValorDosJuros += ValorDosJuros - Parcelas.Sum(p => p.ValorDosJuros);
                Parcelas.Last().ValorDaMulta += ValorDaMulta - Parcelas.Sum(p => p.ValorDaMulta);
                Parcelas.Last().ValorDeOutrosAcrescimos += ValorDeOutrosAcrescimos - Parcelas.Sum(p => p.ValorDeOutrosAcrescimos);
                Parcelas.Last().ValorDaVariacaoCambial += ValorDaVariacaoCambial - Parcelas.Sum(p => p.ValorDaVariacaoCambial);
                Parcelas.Last().ValorBaixaProvisaoJuros += ValorBaixaProvisaoJuros - Parcelas.Sum(p => p.ValorBaixaProvisaoJuros);
            }

            /// <summary>
            /// NonSerialized on the event's backing field keeps subscribers out of binary
            /// serialization, so a deserialized copy starts with none.
            /// </summary>
            [field: NonSerialized]
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Does nothing when no handler is subscribed; otherwise handlers run synchronously on
            /// the calling thread, inside the setter.
            /// </summary>
            protected void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Accounting account chosen for one kind of adjustment, with an optional business unit and
        /// cost centre, checked against the chart of accounts by Valida.
        /// </summary>
        public class ClassificacaoContabil : INotifyPropertyChanged
        {
            private string referencia;
            private int idConta;
            private int codigoReduzidoDaConta;
            private string nomeDaConta;
            /// <summary>
            /// ExigeUnidadeDeNegocio and ExigeCentroDeCustos are only stored; Valida decides from
            /// the flags of the matching ContaContabilDTO instead.
            /// </summary>
            private bool exigeUnidadeDeNegocio;
            private bool exigeCentroDeCustos;
            private int? idUnidadeDeNegocio;
            private string nomeDaUnidadeDeNegocio;
            private int? idCentroDeCusto;
            private string nomeDoCentroDeCusto;

            public string Referencia {
                get { return referencia; }
                set
                {
                    if (string.Equals(referencia, value)) return;
                    referencia = value;
                    OnPropertyChanged(nameof(Referencia));
                }
            }

            public int IdConta {
                get { return idConta; }
                set
                {
                    if (idConta == value) return;
                    idConta = value;
                    OnPropertyChanged(nameof(IdConta));
                }
            }

            public int CodigoReduzidoDaConta {
                get { return codigoReduzidoDaConta; }
                set
                {
                    if (codigoReduzidoDaConta == value) return;
                    codigoReduzidoDaConta = value;
                    OnPropertyChanged(nameof(CodigoReduzidoDaConta));
                }
            }

            public string NomeDaConta {
                get { return nomeDaConta; }
                set
                {
                    if (string.Equals(nomeDaConta, value)) return;
                    nomeDaConta = value;
                    OnPropertyChanged(nameof(NomeDaConta));
                }
            }

            public bool ExigeUnidadeDeNegocio {
                get { return exigeUnidadeDeNegocio; }
                set
                {
                    if (exigeUnidadeDeNegocio == value) return;
                    exigeUnidadeDeNegocio = value;
                    OnPropertyChanged(nameof(ExigeUnidadeDeNegocio));
                }
            }

            public bool ExigeCentroDeCustos {
                get { return exigeCentroDeCustos; }
                set
                {
                    if (exigeCentroDeCustos == value) return;
                    exigeCentroDeCustos = value;
                    OnPropertyChanged(nameof(ExigeCentroDeCustos));
                }
            }

            public int? IdUnidadeDeNegocio
            {
                get { return idUnidadeDeNegocio; }
                set
                {
                    if (Nullable.Equals(idUnidadeDeNegocio, value)) return;
                    idUnidadeDeNegocio = value;
                    OnPropertyChanged(nameof(IdUnidadeDeNegocio));
                }
            }

            public string NomeDaUnidadeDeNegocio
            {
                get { return nomeDaUnidadeDeNegocio; }
                set
                {
                    if (string.Equals(nomeDaUnidadeDeNegocio, value)) return;
                    nomeDaUnidadeDeNegocio = value;
                    OnPropertyChanged(nameof(NomeDaUnidadeDeNegocio));
                }
            }

            public int? IdCentroDeCusto
            {
                get { return idCentroDeCusto; }
                set
                {
                    if (Nullable.Equals(idCentroDeCusto, value)) return;
                    idCentroDeCusto = value;
                    OnPropertyChanged(nameof(IdCentroDeCusto));
                }
            }

            public string NomeDoCentroDeCusto
            {
                get { return nomeDoCentroDeCusto; }
                set
                {
                    if (string.Equals(nomeDoCentroDeCusto, value)) return;
                    nomeDoCentroDeCusto = value;
                    OnPropertyChanged(nameof(NomeDoCentroDeCusto));
                }
            }

            /// <summary>
            /// Throws at once on the first account problem: no account, one absent from
            /// contasContabeis, or one above the deepest level. Otherwise it gathers all unit and
            /// cost-centre problems into a single Exception. Referencia only labels the messages.
            /// </summary>
            public void Valida(IEnumerable<ContaContabilDTO> contasContabeis)
            {
                var mensagemDeErro = new StringBuilder();

                // Zero means no account was chosen, and nothing else is checked.
                if (IdConta == 0)
                    throw new Exception("Conta para " + Referencia + " não informada!");

                // When contasContabeis is empty, the lookup returns null and the method throws, so
                // the Max below never runs on an empty sequence.
                var conta = contasContabeis.Where(c => c.Id == IdConta).FirstOrDefault();

                if (conta == null)
                    throw new Exception("A conta informada para " + Referencia + " não consta no cadastro!");

                // The deepest Grau in the whole list marks analytic accounts. For example, with
                // grades 1 to 5 an account of grade 3 is rejected and only grade 5 passes.
                var ultimoGrau = contasContabeis.Select(c => c.Grau).Max();

                if (conta.Grau < ultimoGrau)
                    throw new Exception("A conta informada para " + Referencia + " não é analítica!");

                if (conta.ExigeUnidadeDeNegocios && !conta.ExigeCentroDeCustos)
                {
                    // A business unit must be present only when the account asks for a unit
                    // without a cost centre; 0 counts as missing. When the account requires both,
                    // only the cost centre is checked for presence.
                    if (!IdUnidadeDeNegocio.HasValue || IdUnidadeDeNegocio.Value == 0)
                        mensagemDeErro.AppendLine("Unidade de negócio para " + Referencia + " não informada!");
                }
                if (!conta.ExigeUnidadeDeNegocios)
                {
                    // A unit given for an account that does not use one is an error only when
                    // positive, so 0 or null pass.
                    if (IdUnidadeDeNegocio.HasValue)
                    {
                        if (IdUnidadeDeNegocio.Value > 0)
                            mensagemDeErro.AppendLine("Unidade de negócio desnecessária para " + Referencia + "!");
                    }
                }

                if (conta.ExigeCentroDeCustos)
                {
                    // Cost-centre presence check, with 0 counted as missing.
                    if (!IdCentroDeCusto.HasValue || IdCentroDeCusto.Value == 0)
                        mensagemDeErro.AppendLine("Centro de custos para " + Referencia + " não informado!");
                }
                if (!conta.ExigeCentroDeCustos)
                {
                    // Mirror of the unit rule: a positive cost centre on an account that does not
                    // use one is rejected.
                    if (IdCentroDeCusto.HasValue)
                    {
                        if (IdCentroDeCusto.Value > 0)
                            mensagemDeErro.AppendLine("Centro de custos desnecessário para " + Referencia + "!");
                    }
                }

                // All collected messages go out in a single Exception, one per line. Example: for
                // an account that requires a cost centre but no unit, giving unit 3 and no cost
                // centre yields both the "desnecessária" line and the "não informado" line.
                if (mensagemDeErro.Length > 0)
                    throw new Exception(mensagemDeErro.ToString());
            }

            [field: NonSerialized]
            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Payee of the batch, identified by supplier, holding the email to notify and the email it
        /// started with.
        /// </summary>
        public class Favorecido : INotifyPropertyChanged
        {
            private int idFornecedor;
            private string nome;
            private string cnpj;
            private string cpf;
            private string emailOriginal;
            private string email;

            public int IdFornecedor {
                get { return idFornecedor; }
                set
                {
                    if (idFornecedor == value) return;
                    idFornecedor = value;
                    OnPropertyChanged(nameof(IdFornecedor));
                }
            }

            public string Nome {
                get { return nome; }
                set
                {
                    if (string.Equals(nome, value)) return;
                    nome = value;
                    OnPropertyChanged(nameof(Nome));
                }
            }

            public string Cnpj
            {
                get { return cnpj; }
                set
                {
                    if (string.Equals(cnpj, value)) return;
                    cnpj = value;
                    OnPropertyChanged(nameof(Cnpj));
                }
            }

            public string Cpf {
                get { return cpf; }
                set
                {
                    if (string.Equals(cpf, value)) return;
                    cpf = value;
                    OnPropertyChanged(nameof(Cpf));
                }
            }

            /// <summary>
            /// Compared with Email by FavorecidosComEmailAlterado on the outer class to find edited
            /// addresses.
            /// </summary>
            public string EmailOriginal {
                get { return emailOriginal; }
                set
                {
                    if (string.Equals(emailOriginal, value)) return;
                    emailOriginal = value;
                    OnPropertyChanged(nameof(EmailOriginal));
                }
            }

            public string Email {
                get { return email; }
                set
                {
                    if (string.Equals(email, value)) return;
                    email = value;
                    OnPropertyChanged(nameof(Email));
                }
            }

            /// <summary>
            /// Two payees are equal when they share IdFornecedor, whatever their name or email. The
            /// argument is cast directly, so null throws NullReferenceException and a
            /// non-Favorecido throws InvalidCastException.
            /// </summary>
            public override bool Equals(object obj) => ((Favorecido)obj).IdFornecedor == IdFornecedor;

            /// <summary>
            /// Hashes the same field that Equals compares, so payees that are equal fall in the
            /// same bucket in dictionaries and hash sets.
            /// </summary>
            public override int GetHashCode() => IdFornecedor.GetHashCode();

            /// <summary>
            /// Checks only Email; Nome just labels the message.
            /// </summary>
            public void Valida()
            {
                var mensagemDeErro = new StringBuilder();
                // The checks form an else-if chain, so only the first failure is reported: null or
                // empty, then longer than 255 characters, then rejected by
                // ValidadorDeEmail.Valida. A 300-character value stops at the length check, and
                // the validator never sees it.
                if (string.IsNullOrEmpty(Email))
                    mensagemDeErro.AppendLine("Email do favorecido " + Nome + " não informado!");
                else if (Email.Length > 255)
                    mensagemDeErro.AppendLine("Email do favorecido " + Nome + " maior que 255 caracteres!");
                else if (!ValidadorDeEmail.Valida(Email))
                    mensagemDeErro.AppendLine("Email do favorecido " + Nome + " inválido!");

                // Throws a plain Exception carrying the message; nothing is thrown when Email
                // passes.
                if (mensagemDeErro.Length > 0)
                    throw new Exception(mensagemDeErro.ToString());
            }

            [field: NonSerialized]
            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Outer event, separate from those of the nested types; NonSerialized keeps its
        /// subscribers out of binary serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called only after a field has changed, so handlers always read the new value; it does
        /// nothing when there are no subscribers.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
