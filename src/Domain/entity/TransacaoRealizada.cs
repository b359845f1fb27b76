/*
 * Maps rows of the TransacaoRealizada table: text columns for Ip, Transacao, NomeDoComputador,
 * NomeDoUsuario, Tela and Descricao, a DateTime, an optional IdOrigem and an optional Duracao,
 * keyed by a database-generated Id with a row-version column. Each setter stores its value and
 * calls NotifyPropertyChanged only when the value differs from the current one. The class has no
 * derived properties or methods of its own.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// The table name is given explicitly instead of being taken from the class name.
    /// </summary>
    [Table(Name = "TransacaoRealizada")]
    public class TransacaoRealizada : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private string _Ip;
        private string _Transacao;
        private string _NomeDoComputador;
        private string _NomeDoUsuario;
        private DateTime _DataEHora;
        private string _Tela;
        private int? _IdOrigem;
        private string _Descricao;
        private DateTime? _Duracao;

        /// <summary>
        /// LINQ to SQL writes the generated key back through this setter after an insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get => _Id;
            set
            {
                if (_Id == value) return;
                _Id = value;
                NotifyPropertyChanged(PropertyNames.Id);
            }
        }

        /// <summary>
        /// Version column used for conflict detection on update and delete.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get => _TimeStamp;
            set
            {
                // Reference comparison: a new array with the same bytes counts as a change.
                if (object.Equals(_TimeStamp, value)) return;
                _TimeStamp = value;
                NotifyPropertyChanged(PropertyNames.TimeStamp);
            }
        }

        [Column]
        public string Ip
        {
            get => _Ip;
            set
            {
                // Stored as plain text with no format check. Ordinal comparison makes a difference
                // in case alone count as a change.
                if (string.Equals(_Ip, value, StringComparison.Ordinal)) return;
                _Ip = value;
                NotifyPropertyChanged(PropertyNames.Ip);
            }
        }

        [Column]
        public string Transacao
        {
            get => _Transacao;
            set
            {
                if (string.Equals(_Transacao, value, StringComparison.Ordinal)) return;
                _Transacao = value;
                NotifyPropertyChanged(PropertyNames.Transacao);
            }
        }

        [Column]
        public string NomeDoComputador
        {
            get => _NomeDoComputador;
            set
            {
                if (string.Equals(_NomeDoComputador, value, StringComparison.Ordinal)) return;
                _NomeDoComputador = value;
                NotifyPropertyChanged(PropertyNames.NomeDoComputador);
            }
        }

        [Column]
        public string NomeDoUsuario
        {
            get => _NomeDoUsuario;
            set
            {
                if (string.Equals(_NomeDoUsuario, value, StringComparison.Ordinal)) return;
                _NomeDoUsuario = value;
                NotifyPropertyChanged(PropertyNames.NomeDoUsuario);
            }
        }

        [Column]
        public DateTime DataEHora
        {
            get => _DataEHora;
            set
            {
                // DateTime.Equals ignores Kind, so a value that differs only in Kind returns
                // early.
                if (DateTime.Equals(_DataEHora, value)) return;
                // Stored as received, with no SpecifyKind call, so the value keeps whatever Kind
                // the caller supplied.
                _DataEHora = value;
                NotifyPropertyChanged(PropertyNames.DataEHora);
            }
        }

        [Column]
        public string Tela
        {
            get => _Tela;
            set
            {
                if (string.Equals(_Tela, value, StringComparison.Ordinal)) return;
                _Tela = value;
                NotifyPropertyChanged(PropertyNames.Tela);
            }
        }

        [Column]
        public int? IdOrigem
        {
            get => _IdOrigem;
            set
            {
                // Two nulls compare equal and return early. Setting null over a number notifies.
                if (Nullable.Equals(_IdOrigem, value)) return;
                _IdOrigem = value;
                NotifyPropertyChanged(PropertyNames.IdOrigem);
            }
        }

        [Column]
        public string Descricao
        {
            get => _Descricao;
            set
            {
                if (string.Equals(_Descricao, value, StringComparison.Ordinal)) return;
                _Descricao = value;
                NotifyPropertyChanged(PropertyNames.Descricao);
            }
        }

        /// <summary>
        /// Typed as a nullable DateTime rather than a TimeSpan, so a null value is written as NULL.
        /// </summary>
        [Column]
        public DateTime? Duracao
        {
            get => _Duracao;
            set
            {
                // Nullable.Equals on DateTime? compares ticks when both values are present and
                // ignores Kind.
                if (Nullable.Equals(_Duracao, value)) return;
                _Duracao = value;
                NotifyPropertyChanged(PropertyNames.Duracao);
            }
        }

    }

}
