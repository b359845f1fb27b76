/*
 * Maps a DescontoEmFaturaPadrao row to a LINQ to SQL table; each setter stores the value and calls
 * OnPropriedadeAlterada only when it differs from the current one. Id, TimeStamp, Nome,
 * IdFaturaPadrao, IdContaContabil and Percentagem carry Column attributes and are persisted.
 * CodigoReduzidoDaContaContabil, ClassificacaoDaContaContabil, NomeDaContaContabil and Sumario
 * have no Column attribute, so LINQ to SQL neither loads nor saves them and other code must fill
 * them.
 */
using System.Data.Linq.Mapping;

// ReSharper disable once CheckNamespace
namespace Domain.entity {
    [Table]
    public class DescontoEmFaturaPadrao : BasicEntity {
        private int _Id;
        private byte[] _TimeStamp;
        private string _Nome;
        private int _IdFaturaPadrao;
        private int _IdContaContabil;
        private decimal _Percentagem;
        private int _CodigoReduzidoDaContaContabil;
        private string _ClassificacaoDaContaContabil;
        private string _NomeDaContaContabil;
        private bool _Sumario;


        /// <summary>
        /// IsDbGenerated makes the database assign the key on insert. With no Storage named, LINQ
        /// to SQL writes the new key back through this setter, so that write raises the notice too.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get {
                return _Id;
            }
            set {
                if ( _Id != value ) {
                    _Id = value;
                    OnPropriedadeAlterada( jr.Id );
                }
            }
        }

        /// <summary>
        /// IsVersion makes LINQ to SQL use this value for optimistic concurrency and refresh it
        /// after each insert or update.
        /// </summary>
        [Column( IsVersion = true )]
        public override byte[] TimeStamp {
            get {
                return _TimeStamp;
            }
            set {
                // Equals on two byte arrays compares references, not contents, so assigning a new
                // array with the same bytes still counts as a change and notifies.
                if ( !Equals( _TimeStamp, value ) ) {
                    _TimeStamp = value;
                    OnPropriedadeAlterada( jr.TimeStamp );
                }
            }
        }

        [Column]
        public string Nome {
            get {
                return _Nome;
            }
            set {
                // Ordinal comparison is case-sensitive: changing "Desconto" to "desconto"
                // notifies, and so does replacing null with "".
                if ( !string.Equals( _Nome, value, System.StringComparison.Ordinal ) ) {
                    _Nome = value;
                    OnPropriedadeAlterada( jr.Nome );
                }
            }
        }

        [Column]
        public int IdFaturaPadrao {
            get {
                return _IdFaturaPadrao;
            }
            set {
                if ( _IdFaturaPadrao != value ) {
                    _IdFaturaPadrao = value;
                    OnPropriedadeAlterada( jr.IdFaturaPadrao );
                }
            }
        }

        [Column]
        public int IdContaContabil {
            get {
                return _IdContaContabil;
            }
            set {
                if ( _IdContaContabil != value ) {
                    _IdContaContabil = value;
                    OnPropriedadeAlterada( jr.IdContaContabil );
                }
            }
        }

        /// <summary>
        /// Decimal(12,6) keeps 6 digits after the point and 6 before it, so the column holds values
        /// up to 999999.999999.
        /// </summary>
        [Column( DbType = "Decimal(12,6)" )]
        public decimal Percentagem {
            get {
                return _Percentagem;
            }
            set {
                // decimal.Equals compares value and ignores scale, so assigning 5.00m over 5.0m
                // raises no notice.
                if ( !decimal.Equals( _Percentagem, value ) ) {
                    _Percentagem = value;
                    OnPropriedadeAlterada( jr.Percentagem );
                }
            }
        }


        /// <summary>
        /// Only this and the next two members come from the related account; they start as 0 and
        /// null on a loaded object until filled.
        /// </summary>
        public int CodigoReduzidoDaContaContabil {
            get {
                return _CodigoReduzidoDaContaContabil;
            }
            set {
                if ( _CodigoReduzidoDaContaContabil != value ) {
                    _CodigoReduzidoDaContaContabil = value;
                    OnPropriedadeAlterada( jr.CodigoReduzidoDaContaContabil );
                }
            }
        }


        public string ClassificacaoDaContaContabil {
            get {
                return _ClassificacaoDaContaContabil;
            }
            set {
                if ( _ClassificacaoDaContaContabil != value ) {
                    _ClassificacaoDaContaContabil = value;
                    OnPropriedadeAlterada( jr.ClassificacaoDaContaContabil );
                }
            }
        }


        public string NomeDaContaContabil {
            get {
                return _NomeDaContaContabil;
            }
            set {
                if ( _NomeDaContaContabil != value ) {
                    _NomeDaContaContabil = value;
                    OnPropriedadeAlterada( jr.NomeDaContaContabil );
                }
            }
        }

        public bool Sumario {
            get {
                return _Sumario;
            }
            set {
                // An early return when nothing changed keeps OnPropriedadeAlterada from firing on
                // redundant writes.
                if (_Sumario == value)
                    return;

                _Sumario = value;

                OnPropriedadeAlterada( jr.Sumario );
            }
        }

    }
}
