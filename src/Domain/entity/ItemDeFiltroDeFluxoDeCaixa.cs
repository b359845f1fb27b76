/*
 * Maps one LINQ to SQL row that links a filter, through IdFiltro, to the pair Classe and IdObjeto,
 * with a database-generated key and a row version. Each setter writes its field and calls
 * MarqueAlteracao only when the value changes.
 */
using System;
using Newtonsoft.Json;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Constants;
using Domain;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;

namespace Domain.entity {
    [Table]
    public class ItemDeFiltroDeFluxoDeCaixa : BasicEntity {
        /// <summary>
        /// These are candidate string values for Classe. The Classe setter stores any string, so
        /// nothing in this class forces Classe to be one of these three.
        /// </summary>
        public const string CLASSE_EMPRESA = "EMPRESA";
        public const string CLASSE_UNIDADE_DE_NEGOCIO = "UNIDADE_DE_NEGOCIO";
        public const string CLASSE_CONTA_CORRENTE = "CONTA_CORRENTE";
        int id;
        /// <summary>
        /// The database generates this key on insert, and it stays 0 until the entity is submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get {
                return this.id;
            }
            set {
                if ((this.id != value)) {
                    this.id = value;
                    base.MarqueAlteracao(Propriedade.Id);
                }
            }
        }
        
        byte[] timeStamp;
        /// <summary>
        /// This is the row-version column for concurrency checks; its setter compares array
        /// references, not contents.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get {
                return this.timeStamp;
            }
            set {
                if ((object.Equals(this.timeStamp, value) == false)) {
                    this.timeStamp = value;
                    base.MarqueAlteracao(Propriedade.TimeStamp);
                }
            }
        }

        int idFiltro;
        [Column]
        public int IdFiltro {
            get {
                return this.idFiltro;
            }
            set {
                if ((this.idFiltro != value)) {
                    this.idFiltro = value;
                    base.MarqueAlteracao(Propriedade.IdFiltro);
                }
            }
        }

        string classe;
        [Column]
        public string Classe {
            get {
                return this.classe;
            }
            set {
                // object.Equals compares strings by value and treats null as different from any
                // non-null string, including an empty one.
                if ((object.Equals(this.classe, value) == false)) {
                    this.classe = value;
                    base.MarqueAlteracao(Propriedade.Classe);
                }
            }
        }

        int idObjeto;
        [Column]
        public int IdObjeto {
            get {
                return this.idObjeto;
            }
            set {
                if ((this.idObjeto != value)) {
                    this.idObjeto = value;
                    base.MarqueAlteracao(Propriedade.IdObjeto);
                }
            }
        }
    }

}
