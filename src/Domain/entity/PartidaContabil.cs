/*
 * Maps one row of a LINQ to SQL table to an entity whose setters store a value only when it
 * differs from the current one and only then call NotifyPropertyChanged with the matching
 * PropertyNames entry. Properties marked [Column] are loaded and saved by LINQ to SQL. The
 * properties from IsSummary onward carry no mapping, so they hold only what callers set in memory.
 * BOChanged can be subscribed to another object's PropertyChanged event so that this entry copies
 * that object's IdLancamento whenever it changes.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// With no Name given, LINQ to SQL takes the table name from the class name.
    /// </summary>
    [Table]
    public class PartidaContabil : BasicEntity
    {
        /// <summary>
        /// Backing field for DataReferencia. Unlike the other backing fields it has no underscore
        /// prefix. Values written through the setter always carry Kind Utc, while the default value
        /// keeps Kind Unspecified.
        /// </summary>
        private DateTime dataReferencia;
        private int _Id;
        /// <summary>
        /// Holds the row-version bytes that LINQ to SQL reads and refreshes for the TimeStamp
        /// column.
        /// </summary>
        private byte[] _TimeStamp;
        private int _IdLancamento;
        private int _IdContaContabil;
        /// <summary>
        /// Nullable, so the row may have no value in these columns; null and zero are distinct
        /// values here.
        /// </summary>
        private int? _IdCentroDeCusto;
        private int? _IdUnidadeDeNegocio;
        private decimal _Valor;
        private string _Natureza;
        private int _IdClienteFornecedor;
        private decimal _Quantidade;
        private int _IdEmpresa;
        private bool _IsPrevisao;
        private string _TipoDeVinculo;
        private int? _IdVinculo;
        private string _Historico;
        private int? _IdImovelRural;
        private bool _IsSummary;
        private int _CodigoReduzidoDaContaContabil;
        private string _ClassificacaoDaContaContabil;
        private string _ClassificacaoDaContaContabilDeDestino;
        private string _NomeDaContaContabil;
        private string _CaptionDaContaContabil;
        private string _CodigoENomeDaContaContabil;
        private string _NomeDoCentroDeCustos;
        private string _CodigoENomeDoCentroDeCustos;
        private string _NomeDaUnidadeDeNegocio;
        private string _CodigoENomeDaUnidadeDeNegocio;
        private decimal? _ValorDebito;
        private decimal? _ValorCredito;
        private bool _ExigeCentroDeCustos;
        private bool _ExigeUnidadeDeNegocios;
        private string _CodigoENomeDoCentroDeResponsabilidade;

        /// <summary>
        /// The database generates this key. After an insert, LINQ to SQL writes the new value back
        /// through this setter, so a change notification fires at that point.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get => _Id;
            set
            {
                // Returning early on an equal value means listeners hear only real changes.
                // Assigning the same id again is silent.
                if (_Id == value) return;
                _Id = value;
                NotifyPropertyChanged(PropertyNames.Id);
            }
        }

        /// <summary>
        /// As the version column, this value is added to the WHERE clause of updates and deletes,
        /// so a row changed by someone else since it was read causes a change conflict instead of
        /// being overwritten.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get => _TimeStamp;
            set
            {
                // object.Equals on arrays compares references. A new array with identical bytes
                // therefore counts as a change and notifies, while re-assigning the same array
                // instance does not.
                if (object.Equals(_TimeStamp, value)) return;
                _TimeStamp = value;
                NotifyPropertyChanged(PropertyNames.TimeStamp);
            }
        }

        [Column]
        public int IdLancamento
        {
            get => _IdLancamento;
            set
            {
                if (_IdLancamento == value) return;
                _IdLancamento = value;
                NotifyPropertyChanged(PropertyNames.IdLancamento);
            }
        }

        [Column]
        public int IdContaContabil
        {
            get => _IdContaContabil;
            set
            {
                if (_IdContaContabil == value) return;
                _IdContaContabil = value;
                NotifyPropertyChanged(PropertyNames.IdContaContabil);
            }
        }

        [Column]
        public int? IdCentroDeCusto
        {
            get => _IdCentroDeCusto;
            set
            {
                // Nullable.Equals treats two nulls as equal and returns early. Going from 5 to
                // null, or from null to 0, counts as a change and notifies.
                if (Nullable.Equals(_IdCentroDeCusto, value)) return;
                _IdCentroDeCusto = value;
                NotifyPropertyChanged(PropertyNames.IdCentroDeCusto);
            }
        }

        [Column]
        public int? IdUnidadeDeNegocio
        {
            get => _IdUnidadeDeNegocio;
            set
            {
                if (Nullable.Equals(_IdUnidadeDeNegocio, value)) return;
                _IdUnidadeDeNegocio = value;
                NotifyPropertyChanged(PropertyNames.IdUnidadeDeNegocio);
            }
        }

        [Column]
        public decimal Valor
        {
            get => _Valor;
            set
            {
                // Decimal equality is numeric, so 10.0m and 10.00m are equal. Assigning 10.00m
                // over 10.0m returns early and the stored value keeps its original scale.
                if (decimal.Equals(_Valor, value)) return;
                _Valor = value;
                NotifyPropertyChanged(PropertyNames.Valor);
            }
        }

        [Column]
        public string Natureza
        {
            get => _Natureza;
            set
            {
                // Ordinal comparison is case-sensitive, so changing "d" to "D" stores the new text
                // and notifies. Null against null returns early.
                if (string.Equals(_Natureza, value, StringComparison.Ordinal)) return;
                _Natureza = value;
                NotifyPropertyChanged(PropertyNames.Natureza);
            }
        }

        [Column]
        public int IdClienteFornecedor
        {
            get => _IdClienteFornecedor;
            set
            {
                if (_IdClienteFornecedor == value) return;
                _IdClienteFornecedor = value;
                NotifyPropertyChanged(PropertyNames.IdClienteFornecedor);
            }
        }

        [Column]
        public decimal Quantidade
        {
            get => _Quantidade;
            set
            {
                // Same numeric comparison as Valor: a change of scale alone is not stored.
                if (decimal.Equals(_Quantidade, value)) return;
                _Quantidade = value;
                NotifyPropertyChanged(PropertyNames.Quantidade);
            }
        }

        [Column]
        public int IdEmpresa
        {
            get => _IdEmpresa;
            set
            {
                if (_IdEmpresa == value) return;
                _IdEmpresa = value;
                NotifyPropertyChanged(PropertyNames.IdEmpresa);
            }
        }

        [Column]
        public DateTime DataReferencia
        {
            get => dataReferencia;
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. A value with the same
                // clock time but a different Kind returns early and is not stored.
                if (DateTime.Equals(dataReferencia, value)) return;
                // SpecifyKind relabels the value without converting it. A Local 10:00 is stored as
                // 10:00 Utc, not shifted by the local offset.
                dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                NotifyPropertyChanged(PropertyNames.DataReferencia);
            }
        }

        /// <summary>
        /// DbType declares the database column as smallint while the property stays bool.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool IsPrevisao
        {
            get => _IsPrevisao;
            set
            {
                if (_IsPrevisao == value) return;
                _IsPrevisao = value;
                NotifyPropertyChanged(PropertyNames.IsPrevisao);
            }
        }

        [Column]
        public string TipoDeVinculo
        {
            get => _TipoDeVinculo;
            set
            {
                if (string.Equals(_TipoDeVinculo, value, StringComparison.Ordinal)) return;
                _TipoDeVinculo = value;
                NotifyPropertyChanged(PropertyNames.TipoDeVinculo);
            }
        }

        [Column]
        public int? IdVinculo
        {
            get => _IdVinculo;
            set
            {
                if (Nullable.Equals(_IdVinculo, value)) return;
                _IdVinculo = value;
                NotifyPropertyChanged(PropertyNames.IdVinculo);
            }
        }

        [Column]
        public string Historico
        {
            get => _Historico;
            set
            {
                if (string.Equals(_Historico, value, StringComparison.Ordinal)) return;
                _Historico = value;
                NotifyPropertyChanged(PropertyNames.Historico);
            }
        }

        [Column]
        public int? IdImovelRural
        {
            get => _IdImovelRural;
            set
            {
                if (Nullable.Equals(_IdImovelRural, value)) return;
                _IdImovelRural = value;
                NotifyPropertyChanged(PropertyNames.IdImovelRural);
            }
        }

        /// <summary>
        /// No [Column] attribute, so LINQ to SQL neither loads nor saves this flag. It stays false
        /// unless code sets it in memory.
        /// </summary>
        public bool IsSummary
        {
            get => _IsSummary;
            set
            {
                if (_IsSummary == value) return;
                _IsSummary = value;
                NotifyPropertyChanged(PropertyNames.IsSummary);
            }
        }

        public int CodigoReduzidoDaContaContabil
        {
            get => _CodigoReduzidoDaContaContabil;
            set
            {
                if (_CodigoReduzidoDaContaContabil == value) return;
                _CodigoReduzidoDaContaContabil = value;
                NotifyPropertyChanged(PropertyNames.CodigoReduzidoDaContaContabil);
            }
        }

        /// <summary>
        /// Unmapped text. Nothing in this class derives it from IdContaContabil, so it is null
        /// until a caller fills it.
        /// </summary>
        public string ClassificacaoDaContaContabil
        {
            get => _ClassificacaoDaContaContabil;
            set
            {
                if (string.Equals(_ClassificacaoDaContaContabil, value, StringComparison.Ordinal)) return;
                _ClassificacaoDaContaContabil = value;
                NotifyPropertyChanged(PropertyNames.ClassificacaoDaContaContabil);
            }
        }

        public string ClassificacaoDaContaContabilDeDestino
        {
            get => _ClassificacaoDaContaContabilDeDestino;
            set
            {
                if (string.Equals(_ClassificacaoDaContaContabilDeDestino, value, StringComparison.Ordinal)) return;
                _ClassificacaoDaContaContabilDeDestino = value;
                NotifyPropertyChanged(PropertyNames.ClassificacaoDaContaContabilDeDestino);
            }
        }

        public string NomeDaContaContabil
        {
            get => _NomeDaContaContabil;
            set
            {
                if (string.Equals(_NomeDaContaContabil, value, StringComparison.Ordinal)) return;
                _NomeDaContaContabil = value;
                NotifyPropertyChanged(PropertyNames.NomeDaContaContabil);
            }
        }

        public string CaptionDaContaContabil
        {
            get => _CaptionDaContaContabil;
            set
            {
                if (string.Equals(_CaptionDaContaContabil, value, StringComparison.Ordinal)) return;
                _CaptionDaContaContabil = value;
                NotifyPropertyChanged(PropertyNames.CaptionDaContaContabil);
            }
        }

        public string CodigoENomeDaContaContabil
        {
            get => _CodigoENomeDaContaContabil;
            set
            {
                if (string.Equals(_CodigoENomeDaContaContabil, value, StringComparison.Ordinal)) return;
                _CodigoENomeDaContaContabil = value;
                NotifyPropertyChanged(PropertyNames.CodigoENomeDaContaContabil);
            }
        }

        public string NomeDoCentroDeCustos
        {
            get => _NomeDoCentroDeCustos;
            set
            {
                if (string.Equals(_NomeDoCentroDeCustos, value, StringComparison.Ordinal)) return;
                _NomeDoCentroDeCustos = value;
                NotifyPropertyChanged(PropertyNames.NomeDoCentroDeCustos);
            }
        }

        public string CodigoENomeDoCentroDeCustos
        {
            get => _CodigoENomeDoCentroDeCustos;
            set
            {
                if (string.Equals(_CodigoENomeDoCentroDeCustos, value, StringComparison.Ordinal)) return;
                _CodigoENomeDoCentroDeCustos = value;
                NotifyPropertyChanged(PropertyNames.CodigoENomeDoCentroDeCustos);
            }
        }

        public string NomeDaUnidadeDeNegocio
        {
            get => _NomeDaUnidadeDeNegocio;
            set
            {
                if (string.Equals(_NomeDaUnidadeDeNegocio, value, StringComparison.Ordinal)) return;
                _NomeDaUnidadeDeNegocio = value;
                NotifyPropertyChanged(PropertyNames.NomeDaUnidadeDeNegocio);
            }
        }

        public string CodigoENomeDaUnidadeDeNegocio
        {
            get => _CodigoENomeDaUnidadeDeNegocio;
            set
            {
                if (string.Equals(_CodigoENomeDaUnidadeDeNegocio, value, StringComparison.Ordinal)) return;
                _CodigoENomeDaUnidadeDeNegocio = value;
                NotifyPropertyChanged(PropertyNames.CodigoENomeDaUnidadeDeNegocio);
            }
        }

        /// <summary>
        /// ValorDebito and ValorCredito are unmapped and independent of Valor and Natureza. Nothing
        /// in this class computes them, so they stay null until set.
        /// </summary>
        public decimal? ValorDebito
        {
            get => _ValorDebito;
            set
            {
                if (Nullable.Equals(_ValorDebito, value)) return;
                _ValorDebito = value;
                NotifyPropertyChanged(PropertyNames.ValorDebito);
            }
        }

        public decimal? ValorCredito
        {
            get => _ValorCredito;
            set
            {
                if (Nullable.Equals(_ValorCredito, value)) return;
                _ValorCredito = value;
                NotifyPropertyChanged(PropertyNames.ValorCredito);
            }
        }

        /// <summary>
        /// Unmapped flag. This class never checks IdCentroDeCusto against it; any such rule has to
        /// be enforced by callers.
        /// </summary>
        public bool ExigeCentroDeCustos
        {
            get => _ExigeCentroDeCustos;
            set
            {
                if (_ExigeCentroDeCustos == value) return;
                _ExigeCentroDeCustos = value;
                NotifyPropertyChanged(PropertyNames.ExigeCentroDeCustos);
            }
        }

        public bool ExigeUnidadeDeNegocios
        {
            get => _ExigeUnidadeDeNegocios;
            set
            {
                if (_ExigeUnidadeDeNegocios == value) return;
                _ExigeUnidadeDeNegocios = value;
                NotifyPropertyChanged(PropertyNames.ExigeUnidadeDeNegocios);
            }
        }

        public string CodigoENomeDoCentroDeResponsabilidade
        {
            get => _CodigoENomeDoCentroDeResponsabilidade;
            set
            {
                if (string.Equals(_CodigoENomeDoCentroDeResponsabilidade, value, StringComparison.Ordinal)) return;
                _CodigoENomeDoCentroDeResponsabilidade = value;
                NotifyPropertyChanged(PropertyNames.CodigoENomeDoCentroDeResponsabilidade);
            }
        }

        /// <summary>
        /// Has the PropertyChangedEventHandler signature, so it can be attached to another object's
        /// PropertyChanged event to keep IdLancamento in step with that object.
        /// </summary>
        public void BOChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is compared case-sensitively. A null or empty PropertyName, which signals
            // that all properties changed, is ignored as well.
            if (e.PropertyName != "IdLancamento") return;
            try
            {
                // Reads the public IdLancamento property of the sender's runtime type and unboxes
                // it to int. If the sender is null, lacks the property, returns null or returns
                // another type, the exception is caught and discarded and IdLancamento keeps its
                // value. A successful read goes through the setter, which notifies only if the id
                // actually differs.
                IdLancamento = (int)sender.GetType().GetProperty("IdLancamento").GetValue(sender);
            }
            catch
            {
            }
        }
    }
}
