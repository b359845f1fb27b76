/*
 * Maps a FaturaPadrao row to a LINQ to SQL table and holds its DescontoEmFaturaPadrao entries in
 * memory. Id, TimeStamp, Nome, Situacao and four account or unit ids are columns. The Descontos
 * list and nine code, classification and name properties, for the receita, receita com frete and
 * desconto comercial accounts, are not mapped and must be filled by other code. Status is a bool
 * view over the Situacao text, and both setters raise the Status notice so bound listeners see
 * either edit. Each setter skips all work when the value is unchanged.
 */
using System.ComponentModel;
using System.Data.Linq.Mapping;

// ReSharper disable once CheckNamespace
namespace Domain.entity {
    [Table]
    public class FaturaPadrao : BasicEntity {
        private int _Id;
        private byte[] _TimeStamp;
        private string _Nome;
        private string _Situacao;
        private int _IdContaReceita;
        private int _IdContaDescontoComercial;
        /// <summary>
        /// These two ids may be null. != on int? is lifted, so null to null is no change, while
        /// null to 0 or 0 to null is a change and notifies.
        /// </summary>
        private int? _IdContaReceitaFrete = null;
        private int? _IdUnidadeDeNegocioFrete = null;

        /// <summary>
        /// This field is not initialised, so Descontos returns null until a list is assigned.
        /// </summary>
        BindingList<DescontoEmFaturaPadrao> _DescontosEmFaturaPadrao;

        private int _CodigoReduzidoDaContaDeReceita;
        private string _ClassificacaoDaContaDeReceita;
        private string _NomeDaContaDeReceita;
        private int _CodigoReduzidoDaContaDeReceitaComFrete;
        private string _ClassificacaoDaContaDeReceitaComFrete;
        private string _NomeDaContaDeReceitaComFrete;
        private int _CodigoReduzidoDaContaDeDescontoComercial;
        private string _ClassificacaoDaContaDeDescontoComercial;
        private string _NomeDaContaDeDescontoComercial;

        /// <summary>
        /// The database generates this key on insert and LINQ to SQL writes it back afterwards.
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
        /// LINQ to SQL checks this version value on update to catch concurrent edits and refreshes
        /// it after the save.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get {
                return _TimeStamp;
            }
            set {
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
                if ( !string.Equals( _Nome, value, System.StringComparison.Ordinal ) ) {
                    _Nome = value;
                    OnPropriedadeAlterada( jr.Nome );
                }
            }
        }

        [Column]
        public string Situacao {
            get {
                return _Situacao;
            }
            set {
                if ( !string.Equals( _Situacao, value, System.StringComparison.Ordinal ) ) {
                    _Situacao = value;
                    // Status is computed from Situacao and has no field of its own, so its notice
                    // is raised here, before the one for Situacao.
                    OnPropriedadeAlterada( jr.Status );
                    OnPropriedadeAlterada( jr.Situacao );
                }
            }
        }

        [Column]
        public int IdContaReceita {
            get {
                return _IdContaReceita;
            }
            set {
                if ( _IdContaReceita != value ) {
                    _IdContaReceita = value;
                    OnPropriedadeAlterada( jr.IdContaReceita );
                }
            }
        }

        [Column]
        public int IdContaDescontoComercial {
            get {
                return _IdContaDescontoComercial;
            }
            set {
                if ( _IdContaDescontoComercial != value ) {
                    _IdContaDescontoComercial = value;
                    OnPropriedadeAlterada( jr.IdContaDescontoComercial );
                }
            }
        }

        [Column]
        public int? IdContaReceitaFrete {
            get {
                return _IdContaReceitaFrete;
            }
            set {
                if ( _IdContaReceitaFrete != value ) {
                    _IdContaReceitaFrete = value;
                    OnPropriedadeAlterada( jr.IdContaReceitaFrete );
                }
            }
        }

        [Column]
        public int? IdUnidadeDeNegocioFrete {
            get {
                return _IdUnidadeDeNegocioFrete;
            }
            set {
                if ( _IdUnidadeDeNegocioFrete != value ) {
                    _IdUnidadeDeNegocioFrete = value;
                    OnPropriedadeAlterada( jr.IdUnidadeDeNegocioFrete );
                }
            }
        }

        public BindingList<DescontoEmFaturaPadrao> Descontos {
            get {
                return _DescontosEmFaturaPadrao;
            }
            set {
                // Equals compares list references, so assigning another list with the same items
                // still notifies. Adding to or removing from the current list does not pass
                // through this setter; BindingList reports such edits through its own ListChanged
                // event.
                if ( !Equals( _DescontosEmFaturaPadrao, value ) ) {
                    _DescontosEmFaturaPadrao = value;
                    OnPropriedadeAlterada( jr.Descontos );
                }
            }
        }

        /// <summary>
        /// This and the following eight properties start as 0 or null on a loaded object, because
        /// no Column attribute maps them.
        /// </summary>
        public int CodigoReduzidoDaContaDeReceita {
            get {
                return _CodigoReduzidoDaContaDeReceita;
            }
            set {
                if (_CodigoReduzidoDaContaDeReceita == value)
                    return;

                _CodigoReduzidoDaContaDeReceita = value;
                OnPropriedadeAlterada (jr.CodigoReduzidoDaContaDeReceita);
            }
        }

        public string ClassificacaoDaContaDeReceita {
            get {
                return _ClassificacaoDaContaDeReceita;
            }
            set {
                // String == is an ordinal, case-sensitive comparison, so a change of case alone
                // counts as a change.
                if ( _ClassificacaoDaContaDeReceita == value)
                    return;

                _ClassificacaoDaContaDeReceita = value;
                OnPropriedadeAlterada (jr.ClassificacaoDaContaDeReceita);
            }
        }

        public string NomeDaContaDeReceita {
            get {
                return _NomeDaContaDeReceita;
            }
            set {
                if ( _NomeDaContaDeReceita == value)
                    return;

                _NomeDaContaDeReceita = value;
                OnPropriedadeAlterada (jr.NomeDaContaDeReceita);
            }
        }

        public int CodigoReduzidoDaContaDeReceitaComFrete {
            get {
                return _CodigoReduzidoDaContaDeReceitaComFrete;
            }
            set {
                if (_CodigoReduzidoDaContaDeReceitaComFrete == value)
                    return;

                _CodigoReduzidoDaContaDeReceitaComFrete = value;
                OnPropriedadeAlterada (jr.CodigoReduzidoDaContaDeReceitaComFrete);
            }
        }

        public string ClassificacaoDaContaDeReceitaComFrete {
            get {
                return _ClassificacaoDaContaDeReceitaComFrete;
            }
            set {
                if (_ClassificacaoDaContaDeReceitaComFrete == value)
                    return;

                _ClassificacaoDaContaDeReceitaComFrete = value;
                OnPropriedadeAlterada (jr.ClassificacaoDaContaDeReceitaComFrete);
            }
        }

        public string NomeDaContaDeReceitaComFrete {
            get {
                return _NomeDaContaDeReceitaComFrete;
            }
            set {
                if (_NomeDaContaDeReceitaComFrete == value)
                    return;

                _NomeDaContaDeReceitaComFrete = value;
                OnPropriedadeAlterada (jr.NomeDaContaDeReceitaComFrete);
            }
        }

        public int CodigoReduzidoDaContaDeDescontoComercial {
            get {
                return _CodigoReduzidoDaContaDeDescontoComercial;
            }
            set {
                if (_CodigoReduzidoDaContaDeDescontoComercial == value)
                    return;

                _CodigoReduzidoDaContaDeDescontoComercial = value;
                OnPropriedadeAlterada (jr.CodigoReduzidoDaContaDeDescontoComercial);
            }
        }

        public string ClassificacaoDaContaDeDescontoComercial {
            get {
                return _ClassificacaoDaContaDeDescontoComercial;
            }
            set {
                if (_ClassificacaoDaContaDeDescontoComercial == value)
                    return;

                _ClassificacaoDaContaDeDescontoComercial = value;
                OnPropriedadeAlterada (jr.ClassificacaoDaContaDeDescontoComercial);
            }
        }

        public string NomeDaContaDeDescontoComercial {
            get {
                return _NomeDaContaDeDescontoComercial;
            }
            set {
                if (_NomeDaContaDeDescontoComercial == value)
                    return;

                _NomeDaContaDeDescontoComercial = value;
                OnPropriedadeAlterada (jr.NomeDaContaDeDescontoComercial);
            }
        }

        public bool Status {
            get {
                // Only the exact text "Ativo" gives true; null, "ativo" and "Inativo" all read
                // false.
                return Situacao == "Ativo";
            }
            set {
                // Setting false on a row whose Situacao is null returns here because Status
                // already reads false, so Situacao stays null rather than becoming "Inativo".
                if ( Status == value )
                    return;

                // Writing Situacao raises both the Status and the Situacao notices; the next line
                // then raises Status again, so a change made through this setter notifies Status
                // twice.
                Situacao = value ? "Ativo" : "Inativo";
                OnPropriedadeAlterada( jr.Status );
            }
        }
    }
}
