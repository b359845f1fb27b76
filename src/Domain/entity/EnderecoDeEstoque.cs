/*
 * Maps an EnderecoDeEstoque row to a LINQ to SQL table. The row has an Id key, a TimeStamp
 * version, the ids IdLocal and IdItem, and the Secao and Prateleira text. Each setter compares the
 * old and new value and does nothing on a match; otherwise it stores the value and calls
 * OnPropriedadeAlterada. NomeDoLocalDeArmazenagem and NomeDoItemDeEstoque have no Column
 * attribute, so they are not loaded or saved with the row and must be set by whoever builds the
 * object.
 */
using System;
using System.Data.Linq.Mapping;

// ReSharper disable once CheckNamespace
namespace Domain.entity {
    [Table]
    public class EnderecoDeEstoque : BasicEntity {
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdLocal;
        private int _IdItem;
        private string _Secao;
        private string _Prateleira;

        private string _NomeDoLocalDeArmazenagem;
        private string _NomeDoItemDeEstoque;

        /// <summary>
        /// The database generates this key on insert; until then it stays at the int default of 0.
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
        /// LINQ to SQL uses this version value to detect concurrent edits on update and refreshes
        /// it afterwards.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get {
                return _TimeStamp;
            }
            set {
                // Equals on byte arrays compares references, so a new array holding the same bytes
                // still notifies.
                if ( !Equals( _TimeStamp, value ) ) {
                    _TimeStamp = value;
                    OnPropriedadeAlterada( jr.TimeStamp );
                }
            }
        }

        [Column]
        public int IdLocal {
            get {
                return _IdLocal;
            }
            set {
                // No range check is made: 0 and negative ids are stored as given.
                if ( _IdLocal != value ) {
                    _IdLocal = value;
                    OnPropriedadeAlterada( jr.IdLocal );
                }
            }
        }

        [Column]
        public int IdItem {
            get {
                return _IdItem;
            }
            set {
                if ( _IdItem != value ) {
                    _IdItem = value;
                    OnPropriedadeAlterada( jr.IdItem );
                }
            }
        }

        [Column]
        public string Secao {
            get {
                return _Secao;
            }
            set {
                // Ordinal comparison makes a case-only edit such as "A1" to "a1" count as a
                // change.
                if ( !string.Equals( _Secao, value, StringComparison.Ordinal ) ) {
                    _Secao = value;
                    OnPropriedadeAlterada( jr.Secao );
                }
            }
        }

        [Column]
        public string Prateleira {
            get {
                return _Prateleira;
            }
            set {
                if ( !string.Equals( _Prateleira, value, StringComparison.Ordinal ) ) {
                    _Prateleira = value;
                    OnPropriedadeAlterada( jr.Prateleira );
                }
            }
        }

        public string NomeDoLocalDeArmazenagem {
            get { return _NomeDoLocalDeArmazenagem; }
            set {
                // Under ordinal matching null and "" differ, so switching between them raises the
                // notice.
                if (string.Equals( _NomeDoLocalDeArmazenagem, value, StringComparison.Ordinal ))
                    return;

                _NomeDoLocalDeArmazenagem = value;

                OnPropriedadeAlterada( jr.NomeDoLocalDeArmazenagem );
            }
        }

        public string NomeDoItemDeEstoque {
            get { return _NomeDoItemDeEstoque; }
            set {
                if (string.Equals( _NomeDoItemDeEstoque, value, StringComparison.Ordinal ))
                    return;

                _NomeDoItemDeEstoque = value;

                OnPropriedadeAlterada( jr.NomeDoItemDeEstoque );
            }
        }

    }
}
