/*
 * A LINQ to SQL entity for an account receivable. It holds mapped columns, unmapped display fields
 * filled from outside, and a set of amounts derived from them. Every setter stores a new value
 * only when it differs from the current one, then calls SendPropertyChanged for its own name and
 * for any computed property that depends on it. Each component amount (principal, discounts, fine,
 * interest, other additions, exchange variation, and their received counterparts) calls
 * CalculaValores after it is stored, which rebuilds the totals and the balance. BOChanged and
 * OrigemChanged match PropertyChangedEventHandler and copy ids from another object's
 * property-change events into IdFatura and IdOrigem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using DataTransfer.DTO;

namespace Domain.entity
{
    /// <summary>
    /// The attribute gives no Name, so LINQ to SQL uses the class name as the table name; only
    /// members marked with a Column attribute are read and written to that table.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute]
    public class ContaAReceber : BasicEntity
    {
        #region Primitive Properties
        private int _Id;

        /// <summary>
        /// LINQ to SQL treats this as the primary key and fills it with the database-generated
        /// value after an insert, so new instances keep their default until they are submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this._Id; }
            set
            {
                // Every setter here follows this shape: compare, store, notify only on a real
                // change, so assigning the value already held raises no notification and, for
                // amounts, does not rerun CalculaValores.
                if ((this._Id != value))
                {
                    this._Id = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.Id);
                }
            }
        }

        private byte[] _TimeStamp;

        /// <summary>
        /// As the version column, LINQ to SQL uses this value for optimistic concurrency checks on
        /// update and refreshes it from the database after a write.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this._TimeStamp; }
            set
            {
                // The != operator on byte[] compares references, so a new array holding the same
                // bytes still counts as a change and raises a notification.
                if ((this._TimeStamp != value))
                {
                    this._TimeStamp = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.TimeStamp);
                }
            }
        }

        /// <summary>
        /// Candidate values for Tipo; IsPrevisao and IsTitulo compare Tipo with the first two of
        /// these using ordinal, case-sensitive equality.
        /// </summary>
        public const string Previsao = "Previsao";
        public const string Titulo = "Titulo";
        public const string Internet = "Internet";
        public const string Dinheiro = "Dinheiro";
        public const string Cheque = "Cheque";
        public const string GerenciadorFinanceiro = "Gerenciador financeiro";
        public const string Cnab = "CNAB";
        public const string Outra = "Outra";

        private string _Tipo;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public string Tipo
        {
            get { return this._Tipo; }
            set
            {
                // The static string.Equals is null-safe and ordinal, so null to null is no change,
                // while null to an empty string is a change.
                if ((string.Equals(this._Tipo, value) == false))
                {
                    this._Tipo = value;
                    // IsPrevisao and IsTitulo have no setters and are computed from Tipo, so their
                    // notifications are raised here whenever Tipo changes.
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IsPrevisao);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IsTitulo);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.Tipo);
                }
            }
        }

        private System.DateTime dataVencimento;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public System.DateTime DataVencimento
        {
            get { return this.dataVencimento; ; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so assigning the same
                // instant with a different Kind is treated as no change and the stored Kind stays
                // as it was.
                if ((dataVencimento.Equals(value) == false))
                {
                    // SpecifyKind only relabels the value as UTC and does not shift the clock
                    // time, so 10:00 local is stored as 10:00 UTC.
                    dataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    // Vencimento is the dd/MM/yyyy text built from this date, so its notification
                    // is raised along with this one.
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.Vencimento);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.DataVencimento);
                }
            }
        }

        private System.DateTime dataFluxoDeCaixa;

        [Column]
        public System.DateTime DataFluxoDeCaixa
        {
            get { return this.dataFluxoDeCaixa; ; }
            set
            {
                if ((this.dataFluxoDeCaixa.Equals(value) == false))
                {
                    // As with the due date, the value is relabelled as UTC without any conversion
                    // of its clock time.
                    this.dataFluxoDeCaixa = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.DataFluxoDeCaixa);
                }
            }
        }

        private System.Nullable<System.DateTime> dataEmissao;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public System.Nullable<System.DateTime> DataEmissao
        {
            get { return this.dataEmissao; }
            set
            {
                // Lifted != on DateTime? counts null to a date, and a date to null, as a change,
                // and otherwise compares ticks only.
                if ((dataEmissao != value))
                {
                    // A null is kept as null; a date has only its Kind set to UTC.
                    dataEmissao = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.DataEmissao);
                }
            }
        }

        private decimal valorPrincipal;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public decimal ValorPrincipal
        {
            get { return this.valorPrincipal; }
            set
            {
                if ((this.valorPrincipal != value))
                {
                    this.valorPrincipal = value;
                    // ValorParaRecebimento reads the principal directly, so it is notified here
                    // before CalculaValores recomputes the other totals.
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorParaRecebimento);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorPrincipal);
                    // Rebuilds Valor, ValorRecebido, the combined totals and SaldoAReceber from
                    // the new principal.
                    CalculaValores();
                }
            }
        }

        private decimal valorDosJurosAReceber;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public decimal ValorDosJurosAReceber
        {
            get { return this.valorDosJurosAReceber; }
            set
            {
                if ((this.valorDosJurosAReceber != value))
                {
                    this.valorDosJurosAReceber = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDosJurosAReceber);
                    // The amount still due for interest is one half of ValorDosJuros;
                    // CalculaValores adds it to the interest already received.
                    CalculaValores();
                }
            }
        }

        private decimal valorDaMultaAReceber;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public decimal ValorDaMultaAReceber
        {
            get { return this.valorDaMultaAReceber; }
            set
            {
                if ((this.valorDaMultaAReceber != value))
                {
                    this.valorDaMultaAReceber = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDaMultaAReceber);
                    // The fine still due feeds both ValorDaMulta and SaldoAReceber through
                    // CalculaValores.
                    CalculaValores();
                }
            }
        }

        private decimal valorDeOutrosAcrescimosAReceber;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public decimal ValorDeOutrosAcrescimosAReceber
        {
            get { return this.valorDeOutrosAcrescimosAReceber; }
            set
            {
                if ((this.valorDeOutrosAcrescimosAReceber != value))
                {
                    this.valorDeOutrosAcrescimosAReceber = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDeOutrosAcrescimosAReceber);
                    CalculaValores();
                }
            }
        }

        private decimal valorDosDescontosAAplicar;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public decimal ValorDosDescontosAAplicar
        {
            get { return this.valorDosDescontosAAplicar; }
            set
            {
                if ((this.valorDosDescontosAAplicar != value))
                {
                    this.valorDosDescontosAAplicar = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDosDescontosAAplicar);
                    // Discounts still to apply are subtracted twice in CalculaValores: once inside
                    // ValorDosDescontos, for Valor, and again directly from SaldoAReceber.
                    CalculaValores();
                }
            }
        }

        private decimal valorDaVariacaoCambial;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public decimal ValorDaVariacaoCambial
        {
            get { return this.valorDaVariacaoCambial; }
            set
            {
                if ((this.valorDaVariacaoCambial != value))
                {
                    this.valorDaVariacaoCambial = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDaVariacaoCambial);
                    // The exchange variation enters Valor and ValorDaVariacaoCambialAReceber, but
                    // not ValorParaRecebimento.
                    CalculaValores();
                }
            }
        }

        private int _IdEmpresa;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public int IdEmpresa
        {
            get { return this._IdEmpresa; }
            set
            {
                if ((this._IdEmpresa != value))
                {
                    this._IdEmpresa = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdEmpresa);
                }
            }
        }

        private int _IdCliente;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public int IdCliente
        {
            get { return this._IdCliente; }
            set
            {
                if ((this._IdCliente != value))
                {
                    this._IdCliente = value;
                    // NomeECodigoDoCliente is built from IdCliente and NomeDoCliente, so it is
                    // notified when either one changes.
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NomeECodigoDoCliente);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdCliente);
                }
            }
        }

        private string numeroDocumento;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public string NumeroDocumento
        {
            get { return this.numeroDocumento; }
            set
            {
                if ((string.Equals(this.numeroDocumento, value) == false))
                {
                    this.numeroDocumento = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NumeroDocumento);
                }
            }
        }

        private string numeroParcela;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public string NumeroParcela
        {
            get { return this.numeroParcela; }
            set
            {
                if ((string.Equals(this.numeroParcela, value) == false))
                {
                    this.numeroParcela = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NumeroParcela);
                }
            }
        }

        private System.Nullable<System.DateTime> _DataLiquidacao;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public System.Nullable<System.DateTime> DataLiquidacao
        {
            get { return this._DataLiquidacao; }
            set
            {
                if ((this._DataLiquidacao != value))
                {
                    // Stored exactly as given; unlike DataVencimento and DataFluxoDeCaixa, its
                    // Kind is not relabelled.
                    this._DataLiquidacao = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.DataLiquidacao);
                }
            }
        }

        private string observacoes;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public string Observacoes
        {
            get { return this.observacoes; }
            set
            {
                if ((string.Equals(this.observacoes, value) == false))
                {
                    this.observacoes = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.Observacoes);
                }
            }
        }

        private System.Nullable<System.DateTime> _DataRecebimento;

        /// <summary>
        /// Declares the column nullable explicitly, so an unset receipt date is written as NULL.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(CanBeNull = true)]
        public System.Nullable<System.DateTime> DataRecebimento
        {
            get { return this._DataRecebimento; }
            set
            {
                if ((this._DataRecebimento != value))
                {
                    this._DataRecebimento = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.DataRecebimento);
                }
            }
        }

        private System.Nullable<int> _IdContaCorrente;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public System.Nullable<int> IdContaCorrente
        {
            get { return this._IdContaCorrente; }
            set
            {
                if ((this._IdContaCorrente != value))
                {
                    this._IdContaCorrente = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdContaCorrente);
                }
            }
        }

        private string _NfEntrada;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public string NfEntrada
        {
            get { return this._NfEntrada; }
            set
            {
                if ((string.Equals(this._NfEntrada, value) == false))
                {
                    this._NfEntrada = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NfEntrada);
                }
            }
        }

        private System.Nullable<int> _IdMovimentacaoFinanceira;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public System.Nullable<int> IdMovimentacaoFinanceira
        {
            get { return this._IdMovimentacaoFinanceira; }
            set
            {
                if ((this._IdMovimentacaoFinanceira != value))
                {
                    this._IdMovimentacaoFinanceira = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdMovimentacaoFinanceira);
                }
            }
        }

        private int _IdAnoAgricola;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public int IdAnoAgricola
        {
            get { return this._IdAnoAgricola; }
            set
            {
                if ((this._IdAnoAgricola != value))
                {
                    this._IdAnoAgricola = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdAnoAgricola);
                }
            }
        }

        private System.Nullable<int> _IdUnidadeDeNegocio;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public System.Nullable<int> IdUnidadeDeNegocio
        {
            get { return this._IdUnidadeDeNegocio; }
            set
            {
                if ((this._IdUnidadeDeNegocio != value))
                {
                    this._IdUnidadeDeNegocio = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdUnidadeDeNegocio);
                }
            }
        }

        private System.Nullable<int> _IdFatura;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public System.Nullable<int> IdFatura
        {
            get { return this._IdFatura; }
            set
            {
                if ((this._IdFatura != value))
                {
                    this._IdFatura = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdFatura);
                }
            }
        }

        private string origem;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public string Origem
        {
            get { return this.origem; }
            set
            {
                if ((string.Equals(this.origem, value) == false))
                {
                    this.origem = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.Origem);
                }
            }
        }

        private System.Nullable<int> idOrigem;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public System.Nullable<int> IdOrigem
        {
            get { return this.idOrigem; }
            set
            {
                if ((this.idOrigem != value))
                {
                    this.idOrigem = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdOrigem);
                }
            }
        }

        private int idMoeda;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public int IdMoeda
        {
            get { return this.idMoeda; }
            set
            {
                if ((this.idMoeda != value))
                {
                    this.idMoeda = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdMoeda);
                }
            }
        }

        private string numeroDaLiquidacao;

        [ColumnAttribute]
        public string NumeroDaLiquidacao
        {
            get { return this.numeroDaLiquidacao; }
            set
            {
                if ((string.Equals(this.numeroDaLiquidacao, value) == false))
                {
                    this.numeroDaLiquidacao = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NumeroDaLiquidacao);
                }
            }
        }

        private string numeroDaDotacao;

        [ColumnAttribute]
        public string NumeroDaDotacao
        {
            get { return this.numeroDaDotacao; }
            set
            {
                if ((string.Equals(this.numeroDaDotacao, value) == false))
                {
                    this.numeroDaDotacao = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NumeroDaDotacao);
                }
            }
        }

        private int? codigoDoTipoDeDocumento;

        /// <summary>
        /// The database column is declared as smallint, so values must fit that type when written.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(DbType = "smallint")]
        public int? CodigoDoTipoDeDocumento
        {
            get { return this.codigoDoTipoDeDocumento; }
            set
            {
                if ((this.codigoDoTipoDeDocumento != value))
                {
                    this.codigoDoTipoDeDocumento = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.CodigoDoTipoDeDocumento);
                }
            }
        }

        private bool isProtestar;

        /// <summary>
        /// The flag is held in a smallint column rather than a bit column, as set by DbType.
        /// </summary>
        [ColumnAttribute(DbType = "smallint")]
        public bool IsProtestar
        {
            get { return this.isProtestar; }
            set
            {
                if ((this.isProtestar != value))
                {
                    this.isProtestar = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IsProtestar);
                }
            }
        }

        private int diasProtesto;

        /// <summary>
        /// A smallint column as well, so values are limited to that type's range.
        /// </summary>
        [ColumnAttribute(DbType = "smallint")]
        public int DiasProtesto
        {
            get { return this.diasProtesto; }
            set
            {
                if ((this.diasProtesto != value))
                {
                    this.diasProtesto = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.DiasProtesto);
                }
            }
        }

        private System.Nullable<int> idPrevisao;

        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public System.Nullable<int> IdPrevisao
        {
            get { return this.idPrevisao; }
            set
            {
                if ((this.idPrevisao != value))
                {
                    this.idPrevisao = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdPrevisao);
                }
            }
        }
 
        private decimal valorDasRetencoes;

        [ColumnAttribute]
        public decimal ValorDasRetencoes
        {
            get { return this.valorDasRetencoes; }
            set
            {
                // This amount is not used by CalculaValores or ValorParaRecebimento, so changing
                // it leaves every total and the balance unchanged.
                if ((this.valorDasRetencoes != value))
                {
                    this.valorDasRetencoes = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDasRetencoes);
                }
            }
        }

        /// <summary>
        /// IsTotal and the properties that follow up to ValorDosJuros have no Column attribute, so
        /// LINQ to SQL does not load or save them.
        /// </summary>
        private bool isTotal;
        public bool IsTotal
        {
            get { return this.isTotal; }
            set
            {
                if ((this.isTotal != value))
                {
                    this.isTotal = value;
                    // When IsTotal is true, Vencimento returns an empty string, so its text
                    // changes together with this flag.
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.Vencimento);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IsTotal);
                }
            }
        }

        private string nomeDaEmpresa;
        public string NomeDaEmpresa
        {
            get { return this.nomeDaEmpresa; }
            set
            {
                if ((string.Equals(this.nomeDaEmpresa, value) == false))
                {
                    this.nomeDaEmpresa = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NomeDaEmpresa);
                }
            }
        }

        private string nomeDoCliente;
        public string NomeDoCliente
        {
            get { return this.nomeDoCliente; }
            set
            {
                if ((string.Equals(this.nomeDoCliente, value) == false))
                {
                    this.nomeDoCliente = value;
                    // Also notifies NomeECodigoDoCliente, which is empty until both a name and a
                    // non-zero IdCliente are present.
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NomeECodigoDoCliente);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NomeDoCliente);
                }
            }
        }

        private string nomeFantasiaDoCliente;
        public string NomeFantasiaDoCliente
        {
            get { return this.nomeFantasiaDoCliente; }
            set
            {
                if ((string.Equals(this.nomeFantasiaDoCliente, value) == false))
                {
                    this.nomeFantasiaDoCliente = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NomeFantasiaDoCliente);
                }
            }
        }

        

        private string razaoSocialENomeFantasiaDoCliente;
        public string RazaoSocialENomeFantasiaDoCliente
        {
            get { return this.razaoSocialENomeFantasiaDoCliente; }
            set
            {
                if ((string.Equals(this.razaoSocialENomeFantasiaDoCliente, value) == false))
                {
                    this.razaoSocialENomeFantasiaDoCliente = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.RazaoSocialENomeFantasiaDoCliente);
                }
            }
        }

        private string emailDoCliente;
        public string EmailDoCliente
        {
            get { return this.emailDoCliente; }
            set
            {
                if ((string.Equals(this.emailDoCliente, value) == false))
                {
                    this.emailDoCliente = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.EmailDoCliente);
                }
            }
        }

        private string nomeDaUnidadeDeNegocio;
        public string NomeDaUnidadeDeNegocio
        {
            get { return this.nomeDaUnidadeDeNegocio; }
            set
            {
                if ((string.Equals(this.nomeDaUnidadeDeNegocio, value) == false))
                {
                    this.nomeDaUnidadeDeNegocio = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NomeDaUnidadeDeNegocio);
                }
            }
        }

        private System.Nullable<int> idContaContabilCliente;
        public System.Nullable<int> IdContaContabilCliente
        {
            get { return this.idContaContabilCliente; }
            set
            {
                if ((this.idContaContabilCliente != value))
                {
                    this.idContaContabilCliente = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdContaContabilCliente);
                }
            }
        }

        private System.Nullable<System.DateTime> dataDoUltimoRecebimento;
        public System.Nullable<System.DateTime> DataDoUltimoRecebimento
        {
            get { return this.dataDoUltimoRecebimento; }
            set
            {
                if ((this.dataDoUltimoRecebimento != value))
                {
                    this.dataDoUltimoRecebimento = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.DataDoUltimoRecebimento);
                }
            }
        }

        /// <summary>
        /// The received amounts are unmapped, but each one reruns CalculaValores, because they feed
        /// ValorRecebido, the combined totals and SaldoAReceber.
        /// </summary>
        private decimal valorPrincipalRecebido;
        public decimal ValorPrincipalRecebido
        {
            get { return this.valorPrincipalRecebido; }
            set
            {
                if ((this.valorPrincipalRecebido != value))
                {
                    this.valorPrincipalRecebido = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorPrincipalRecebido);
                    CalculaValores();
                }
            }
        }

        private decimal valorDosDescontosAplicados;
        public decimal ValorDosDescontosAplicados
        {
            get { return this.valorDosDescontosAplicados; }
            set
            {
                if ((this.valorDosDescontosAplicados != value))
                {
                    this.valorDosDescontosAplicados = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDosDescontosAplicados);
                    // Discounts already applied reduce both Valor, through ValorDosDescontos, and
                    // ValorRecebido.
                    CalculaValores();
                }
            }
        }

        private decimal valorDaMultaRecebida;
        public decimal ValorDaMultaRecebida
        {
            get { return this.valorDaMultaRecebida; }
            set
            {
                if ((this.valorDaMultaRecebida != value))
                {
                    this.valorDaMultaRecebida = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDaMultaRecebida);
                    CalculaValores();
                }
            }
        }

        private decimal valorDosJurosRecebidos;
        public decimal ValorDosJurosRecebidos
        {
            get { return this.valorDosJurosRecebidos; }
            set
            {
                if ((this.valorDosJurosRecebidos != value))
                {
                    this.valorDosJurosRecebidos = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDosJurosRecebidos);
                    CalculaValores();
                }
            }
        }

        private decimal valorDeOutrosAcrescimosRecebidos;
        public decimal ValorDeOutrosAcrescimosRecebidos
        {
            get { return this.valorDeOutrosAcrescimosRecebidos; }
            set
            {
                if ((this.valorDeOutrosAcrescimosRecebidos != value))
                {
                    this.valorDeOutrosAcrescimosRecebidos = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDeOutrosAcrescimosRecebidos);
                    CalculaValores();
                }
            }
        }

        private decimal valorDaVariacaoCambialRecebida;
        public decimal ValorDaVariacaoCambialRecebida
        {
            get { return this.valorDaVariacaoCambialRecebida; }
            set
            {
                if ((this.valorDaVariacaoCambialRecebida != value))
                {
                    this.valorDaVariacaoCambialRecebida = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDaVariacaoCambialRecebida);
                    // The exchange variation already received is added to ValorRecebido and
                    // subtracted from ValorDaVariacaoCambialAReceber.
                    CalculaValores();
                }
            }
        }

        private decimal valorRecebido;
        public decimal ValorRecebido
        {
            get { return this.valorRecebido; }
            // The setter is private; only CalculaValores assigns it, as principal received minus
            // discounts applied plus fine, interest, other additions and exchange variation
            // received.
            private set
            {
                if ((this.valorRecebido != value))
                {
                    this.valorRecebido = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorRecebido);
                }
            }
        }

        private decimal valorPrincipalAReceber;
        public decimal ValorPrincipalAReceber
        {
            get { return this.valorPrincipalAReceber; }
            // The setter is public, but CalculaValores overwrites this with ValorPrincipal minus
            // ValorPrincipalRecebido whenever it runs.
            set
            {
                if ((this.valorPrincipalAReceber != value))
                {
                    this.valorPrincipalAReceber = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorPrincipalAReceber);
                }
            }
        }

        private decimal valorDaVariacaoCambialAReceber;
        public decimal ValorDaVariacaoCambialAReceber
        {
            get { return this.valorDaVariacaoCambialAReceber; }
            // Also overwritten by CalculaValores, as ValorDaVariacaoCambial minus
            // ValorDaVariacaoCambialRecebida.
            set
            {
                if ((this.valorDaVariacaoCambialAReceber != value))
                {
                    this.valorDaVariacaoCambialAReceber = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDaVariacaoCambialAReceber);
                }
            }
        }

        private decimal valor;
        public decimal Valor
        {
            get { return this.valor; }
            // Written only by CalculaValores; it is the document total including the exchange
            // variation.
            private set
            {
                if ((this.valor != value))
                {
                    this.valor = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.Valor);
                }
            }
        }

        private decimal valorDosDescontos;
        public decimal ValorDosDescontos
        {
            get { return this.valorDosDescontos; }
            private set
            {
                if ((this.valorDosDescontos != value))
                {
                    this.valorDosDescontos = value;
                    // ValorParaRecebimento sums the combined totals, so each of these private
                    // setters also notifies it when its total moves.
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorParaRecebimento);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDosDescontos);
                }
            }
        }

        private decimal valorDaMulta;
        public decimal ValorDaMulta
        {
            get { return this.valorDaMulta; }
            private set
            {
                if ((this.valorDaMulta != value))
                {
                    this.valorDaMulta = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorParaRecebimento);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDaMulta);
                }
            }
        }

        private decimal valorDosJuros;
        public decimal ValorDosJuros
        {
            get { return this.valorDosJuros; }
            private set
            {
                if ((this.valorDosJuros != value))
                {
                    this.valorDosJuros = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorParaRecebimento);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDosJuros);
                }
            }
        }

        private decimal valorDeOutrosAcrescimos;
        public decimal ValorDeOutrosAcrescimos
        {
            get { return this.valorDeOutrosAcrescimos; }
            private set
            {
                if ((this.valorDeOutrosAcrescimos != value))
                {
                    this.valorDeOutrosAcrescimos = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorParaRecebimento);
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorDeOutrosAcrescimos);
                }
            }
        }

        private decimal saldoAReceber;
        public decimal SaldoAReceber
        {
            get { return this.saldoAReceber; }
            private set
            {
                // Written only by CalculaValores; once that has run, it equals Valor minus
                // ValorRecebido, for example 1050 − 427 = 623.
                if ((this.saldoAReceber != value))
                {
                    this.saldoAReceber = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.SaldoAReceber);
                }
            }
        }

        private decimal saldoDeAdiantamentos;
        public decimal SaldoDeAdiantamentos
        {
            get { return this.saldoDeAdiantamentos; }
            set
            {
                // Not touched by CalculaValores; it is held and notified only.
                if ((this.saldoDeAdiantamentos != value))
                {
                    this.saldoDeAdiantamentos = value;
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.SaldoDeAdiantamentos);
                }
            }
        }

        public string NomeECodigoDoCliente
        {
            get
            {
                // Returns an empty string for a client id of 0, or for a null or empty name,
                // rather than a partial value such as " (0)".
                if ((IdCliente == 0) || (string.IsNullOrEmpty(NomeDoCliente)))
                    return String.Empty;

                // With the name "Cliente A" and id 42, this yields "Cliente A (42)".
                return String.Format("{0} ({1})", NomeDoCliente, IdCliente);
            }
        }

        public decimal ValorParaRecebimento
        {
            // Uses the combined totals from the last CalculaValores run and leaves out the
            // exchange variation. With principal 1000, discounts 30, fine 20, interest 10 and
            // other additions 0, the result is 1000 − 30 + 20 + 10 + 0 = 1000.
            get { return ValorPrincipal - ValorDosDescontos + ValorDaMulta + ValorDosJuros + ValorDeOutrosAcrescimos; }
        }

        private List<RecebimentoDeTitulo> _Recebimentos;

        public List<RecebimentoDeTitulo> Recebimentos
        {
            get { return this._Recebimentos; }

            set
            {
                // List<T> does not override Equals, so this compares references: reassigning the
                // same list raises nothing, and changes to the list's contents are never notified.
                if ((object.Equals(this._Recebimentos, value) == false))
                {
                    this._Recebimentos = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.Recebimentos);
                }
            }
        }

        private LancamentoContabilDTO lancamentoContabil;

        public DataTransfer.DTO.LancamentoContabilDTO LancamentoContabil
        {
            get { return this.lancamentoContabil; }

            set
            {
                // object.Equals defers to the DTO's own Equals, if it has one; otherwise only a
                // different instance counts as a change.
                if ((object.Equals(this.lancamentoContabil, value) == false))
                {
                    this.lancamentoContabil = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.LancamentoContabil);
                }
            }
        }

        public string Vencimento
        {
            get
            {
                // Rows flagged as totals show no due date.
                if (IsTotal)
                    return String.Empty;

                // In a custom format "/" is the culture's date separator, so the text follows the
                // current culture's separator and is not always a slash.
                return DataVencimento.ToString("dd/MM/yyyy");
            }

            set
            {
                // Compares against the current formatted text, so when IsTotal makes the getter
                // return an empty string, assigning an empty string is ignored.
                if (string.Equals(Vencimento, value) == false)
                {
                    // The text goes through Infra.TypeExtension.MyDate.FormatAndParse, and the
                    // DataVencimento setter then relabels the result as UTC and notifies
                    // Vencimento if the date differs.
                    DataVencimento = Infra.TypeExtension.MyDate.FormatAndParse(value);
                    // Raised here as well, so listeners are notified even when the parsed date
                    // matches the stored one.
                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.Vencimento);
                }
            }
        }

        private int idNotaFiscal;

        public int IdNotaFiscal
        {
            get { return idNotaFiscal; }

            set
            {
                // Unmapped, like the other properties without a Column attribute; it is held in
                // memory only.
                if (this.idNotaFiscal != value)
                {
                    this.idNotaFiscal = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.IdNotaFiscal);
                }
            }
        }

        private string nossoNumero;

        public string NossoNumero
        {
            get { return nossoNumero; }

            set
            {
                if (string.Equals(this.nossoNumero, value) == false)
                {
                    this.nossoNumero = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NossoNumero);
                }
            }
        }

        private string nomeDaMoeda;

        public string NomeDaMoeda
        {
            get { return this.nomeDaMoeda; }

            set
            {
                // object.Equals on two strings still uses string value equality, so this behaves
                // like the string.Equals checks elsewhere.
                if (object.Equals(this.nomeDaMoeda, value) == false)
                {
                    this.nomeDaMoeda = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NomeDaMoeda);
                }
            }
        }

        private string simboloDaMoeda;

        public string SimboloDaMoeda
        {
            get { return this.simboloDaMoeda; }

            set
            {
                if (string.Equals(this.simboloDaMoeda, value) == false)
                {
                    this.simboloDaMoeda = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.SimboloDaMoeda);
                }
            }
        }

        private DataTransfer.DTO.DocumentoEmMoedaEstrangeiraDTO documentoEmMoedaEstrangeira;

        public DataTransfer.DTO.DocumentoEmMoedaEstrangeiraDTO DocumentoEmMoedaEstrangeira
        {
            get { return documentoEmMoedaEstrangeira; }

            set
            {
                if ((object.Equals(this.documentoEmMoedaEstrangeira, value) == false))
                {
                    this.documentoEmMoedaEstrangeira = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.DocumentoEmMoedaEstrangeira);
                }
            }
        }

        private decimal? valorTotalEmMoedaEstrangeira;
        public decimal? ValorTotalEmMoedaEstrangeira
        {
            get { return this.valorTotalEmMoedaEstrangeira; }

            set
            {
                // Lifted != on decimal? treats null and 0 as different, so going from null to 0 is
                // a change.
                if (this.valorTotalEmMoedaEstrangeira != value)
                {
                    this.valorTotalEmMoedaEstrangeira = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.ValorTotalEmMoedaEstrangeira);
                }
            }
        }

        private string numerosDosContratos;

        public string NumerosDosContratos
        {
            get { return this.numerosDosContratos; }

            set
            {
                // The static string.Equals keeps this null-safe; null and an empty string are
                // treated as different.
                if (string.Equals(this.numerosDosContratos, value) == false)
                {
                    this.numerosDosContratos = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NumerosDosContratos);
                }
            }
        }

        private string nomeDaSituacaoDoCambio;

        public string NomeDaSituacaoDoCambio
        {
            get { return nomeDaSituacaoDoCambio; }

            set
            {
                if (string.Equals(this.nomeDaSituacaoDoCambio, value) == false)
                {
                    this.nomeDaSituacaoDoCambio = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NomeDaSituacaoDoCambio);
                }
            }
        }

        private string nomeDoAnoAgricola;

        public string NomeDoAnoAgricola
        {
            get { return this.nomeDoAnoAgricola; }

            set
            {
                if (string.Equals(this.nomeDoAnoAgricola, value) == false)
                {
                    this.nomeDoAnoAgricola = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.NomeDoAnoAgricola);
                }
            }
        }

        private AlteracaoDeVencimentoDTO alteracaoDeVencimento;

        public DataTransfer.DTO.AlteracaoDeVencimentoDTO AlteracaoDeVencimento
        {
            get { return this.alteracaoDeVencimento; }

            set
            {
                if ((object.Equals(this.alteracaoDeVencimento, value) == false))
                {
                    this.alteracaoDeVencimento = value;

                    this.SendPropertyChanged(BasicEntity.ObservacaoDePropriedade.AlteracaoDeVencimento);
                }
            }
        }

        public bool IsPrevisao
        {
            // An ordinal, case-sensitive comparison, so only the exact text of Previsao matches; a
            // null Tipo gives false.
            get { return Tipo == ContaAReceber.Previsao; }
        }

        public bool IsTitulo
        {
            // True only when Tipo holds exactly the text of Titulo.
            get { return Tipo == ContaAReceber.Titulo; }
        }

        #endregion Primitive Properties

        /// <summary>
        /// Recomputes the combined totals, the document total, the amount received, the amounts
        /// still due and the balance from the stored components. The order matters: the four
        /// combined totals must exist before Valor, and the two "a receber" amounts before
        /// SaldoAReceber, because later lines read the properties set by earlier ones. Each
        /// assignment goes through a private setter, so only totals that actually change are
        /// notified.
        /// </summary>
        public void CalculaValores()
        {
            // Each combined total is the received part plus the part still due. For example,
            // discounts applied 10 plus discounts to apply 20 give 30; fine 5 + 15 gives 20;
            // interest 2 + 8 gives 10.
            this.ValorDosDescontos = ValorDosDescontosAplicados + ValorDosDescontosAAplicar;
            this.ValorDaMulta = ValorDaMultaRecebida + ValorDaMultaAReceber;
            this.ValorDosJuros = ValorDosJurosRecebidos + ValorDosJurosAReceber;
            this.ValorDeOutrosAcrescimos = ValorDeOutrosAcrescimosRecebidos + ValorDeOutrosAcrescimosAReceber;
            // Continuing the example with principal 1000, exchange variation 50 and other
            // additions 0: 1000 − 30 + 20 + 10 + 0 + 50 = 1050.
            this.Valor = this.ValorPrincipal - this.ValorDosDescontos + this.ValorDaMulta + this.ValorDosJuros + this.ValorDeOutrosAcrescimos + this.ValorDaVariacaoCambial;
            // With principal received 400 and exchange variation received 30: 400 − 10 + 5 + 2 + 0
            // + 30 = 427.
            this.ValorRecebido = ValorPrincipalRecebido - ValorDosDescontosAplicados + ValorDaMultaRecebida + ValorDosJurosRecebidos + ValorDeOutrosAcrescimosRecebidos + ValorDaVariacaoCambialRecebida;
            // These two lines give 50 − 30 = 20 and 1000 − 400 = 600. They must run before the
            // balance line, because that line reads them back through their getters.
            this.ValorDaVariacaoCambialAReceber = ValorDaVariacaoCambial - ValorDaVariacaoCambialRecebida;
            this.ValorPrincipalAReceber = ValorPrincipal - ValorPrincipalRecebido;
            // Example: 600 − 20 + 15 + 8 + 0 + 20 = 623, which is Valor − ValorRecebido (1050 −
            // 427). That identity holds because every received part cancels out of the difference.
            this.SaldoAReceber = ValorPrincipalAReceber - ValorDosDescontosAAplicar + ValorDaMultaAReceber + ValorDosJurosAReceber + ValorDeOutrosAcrescimosAReceber + ValorDaVariacaoCambialAReceber;
        }

        /// <summary>
        /// Handles a change notification from another object. It reads that object's property of
        /// the same name by reflection and copies it here. The sender must expose a public property
        /// of that name holding a boxed int. A missing property, a null value or another type
        /// throws, and the catch below discards it, leaving this entity unchanged.
        /// </summary>
        public void BOChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                switch (e.PropertyName)
                {
                    case "IdFatura":
                        // Unboxing to int throws when the sender's property holds null. A non-null
                        // int? value boxes as a plain int, so it unboxes normally.
                        IdFatura = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);

                        // Only the exact placeholder "Fatura 0" is replaced. For example, once
                        // IdFatura becomes 17 it is rewritten to "Fatura 17"; any other document
                        // number is left as is.
                        if (NumeroDocumento == "Fatura 0")
                            NumeroDocumento = String.Format("Fatura {0}", IdFatura);
                        break;
                    case "IdCTe":
                        // A change to the sender's IdCTe is copied into IdOrigem, and does not
                        // touch IdFatura.
                        IdOrigem = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
                        break;
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Handles a change notification from the origin object. When that object's Id changes, the
        /// new value is copied into IdOrigem, so a record created before the origin was saved picks
        /// up its generated id. The catch below discards any failure, such as a missing or null Id,
        /// leaving IdOrigem as it was.
        /// </summary>
        public void OrigemChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        {
                            // The same reflection-and-unbox read as in BOChanged; the IdOrigem
                            // setter raises a notification only if the value differs.
                            IdOrigem = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
                        }
                        break;
                }
            }
            catch
            {

            }
        }
    }
}
