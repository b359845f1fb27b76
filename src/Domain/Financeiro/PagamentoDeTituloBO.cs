/*
 * Holds one payment against a payable title as a business object. Each setter stores a new value
 * only when it differs from the current one, and then calls ln with the jrMov member of the same
 * name, so assigning an unchanged value triggers nothing. The supplier is read lazily through the
 * repository and cached until IdFornecedor changes. Saving goes through Salva, which hands the
 * whole object to the repository's payment store and may also commit.
 */
namespace Domain.Financeiro {
    using System.Collections.Generic;
    using DataTransfer.DTO;
    using Domain.interfaces;

    /// <summary>
    /// Amounts are kept split by kind (principal, interest, fine, other additions, exchange
    /// variation, discounts) next to the total paid. No setter checks them against each other, so
    /// keeping ValorPago consistent with its parts is up to the caller.
    /// </summary>
    public class PagamentoDeTituloBO : BasicBO {
        /// <summary>
        /// Cache for the Fornecedor getter. Null means the supplier has not been loaded yet, and
        /// the IdFornecedor setter resets it to null.
        /// </summary>
        private ClienteFornecedorBO fornecedor;
        private List<int> numerosDosDocumentosDeOrigem;
        private int m_IdContaAPagar;
        private System.DateTime m_DataPagamento;
        private System.DateTime m_DataVencimento;
        private int? m_IdContaCorrente;
        private string m_FormaPagamento;
        private string m_NumeroDocumento;
        private string m_NumeroCheque;
        private string m_NumeroComprovante;
        private string m_NumeroParcela;
        private int? m_IdMovimentacaoFinanceira;
        private int? m_IdAdiantamento;
        private int m_IdFornecedor;
        /// <summary>
        /// The foreign-currency amounts and TaxaDeCambio are stored apart from ValorPrincipal and
        /// ValorDosJuros. Nothing here converts one into the other, so each must be set on its own.
        /// </summary>
        private decimal m_ValorPrincipalEmMoedaEstrangeira;
        private decimal m_ValorDosJurosEmMoedaEstrangeira;
        private decimal m_TaxaDeCambio;
        private decimal m_ValorPrincipal;
        private decimal m_ValorDosJuros;
        private decimal m_ValorDaMulta;
        private decimal m_ValorDeOutrosAcrescimos;
        private decimal m_ValorDaVariacaoCambial;
        private decimal m_ValorDosDescontos;
        private decimal m_ValorPago;
        private decimal m_ValorBaixaProvisaoJuros;
        private int? m_IdNotificacao;
        private int? m_IdContratoDeFinanciamento;

        /// <summary>
        /// Same pattern as every setter below. An equal value returns before the field or ln is
        /// touched, so ln runs only on a real change.
        /// </summary>
        public int IdContaAPagar {
          get { return this.m_IdContaAPagar; }
          set {
            if (this.m_IdContaAPagar == value) return;
            this.m_IdContaAPagar = value;
            this.ln(jrMov.IdContaAPagar);
          }
        }

        public System.DateTime DataPagamento {
          get { return this.m_DataPagamento; }
          set {
            // DateTime.Equals compares ticks only. A value that differs only in Kind counts as
            // unchanged, so neither the field nor ln is touched.
            if (System.DateTime.Equals(this.m_DataPagamento, value)) return;
            this.m_DataPagamento = value;
            this.ln(jrMov.DataPagamento);
          }
        }

        public System.DateTime DataVencimento {
          get { return this.m_DataVencimento; }
          set {
            if (System.DateTime.Equals(this.m_DataVencimento, value)) return;
            this.m_DataVencimento = value;
            this.ln(jrMov.DataVencimento);
          }
        }

        public int? IdContaCorrente {
          get { return this.m_IdContaCorrente; }
          set {
            // Nullable.Equals treats null and null as equal, but null and 0 as different, so
            // clearing an id or setting it to 0 both count as changes.
            if (System.Nullable.Equals(this.m_IdContaCorrente, value)) return;
            this.m_IdContaCorrente = value;
            this.ln(jrMov.IdContaCorrente);
          }
        }

        public string FormaPagamento {
          get { return this.m_FormaPagamento; }
          set {
            // The ordinal comparison is case sensitive, so changing "a" to "A" counts as a change
            // and reaches ln, while null to null does not.
            if (string.Equals(this.m_FormaPagamento, value, System.StringComparison.Ordinal)) return;
            this.m_FormaPagamento = value;
            this.ln(jrMov.FormaPagamento);
          }
        }

        public string NumeroDocumento {
          get { return this.m_NumeroDocumento; }
          set {
            if (string.Equals(this.m_NumeroDocumento, value, System.StringComparison.Ordinal)) return;
            this.m_NumeroDocumento = value;
            this.ln(jrMov.NumeroDocumento);
          }
        }

        public string NumeroCheque {
          get { return this.m_NumeroCheque; }
          set {
            if (string.Equals(this.m_NumeroCheque, value, System.StringComparison.Ordinal)) return;
            this.m_NumeroCheque = value;
            this.ln(jrMov.NumeroCheque);
          }
        }

        public string NumeroComprovante {
          get { return this.m_NumeroComprovante; }
          set {
            if (string.Equals(this.m_NumeroComprovante, value, System.StringComparison.Ordinal)) return;
            this.m_NumeroComprovante = value;
            this.ln(jrMov.NumeroComprovante);
          }
        }

        public string NumeroParcela {
          get { return this.m_NumeroParcela; }
          set {
            if (string.Equals(this.m_NumeroParcela, value, System.StringComparison.Ordinal)) return;
            this.m_NumeroParcela = value;
            this.ln(jrMov.NumeroParcela);
          }
        }

        public int? IdMovimentacaoFinanceira {
          get { return this.m_IdMovimentacaoFinanceira; }
          set {
            if (System.Nullable.Equals(this.m_IdMovimentacaoFinanceira, value)) return;
            this.m_IdMovimentacaoFinanceira = value;
            this.ln(jrMov.IdMovimentacaoFinanceira);
          }
        }

        public int? IdAdiantamento {
          get { return this.m_IdAdiantamento; }
          set {
            if (System.Nullable.Equals(this.m_IdAdiantamento, value)) return;
            this.m_IdAdiantamento = value;
            this.ln(jrMov.IdAdiantamento);
          }
        }

        public int IdFornecedor {
          get { return this.m_IdFornecedor; }
          set {
            if (this.m_IdFornecedor == value) return;
            this.m_IdFornecedor = value;
            // Dropping the cached supplier makes the next Fornecedor read query the repository
            // with the new id. ln is then called for both the navigation property and the id,
            // because Fornecedor depends on the id.
            this.fornecedor = null;
            this.ln(jrMov.Fornecedor);
            this.ln(jrMov.IdFornecedor);
          }
        }

        public decimal ValorPrincipalEmMoedaEstrangeira {
          get { return this.m_ValorPrincipalEmMoedaEstrangeira; }
          set {
            // decimal.Equals compares numeric value and ignores scale, so replacing 10.0 with
            // 10.00 counts as no change and ln is not called.
            if (decimal.Equals(this.m_ValorPrincipalEmMoedaEstrangeira, value)) return;
            this.m_ValorPrincipalEmMoedaEstrangeira = value;
            this.ln(jrMov.ValorPrincipalEmMoedaEstrangeira);
          }
        }

        public decimal ValorDosJurosEmMoedaEstrangeira {
          get { return this.m_ValorDosJurosEmMoedaEstrangeira; }
          set {
            if (decimal.Equals(this.m_ValorDosJurosEmMoedaEstrangeira, value)) return;
            this.m_ValorDosJurosEmMoedaEstrangeira = value;
            this.ln(jrMov.ValorDosJurosEmMoedaEstrangeira);
          }
        }

        public decimal TaxaDeCambio {
          get { return this.m_TaxaDeCambio; }
          set {
            if (decimal.Equals(this.m_TaxaDeCambio, value)) return;
            this.m_TaxaDeCambio = value;
            this.ln(jrMov.TaxaDeCambio);
          }
        }

        public decimal ValorPrincipal {
          get { return this.m_ValorPrincipal; }
          set {
            if (decimal.Equals(this.m_ValorPrincipal, value)) return;
            this.m_ValorPrincipal = value;
            this.ln(jrMov.ValorPrincipal);
          }
        }

        public decimal ValorDosJuros {
          get { return this.m_ValorDosJuros; }
          set {
            if (decimal.Equals(this.m_ValorDosJuros, value)) return;
            this.m_ValorDosJuros = value;
            this.ln(jrMov.ValorDosJuros);
          }
        }

        public decimal ValorDaMulta {
          get { return this.m_ValorDaMulta; }
          set {
            if (decimal.Equals(this.m_ValorDaMulta, value)) return;
            this.m_ValorDaMulta = value;
            this.ln(jrMov.ValorDaMulta);
          }
        }

        public decimal ValorDeOutrosAcrescimos {
          get { return this.m_ValorDeOutrosAcrescimos; }
          set {
            if (decimal.Equals(this.m_ValorDeOutrosAcrescimos, value)) return;
            this.m_ValorDeOutrosAcrescimos = value;
            this.ln(jrMov.ValorDeOutrosAcrescimos);
          }
        }

        public decimal ValorDaVariacaoCambial {
          get { return this.m_ValorDaVariacaoCambial; }
          set {
            if (decimal.Equals(this.m_ValorDaVariacaoCambial, value)) return;
            this.m_ValorDaVariacaoCambial = value;
            this.ln(jrMov.ValorDaVariacaoCambial);
          }
        }

        public decimal ValorDosDescontos {
          get { return this.m_ValorDosDescontos; }
          set {
            if (decimal.Equals(this.m_ValorDosDescontos, value)) return;
            this.m_ValorDosDescontos = value;
            this.ln(jrMov.ValorDosDescontos);
          }
        }

        public decimal ValorPago {
          get { return this.m_ValorPago; }
          set {
            if (decimal.Equals(this.m_ValorPago, value)) return;
            this.m_ValorPago = value;
            // ValorPago is stored as given. It is not derived from principal plus additions minus
            // discounts.
            this.ln(jrMov.ValorPago);
          }
        }

        public decimal ValorBaixaProvisaoJuros {
          get { return this.m_ValorBaixaProvisaoJuros; }
          set {
            if (decimal.Equals(this.m_ValorBaixaProvisaoJuros, value)) return;
            this.m_ValorBaixaProvisaoJuros = value;
            this.ln(jrMov.ValorBaixaProvisaoJuros);
          }
        }

        public int? IdNotificacao {
          get { return this.m_IdNotificacao; }
          set {
            if (System.Nullable.Equals(this.m_IdNotificacao, value)) return;
            this.m_IdNotificacao = value;
            this.ln(jrMov.IdNotificacao);
          }
        }

        public int? IdContratoDeFinanciamento {
          get { return this.m_IdContratoDeFinanciamento; }
          set {
            if (System.Nullable.Equals(this.m_IdContratoDeFinanciamento, value)) return;
            this.m_IdContratoDeFinanciamento = value;
            this.ln(jrMov.IdContratoDeFinanciamento);
          }
        }

        /// <summary>
        /// Loads the supplier on first read and caches it. Later reads return the same instance
        /// until IdFornecedor changes.
        /// </summary>
        public ClienteFornecedorBO Fornecedor {
            get {
                if (this.fornecedor != null) return this.fornecedor;
                // Looks the supplier up by the current IdFornecedor. This is the only place the
                // cache is filled.
                this.fornecedor = this.repositorio.ClientesFornecedores.Consulta(this.IdFornecedor);
                // When no supplier is found, the getter throws instead of returning null. Nothing
                // is cached in that case, so every later read queries the repository again.
                if (null == this.fornecedor) throw new System.Exception("Fornecedor não encontrado!");
                // Keeps the loaded supplier's own repository if it has one. Otherwise the supplier
                // gets this object's repository.
                this.fornecedor.Repositorio = this.fornecedor.Repositorio ?? this.repositorio;
                return this.fornecedor;
            }
        }

        public PagamentoDeTituloBO()
        { }

		/// <summary>
		/// Stores the repository that the Fornecedor lookup and Salva both go through.
		/// </summary>
		public PagamentoDeTituloBO(IRepositorio repositorio) {
			this.repositorio = repositorio;
		}

		/// <summary>
		/// Saves by passing this whole object to SalvaPagamento. With submitChanges false,
		/// SubmitChanges is not called here and is left to the caller, for example to commit
		/// several saves at once.
		/// </summary>
		public void Salva(bool submitChanges) {
            repositorio.PagamentosDeTitulos.SalvaPagamento(this);
            if (submitChanges)
                repositorio.SubmitChanges();
        }
    }
}
