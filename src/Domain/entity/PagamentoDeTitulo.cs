/*
 * Maps one payment row to a database table through LINQ to SQL attributes, on top of BasicEntity.
 * Id and TimeStamp override the base properties with their own fields, marked as a
 * database-generated key and a row-version column. Every Column property keeps its own field,
 * which the setter writes only when the incoming value differs, and no setter raises
 * PropertyChanged. DataPagamento alone stores a converted value, the result of ToUtc, rather than
 * the one passed in. Two string properties without Column attributes are not mapped at all.
 */
using Infra;
using Infra.TypeExtension;
using System;
using System.Data.Linq.Mapping;
using System.Runtime.CompilerServices;

namespace Domain.entity
{
    /// <summary>
    /// [Table] with no Name maps the class to a table named after it; only members carrying
    /// [Column] take part in loads and saves.
    /// </summary>
    [Table]
    public class PagamentoDeTitulo: BasicEntity
    {
        /// <summary>
        /// Holds the value after ToUtc, not the one the caller assigned.
        /// </summary>
        DateTime dataPagamento;
        /// <summary>
        /// Own backing fields for the overridden Id and TimeStamp, so the base class's fields and
        /// its notifying setters are not used for this type.
        /// </summary>
        int _Id;
        byte[] _TimeStamp;
        private int _IdContaAPagar;
        /// <summary>
        /// Nullable ids map to nullable columns with null stored as NULL; the setters' != treats
        /// two nulls as equal, so assigning null over null writes nothing.
        /// </summary>
        private int? _IdContaCorrente;
        private string _FormaPagamento;
        private string _NumeroCheque;
        private string _NumeroComprovante;
        private int? _IdMovimentacaoFinanceira;
        /// <summary>
        /// Each amount is its own decimal column; nothing in this class totals the components or
        /// checks them against ValorPago.
        /// </summary>
        private decimal _ValorPrincipal;
        private decimal _ValorDosJuros;
        private decimal _ValorDaMulta;
        private decimal _ValorDeOutrosAcrescimos;
        private decimal _ValorDaVariacaoCambial;
        private decimal _ValorDosDescontos;
        private decimal _ValorPago;
        private decimal _ValorBaixaProvisaoJuros;
        private int? _IdNotificacao;
        /// <summary>
        /// The explicit zero initializers match decimal's default, so a new payment starts with
        /// these amounts and the rate at 0 until they are assigned or loaded.
        /// </summary>
        private decimal _ValorPrincipalEmMoedaEstrangeira=0;
        private decimal _ValorDosJurosEmMoedaEstrangeira=0;
        private decimal _TaxaDeCambio=0;

        /// <summary>
        /// IsDbGenerated tells LINQ to SQL to leave Id out of inserts and read the database value
        /// back into this property after SubmitChanges, so a new instance holds 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return _Id;
            }

            set
            {
                // Assigning the same id again is skipped; unlike the base Id setter, no
                // PropertyChanged is raised.
                if ((this._Id != value))
                {
                    this._Id = value;
                }
            }
        }

        /// <summary>
        /// IsVersion makes this the row-version column: LINQ to SQL uses it to detect concurrent
        /// edits on update and refreshes it after each save.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }

            set
            {
                // != on byte arrays compares references, so a fresh array with equal bytes still
                // replaces the field.
                if ((this._TimeStamp != value))
                {
                    this._TimeStamp = value;
                }
            }
        }

        [Column]
        public int IdContaAPagar
        {
            get
            {
                return this._IdContaAPagar;
            }

            set
            {
                if ((this._IdContaAPagar != value))
                {
                    this._IdContaAPagar = value;
                }
            }
        }

        /// <summary>
        /// The stored and mapped value is whatever ToUtc returns for the assigned DateTime.
        /// </summary>
        [Column]
        public DateTime DataPagamento
        {
            get
            {
                return dataPagamento;
            }

            set
            {
                // The check compares the caller's value with the already converted one, so if
                // ToUtc(x) differs from x, assigning x again still takes this branch, runs ToUtc
                // and rewrites the same result.
                if ((this.dataPagamento != value))
                {
                    this.dataPagamento = value.ToUtc();
                }
            }
        }

        [Column]
        public int? IdContaCorrente
        {
            get
            {
                return this._IdContaCorrente;
            }

            set
            {
                if ((this._IdContaCorrente != value))
                {
                    this._IdContaCorrente = value;
                }
            }
        }

        /// <summary>
        /// String != compares contents, so assigning an equal string held in a different instance
        /// is skipped; null compares equal only to null.
        /// </summary>
        [Column]
        public string FormaPagamento
        {
            get
            {
                return this._FormaPagamento;
            }

            set
            {
                if ((this._FormaPagamento != value))
                {
                    this._FormaPagamento = value;
                }
            }
        }

        [Column]
        public string NumeroCheque
        {
            get
            {
                return this._NumeroCheque;
            }

            set
            {
                if ((this._NumeroCheque != value))
                {
                    this._NumeroCheque = value;
                }
            }
        }

        [Column]
        public string NumeroComprovante
        {
            get
            {
                return this._NumeroComprovante;
            }

            set
            {
                if ((this._NumeroComprovante != value))
                {
                    this._NumeroComprovante = value;
                }
            }
        }

        [Column]
        public int? IdMovimentacaoFinanceira
        {
            get
            {
                return this._IdMovimentacaoFinanceira;
            }

            set
            {
                if ((this._IdMovimentacaoFinanceira != value))
                {
                    this._IdMovimentacaoFinanceira = value;
                }
            }
        }

        [Column]
        public decimal ValorPrincipal
        {
            get
            {
                return this._ValorPrincipal;
            }

            set
            {
                if ((this._ValorPrincipal != value))
                {
                    this._ValorPrincipal = value;
                }
            }
        }

        [Column]
        public decimal ValorDosJuros
        {
            get
            {
                return this._ValorDosJuros;
            }

            set
            {
                if ((this._ValorDosJuros != value))
                {
                    this._ValorDosJuros = value;
                }
            }
        }

        [Column]
        public decimal ValorDaMulta
        {
            get
            {
                return this._ValorDaMulta;
            }

            set
            {
                if ((this._ValorDaMulta != value))
                {
                    this._ValorDaMulta = value;
                }
            }
        }

        [Column]
        public decimal ValorDeOutrosAcrescimos
        {
            get
            {
                return this._ValorDeOutrosAcrescimos;
            }

            set
            {
                if ((this._ValorDeOutrosAcrescimos != value))
                {
                    this._ValorDeOutrosAcrescimos = value;
                }
            }
        }

        [Column]
        public decimal ValorDaVariacaoCambial
        {
            get
            {
                return this._ValorDaVariacaoCambial;
            }

            set
            {
                if ((this._ValorDaVariacaoCambial != value))
                {
                    this._ValorDaVariacaoCambial = value;
                }
            }
        }

        [Column]
        public decimal ValorDosDescontos
        {
            get
            {
                return this._ValorDosDescontos;
            }

            set
            {
                if ((this._ValorDosDescontos != value))
                {
                    this._ValorDosDescontos = value;
                }
            }
        }

        /// <summary>
        /// Stored exactly as assigned; it is not derived here from the component amounts above.
        /// </summary>
        [Column]
        public decimal ValorPago
        {
            get
            {
                return this._ValorPago;
            }

            set
            {
                if ((this._ValorPago != value))
                {
                    this._ValorPago = value;
                }
            }
        }

        [Column]
        public decimal ValorBaixaProvisaoJuros
        {
            get
            {
                return this._ValorBaixaProvisaoJuros;
            }

            set
            {
                if ((this._ValorBaixaProvisaoJuros != value))
                {
                    this._ValorBaixaProvisaoJuros = value;
                }
            }
        }

        [Column]
        public int? IdNotificacao
        {
            get
            {
                return this._IdNotificacao;
            }

            set
            {
                if ((this._IdNotificacao != value))
                {
                    this._IdNotificacao = value;
                }
            }
        }

        /// <summary>
        /// The foreign-currency amounts are independent columns; no setter converts between them
        /// and the local amounts using TaxaDeCambio.
        /// </summary>
        [Column]
        public decimal ValorPrincipalEmMoedaEstrangeira
        {
            get
            {
                return this._ValorPrincipalEmMoedaEstrangeira;
            }

            set
            {
                if ((this._ValorPrincipalEmMoedaEstrangeira != value))
                {
                    this._ValorPrincipalEmMoedaEstrangeira = value;
                }
            }
        }

        [Column]
        public decimal ValorDosJurosEmMoedaEstrangeira
        {
            get
            {
                return this._ValorDosJurosEmMoedaEstrangeira;
            }

            set
            {
                if ((this._ValorDosJurosEmMoedaEstrangeira != value))
                {
                    this._ValorDosJurosEmMoedaEstrangeira = value;
                }
            }
        }

        /// <summary>
        /// DbType float maps this decimal to a SQL float column, a binary double-precision type, so
        /// LINQ to SQL converts the value between decimal and floating point on each read and
        /// write.
        /// </summary>
        [Column(DbType="float")]
        public decimal TaxaDeCambio
        {
            get
            {
                return this._TaxaDeCambio;
            }

            set
            {
                if ((this._TaxaDeCambio != value))
                {
                    this._TaxaDeCambio = value;
                }
            }
        }

        /// <summary>
        /// Without a Column attribute this and SituacaoDaMovimentacaoFinanceira are neither loaded
        /// nor saved by LINQ to SQL; they hold only what other code assigns, and their setters
        /// raise nothing.
        /// </summary>
        string descricaoDaContaCorrente;
        public string DescricaoDaContaCorrente
        {
            get { return descricaoDaContaCorrente; }
            set
            {
                descricaoDaContaCorrente = value;
            }
        }
        string situacaoDaMovimentacaoFinanceira;
        public string SituacaoDaMovimentacaoFinanceira
        {
            get { return situacaoDaMovimentacaoFinanceira; }
            set
            {
                situacaoDaMovimentacaoFinanceira = value;
            }
        }
    }
}
