/*
 * Maps a DescricaoParaNotaDeDebito row with a name and an active flag to a LINQ to SQL table. Each
 * setter returns early on an unchanged value; otherwise it stores the value and calls
 * OnPropriedadeAlterada. CaptionAtivo is read-only and derived from Ativo.
 */
using System.Data.Linq.Mapping;

// ReSharper disable once CheckNamespace
namespace Domain.entity {
    [Table]
    public class DescricaoParaNotaDeDebito : BasicEntity {
        private int _Id;
        private byte[] _TimeStamp;
        private string _Nome;
        private bool _Ativo;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get {
                return _Id;
            }
            set {
                if (_Id == value)
                    return;

                _Id = value;
                OnPropriedadeAlterada (jr.Id);
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get {
                return _TimeStamp;
            }
            set {
                // object.Equals on byte arrays compares references, so a fresh array with
                // identical bytes is treated as a change.
                if (object.Equals (_TimeStamp, value))
                    return;

                _TimeStamp = value;
                OnPropriedadeAlterada (jr.TimeStamp);
            }
        }

        [Column]
        public string Nome {
            get {
                return _Nome;
            }
            set {
                if (string.Equals (_Nome, value, System.StringComparison.Ordinal))
                    return;

                _Nome = value;
                OnPropriedadeAlterada (jr.Nome);
            }
        }

        /// <summary>
        /// The flag is stored in a smallint column rather than a bit column.
        /// </summary>
        [Column (DbType = "smallint")]
        public bool Ativo {
            get {
                return _Ativo;
            }
            set {
                if (_Ativo == value)
                    return;

                _Ativo = value;
                // CaptionAtivo has no setter of its own, so its notice is raised here whenever
                // Ativo flips.
                OnPropriedadeAlterada (jr.CaptionAtivo);
                OnPropriedadeAlterada (jr.Ativo);
            }
        }

        public string CaptionAtivo {
            get {
                // The only outputs are these two fixed texts, "Ativo" for true and "Inativo" for
                // false.
                return Ativo ? "Ativo" :"Inativo";
            }
        }
    }
}
