/*
 * A LINQ to SQL entity split into two regions: the first maps table columns, with a generated key
 * and a row version, and the second holds values that are not mapped and must be set by other
 * code. Every setter returns early on an equal value, and otherwise assigns it and calls
 * OnPropertyChanged.
 */
using System;
using System.Data.Linq.Mapping;
using Infra.Domain.entity;

namespace Domain.entity
{
    [Table]
    public class IntegracaoDeNotaFiscalDeFornecedor : BasicEntity
    {
        #region Colunas
        int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set { if (id == value) return; id = value; OnPropertyChanged(); }
        }

        byte[] timeStamp;
        /// <summary>
        /// IsVersion makes LINQ to SQL check this value for optimistic concurrency; the setter
        /// compares arrays by reference.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set { if (System.Object.Equals(timeStamp, value)) return; timeStamp = value; OnPropertyChanged(); }
        }

        int idNotaFiscal;
        [Column]
        public int IdNotaFiscal
        {
            get { return idNotaFiscal; }
            set { if (idNotaFiscal == value) return; idNotaFiscal = value; OnPropertyChanged(); }
        }

        string tipoDeIntegracao;
        [Column]
        public string TipoDeIntegracao
        {
            get { return tipoDeIntegracao; }
            set { if (string.Equals(tipoDeIntegracao, value, StringComparison.Ordinal)) return; tipoDeIntegracao = value; OnPropertyChanged(); }
        }

        DateTime data;
        [Column]
        public DateTime Data
        {
            get { return data; }
            // Unlike DataVencimento below, this date is stored with whatever Kind it arrives with,
            // and no UTC relabelling happens.
            set { if (System.DateTime.Equals(data, value)) return; data = value; OnPropertyChanged(); }
        }

        int idObjeto;
        [Column]
        public int IdObjeto
        {
            get { return idObjeto; }
            set { if (idObjeto == value) return; idObjeto = value; OnPropertyChanged(); }
        }

        decimal valor;
        [Column]
        public decimal Valor
        {
            get { return valor; }
            set { if (decimal.Equals(valor, value)) return; valor = value; OnPropertyChanged(); }
        }

        Guid? uidFatura;
        /// <summary>
        /// Nullable, so a row may carry no Guid; two nulls compare equal and raise no notification.
        /// </summary>
        [Column]
        public Guid? UidFatura
        {
            get { return uidFatura; }
            set { if (Nullable<Guid>.Equals(uidFatura, value)) return; uidFatura = value; OnPropertyChanged(); }
        }
        #endregion

        #region Propriedades não mapeadas
        DateTime? dataVencimento;
        public DateTime? DataVencimento
        {
            get { return dataVencimento; }
            // SpecifyKind marks a non-null value as UTC without moving its clock time, e.g. 08:00
            // Local becomes 08:00 UTC, while null stays null.
            set { if (Nullable<DateTime>.Equals(dataVencimento, value)) return; dataVencimento = value.HasValue ? System.DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; OnPropertyChanged(); }
        }

        decimal valorDoObjeto;
        public decimal ValorDoObjeto
        {
            get { return valorDoObjeto; }
            set { if (decimal.Equals(valorDoObjeto, value)) return; valorDoObjeto = value; OnPropertyChanged(); }
        }

        decimal? valorPago;
        /// <summary>
        /// ValorDoObjeto, ValorPago and SaldoAPagar are independent fields; the class does not
        /// derive the balance from the other two, so whoever fills them must keep them consistent.
        /// </summary>
        public decimal? ValorPago
        {
            get { return valorPago; }
            set { if (Nullable<decimal>.Equals(valorPago, value)) return; valorPago = value; OnPropertyChanged(); }
        }

        decimal? saldoAPagar;
        public decimal? SaldoAPagar
        {
            get { return saldoAPagar; }
            set { if (Nullable<decimal>.Equals(saldoAPagar, value)) return; saldoAPagar = value; OnPropertyChanged(); }
        }
        #endregion
    }
}
