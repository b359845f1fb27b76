/*
 * Maps a LINQ to SQL table row holding two foreign ids, a code, a name, a decimal area and an
 * optional int, using equality-guarded setters that call NotifyPropertyChanged. CodigoENome is
 * computed from Codigo and Nome rather than stored, so the setters of both announce it as changed
 * too. Clone builds a new instance that copies every mapped column, including Id and TimeStamp.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class Talhao : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdAnoAgricola;
        private int _IdFazenda;
        private string _Codigo;
        private string _Nome;
        private decimal _AreaUtil;
        private int? _TeorDeArgila;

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

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get => _TimeStamp;
            set
            {
                // Compares array references, so an equal-content copy still counts as a change.
                if (object.Equals(_TimeStamp, value)) return;
                _TimeStamp = value;
                NotifyPropertyChanged(PropertyNames.TimeStamp);
            }
        }

        [Column]
        public int IdAnoAgricola
        {
            get => _IdAnoAgricola;
            set
            {
                if (_IdAnoAgricola == value) return;
                _IdAnoAgricola = value;
                NotifyPropertyChanged(PropertyNames.IdAnoAgricola);
            }
        }

        [Column]
        public int IdFazenda
        {
            get => _IdFazenda;
            set
            {
                if (_IdFazenda == value) return;
                _IdFazenda = value;
                NotifyPropertyChanged(PropertyNames.IdFazenda);
            }
        }

        [Column]
        public string Codigo
        {
            get => _Codigo;
            set
            {
                // Ordinal comparison: "A1" and "a1" differ.
                if (string.Equals(_Codigo, value, StringComparison.Ordinal)) return;
                _Codigo = value;
                // CodigoENome is raised along with Codigo because its text depends on Codigo. Both
                // notifications come after the field is stored, so a listener that reads
                // CodigoENome sees the new value.
                NotifyPropertyChanged(PropertyNames.CodigoENome);
                NotifyPropertyChanged(PropertyNames.Codigo);
            }
        }

        [Column]
        public string Nome
        {
            get => _Nome;
            set
            {
                if (string.Equals(_Nome, value, StringComparison.Ordinal)) return;
                _Nome = value;
                // Same as in Codigo: a change to Nome alters the derived CodigoENome text.
                NotifyPropertyChanged(PropertyNames.CodigoENome);
                NotifyPropertyChanged(PropertyNames.Nome);
            }
        }

        [Column]
        public decimal AreaUtil
        {
            get => _AreaUtil;
            set
            {
                // Decimal equality is numeric, so only a change in value, not in scale, is stored.
                if (decimal.Equals(_AreaUtil, value)) return;
                _AreaUtil = value;
                NotifyPropertyChanged(PropertyNames.AreaUtil);
            }
        }

        /// <summary>
        /// CanBeNull states that the column accepts NULL, which a null property value writes.
        /// </summary>
        [Column(CanBeNull = true)]
        public int? TeorDeArgila
        {
            get => _TeorDeArgila;
            set
            {
                if (Nullable.Equals(_TeorDeArgila, value)) return;
                _TeorDeArgila = value;
                NotifyPropertyChanged(PropertyNames.TeorDeArgila);
            }
        }

        public string CodigoENome
        {
            get
            {
                // An empty or null Codigo yields an empty string even if Nome is set.
                if (string.IsNullOrEmpty(Codigo)) return string.Empty;
                // With a Codigo but no Nome, the code alone is returned.
                if (string.IsNullOrEmpty(Nome)) return Codigo;
                // The check is case-insensitive under the current culture and ignores outer
                // spaces. For example, Codigo "T1" with Nome "Norte" gives "T1 Norte", while Nome
                // "t1 Norte" already contains the code and is returned unchanged. A
                // whitespace-only Codigo trims to empty, which every Nome contains, so Nome is
                // returned.
                if (!Nome.Trim().ToUpper().Contains(Codigo.Trim().ToUpper())) return string.Format("{0} {1}", Codigo, Nome);
                return Nome;
            }
        }

        public Talhao Clone()
        {
            // The copy is shallow: the clone shares the same TimeStamp array and carries the same
            // key and version as the source. It is built through the setters, so each non-default
            // value raises notifications on the new instance.
            return new Talhao
            {
                Id = this.Id,
                TimeStamp = this.TimeStamp,
                AreaUtil = this.AreaUtil,
                Codigo = this.Codigo,
                IdAnoAgricola = this.IdAnoAgricola,
                IdFazenda = this.IdFazenda,
                Nome = this.Nome,
                TeorDeArgila = this.TeorDeArgila
            };
        }
    }
}
