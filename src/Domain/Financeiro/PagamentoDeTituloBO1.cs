/*
 * Holds the data for settling an account payable: the payment date, the bank account, the payment
 * form and document numbers, and the breakdown of the paid amount into principal, interest, fine,
 * other additions, exchange variation and discounts. Each setter compares the new value with the
 * current one and calls OnPropertyChanged only on a change. ContaAPagar is loaded lazily from
 * IdContaAPagar through the inherited repositorio and cached. Changing IdContaAPagar drops that
 * cache, so the next read fetches the matching record.
 */
using System;

namespace Domain.Financeiro
{
    public class PagamentoDeTituloBO1 : BasicBO
    {
        private decimal valorBaixaProvisaoJuros;
        private ContaAPagarBO contaAPagar;
        private int idContaAPagar;
        private DateTime dataPagamento;
        private int? idContaCorrente;
        private string formaPagamento;
        private string numeroCheque;
        private string numeroComprovante;
        private int? idMovimentacaoFinanceira;
        private decimal valorPrincipal;
        private decimal valorDosJuros;
        private decimal valorDaMulta;
        private decimal valorDeOutrosAcrescimos;
        private decimal valorDaVariacaoCambial;
        private decimal valorDosDescontos;
        private decimal valorPago;
        private int? idNotificacao;

        /// <summary>
        /// The cached ContaAPagar is cleared when the id changes, so the object never pairs a new
        /// id with the old record. Notifications are raised for both properties because both now
        /// read differently.
        /// </summary>
        public int IdContaAPagar
        {
            get => idContaAPagar;
            set
            {
                if (idContaAPagar == value) return;

                idContaAPagar = value;
                contaAPagar = null;

                OnPropertyChanged(nameof(ContaAPagar));
                OnPropertyChanged(nameof(IdContaAPagar));
            }
        }

        public DateTime DataPagamento { 
            get => dataPagamento; 
            set
            {
                // DateTime equality compares ticks only and ignores Kind. A UTC and a local value
                // with the same ticks count as unchanged.
                if (DateTime.Equals(dataPagamento, value)) return;

                dataPagamento = value;

                OnPropertyChanged(nameof(DataPagamento));
            }
        }

        public int? IdContaCorrente
        {
            get => idContaCorrente;
            set
            {
                // Lifted nullable comparison: null == null is true, so no notification fires. Null
                // against 0 is false, so switching between them notifies.
                if (this.idContaCorrente == value) return;

                this.idContaCorrente = value;

                OnPropertyChanged(nameof(IdContaCorrente));
            }
        }

        public string FormaPagamento
        {
            get => formaPagamento;
            set
            {
                if (string.Equals(formaPagamento, value)) return;

                formaPagamento = value;

                OnPropertyChanged(nameof(FormaPagamento));
            }
        }

        public string NumeroCheque
        {
            get => numeroCheque;
            set
            {
                if (string.Equals(numeroCheque, value)) return;

                numeroCheque = value;

                OnPropertyChanged(nameof(NumeroCheque));
            }
        }

        public string NumeroComprovante
        {
            get => numeroComprovante;
            set
            {
                if (string.Equals(numeroComprovante, value)) return;

                numeroComprovante = value;

                OnPropertyChanged(nameof(NumeroComprovante));
            }
        }

        public int? IdMovimentacaoFinanceira
        {
            get => idMovimentacaoFinanceira;
            set
            {
                if (idMovimentacaoFinanceira == value) return;

                idMovimentacaoFinanceira = value;

                OnPropertyChanged(nameof(IdMovimentacaoFinanceira));
            }
        }

        /// <summary>
        /// Decimal equality ignores scale. Setting 10.00m over 10.0m is treated as unchanged, so
        /// the stored scale stays 10.0m and no notification fires. This holds for every decimal
        /// setter here.
        /// </summary>
        public decimal ValorPrincipal {
            get => valorPrincipal; set
            {
                if (valorPrincipal == value) return;

                valorPrincipal = value;

                OnPropertyChanged(nameof(ValorPrincipal));
            }
        }

        public decimal ValorDosJuros {
            get => valorDosJuros;
            set
            {
                if (decimal.Equals(valorDosJuros, value)) return;

                valorDosJuros = value;

                OnPropertyChanged(nameof(ValorDosJuros));
            }
        }

        public decimal ValorDaMulta {
            get => valorDaMulta;
            set
            {
                if (decimal.Equals(valorDaMulta, value)) return;

                valorDaMulta = value;

                OnPropertyChanged(nameof(ValorDaMulta));
            }
        }

        public decimal ValorDeOutrosAcrescimos {
            get => valorDeOutrosAcrescimos;
            set
            {
                if (valorDeOutrosAcrescimos == value) return;

                valorDeOutrosAcrescimos = value;

                OnPropertyChanged(nameof(ValorDeOutrosAcrescimos));
            }
        }

        public decimal ValorDaVariacaoCambial
        {
            get => valorDaVariacaoCambial;
            set
            {
                if (decimal.Equals(valorDaVariacaoCambial, value)) return;

                valorDaVariacaoCambial = value;

                OnPropertyChanged(nameof(ValorDaVariacaoCambial));
            }
        }

        public decimal ValorDosDescontos {
            get => valorDosDescontos;
            set
            {
                if (decimal.Equals(valorDosDescontos, value)) return;

                valorDosDescontos = value;

                OnPropertyChanged(nameof(ValorDosDescontos));
            }
        }

        public decimal ValorPago {
            get => valorPago;
            set
            {
                if (decimal.Equals(valorPago, value)) return;

                valorPago = value;

                OnPropertyChanged(nameof(ValorPago));
            }
        }

        public decimal ValorBaixaProvisaoJuros
        {
            get => valorBaixaProvisaoJuros;
            set
            {
                if (decimal.Equals(valorBaixaProvisaoJuros, value)) return;

                valorBaixaProvisaoJuros = value;

                OnPropertyChanged(nameof(ValorBaixaProvisaoJuros));
            }
        }

        public int? IdNotificacao 
        {
            get => idNotificacao;
            set
            {
                if (idNotificacao == value) return;

                idNotificacao = value;

                OnPropertyChanged(nameof(IdNotificacao));
            }
        }

        /// <summary>
        /// This getter never returns null. It either returns the cached record, loads and caches
        /// one, or throws.
        /// </summary>
        public ContaAPagarBO ContaAPagar
        {
            get
            {
                if (this.contaAPagar != null) return this.contaAPagar;

                // This check comes before the lookup, so a missing repository gives a clear
                // message instead of a null dereference.
                if (this.repositorio == null)
                {
                    throw new Exception("Sem acesso ao repositório!");
                }

                this.contaAPagar = this.repositorio.ContasAPagar.Consulta(IdContaAPagar);

                // A missing record throws with the id rather than caching null, so every read of
                // an unknown id throws again.
                if (this.contaAPagar == null)
                {
                    throw new Exception($"Conta a pagar {IdContaAPagar} não encontrada!");
                }

                // A repository the loaded record already carries is kept. Otherwise it inherits
                // this object's, so its own lazy lookups can work.
                this.contaAPagar.Repositorio = this.contaAPagar.Repositorio ?? this.repositorio;

                return this.contaAPagar;
            }
        }
    }
}
