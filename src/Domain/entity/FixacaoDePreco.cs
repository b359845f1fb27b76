/*
 * A LINQ to SQL entity: the [Table] and [Column] attributes map each property to a column, with a
 * database-generated key and a row-version column. Every setter follows one pattern: it returns
 * early when the new value equals the stored one, and otherwise assigns it and calls
 * OnPropertyChanged from BasicEntity, so repeating an assignment raises no notification. The two
 * date setters also mark their values as UTC before storing them.
 */
using System;
using System.Data.Linq.Mapping;
using System.Runtime.CompilerServices;
using Infra.Domain.entity;

namespace Domain.entity
{
    [Table]
    public class FixacaoDePreco : BasicEntity
    {
        /// <summary>
        /// Tipo is a plain string column, and nothing in this class limits it to these three
        /// values.
        /// </summary>
        public const string TIPO_COMPONENTE = "Componentes de preço (CBOT, prêmio, câmbio)";
        public const string TIPO_FLAT_US = "Preço flat em US$/sc";
        public const string TIPO_FLAT_RS = "Preço flat em R$/sc";

        int id;
        /// <summary>
        /// IsPrimaryKey makes this the identity LINQ to SQL tracks the row by, and IsDbGenerated
        /// lets the database assign it on insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set { if (id == value) return; id = value; OnPropertyChanged(); }
        }

        byte[] timeStamp;
        /// <summary>
        /// IsVersion makes LINQ to SQL use this value for optimistic concurrency checks on update;
        /// the setter compares arrays by reference, so a new array with the same bytes still counts
        /// as a change.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set { if (System.Object.Equals(timeStamp, value)) return; timeStamp = value; OnPropertyChanged(); }
        }

        int idContrato;
        [Column]
        public int IdContrato
        {
            get { return idContrato; }
            set { if (idContrato == value) return; idContrato = value; OnPropertyChanged(); }
        }

        string numeroDoContratoDeFixacao;
        [Column]
        public string NumeroDoContratoDeFixacao
        {
            get { return numeroDoContratoDeFixacao; }
            set { if (string.Equals(numeroDoContratoDeFixacao, value, StringComparison.Ordinal)) return; numeroDoContratoDeFixacao = value; OnPropertyChanged(); }
        }

        DateTime data;
        [Column]
        public DateTime Data
        {
            get { return data; }
            // DateTime.Equals compares ticks and ignores Kind, so a value equal in ticks but of
            // Local kind returns early and changes nothing; otherwise SpecifyKind only relabels
            // the value as UTC without shifting the clock, e.g. 10:00 Local is stored as 10:00
            // UTC.
            set { if (DateTime.Equals(data, value)) return; data = DateTime.SpecifyKind(value, DateTimeKind.Utc); OnPropertyChanged(); }
        }

        string tipo;
        [Column]
        public string Tipo
        {
            get { return tipo; }
            set { if (string.Equals(tipo, value, StringComparison.Ordinal)) return; tipo = value; OnPropertyChanged(); }
        }

        int volumeFixado;
        [Column]
        public int VolumeFixado
        {
            get { return volumeFixado; }
            set { if (volumeFixado == value) return; volumeFixado = value; OnPropertyChanged(); }
        }

        decimal? precoCBOT;
        /// <summary>
        /// decimal(12,4) allows 8 digits before the point and 4 after, e.g. 12345678.1234; Premio
        /// and Cambio use the same type.
        /// </summary>
        [Column(DbType = "decimal(12,4)")]
        public decimal? PrecoCBOT
        {
            get { return precoCBOT; }
            // Nullable equality treats two nulls as equal, so clearing an already-null price
            // raises no notification.
            set { if (Nullable<decimal>.Equals(precoCBOT, value)) return; precoCBOT = value; OnPropertyChanged(); }
        }

        decimal? premio;
        [Column(DbType = "decimal(12,4)")]
        public decimal? Premio
        {
            get { return premio; }
            set { if (Nullable<decimal>.Equals(premio, value)) return; premio = value; OnPropertyChanged(); }
        }

        decimal? custos;
        [Column]
        public decimal? Custos
        {
            get { return custos; }
            set { if (Nullable<decimal>.Equals(custos, value)) return; custos = value; OnPropertyChanged(); }
        }

        decimal? cambio;
        [Column(DbType = "decimal(12,4)")]
        public decimal? Cambio
        {
            get { return cambio; }
            set { if (Nullable<decimal>.Equals(cambio, value)) return; cambio = value; OnPropertyChanged(); }
        }

        decimal? precoFlat;
        [Column]
        public decimal? PrecoFlat
        {
            get { return precoFlat; }
            set { if (Nullable<decimal>.Equals(precoFlat, value)) return; precoFlat = value; OnPropertyChanged(); }
        }

        decimal? precoFlatUS;
        [Column]
        public decimal? PrecoFlatUS
        {
            get { return precoFlatUS; }
            set { if (Nullable<decimal>.Equals(precoFlatUS, value)) return; precoFlatUS = value; OnPropertyChanged(); }
        }

        decimal fatorDeConversaoBushelSaca;
        /// <summary>
        /// decimal(12,6) keeps 6 digits on each side of the point; the property is non-nullable, so
        /// it reads 0 until it is set.
        /// </summary>
        [Column(DbType = "decimal(12,6)")]
        public decimal FatorDeConversaoBushelSaca
        {
            get { return fatorDeConversaoBushelSaca; }
            set { if (decimal.Equals(fatorDeConversaoBushelSaca, value)) return; fatorDeConversaoBushelSaca = value; OnPropertyChanged(); }
        }

        string mesDeReferencia;
        [Column]
        public string MesDeReferencia
        {
            get { return mesDeReferencia; }
            set { if (string.Equals(mesDeReferencia, value, StringComparison.Ordinal)) return; mesDeReferencia = value; OnPropertyChanged(); }
        }

        int? anoDeReferencia;
        [Column]
        public int? AnoDeReferencia
        {
            get { return anoDeReferencia; }
            set { if (Nullable<int>.Equals(anoDeReferencia, value)) return; anoDeReferencia = value; OnPropertyChanged(); }
        }

        DateTime? dataDeVencimento;
        [Column]
        public DateTime? DataDeVencimento
        {
            get { return dataDeVencimento; }
            // Null passes through as null, and a non-null value gets the same UTC relabelling as
            // Data, with no time conversion.
            set { if (Nullable<DateTime>.Equals(dataDeVencimento, value)) return; dataDeVencimento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; OnPropertyChanged(); }
        }
    }
}
