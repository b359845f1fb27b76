/*
 * Maps one row of a LINQ to SQL table with a database-generated key, a row version, a romaneio id,
 * a type string, weights, two percentages and a fixed flag, plus one unmapped parameter name.
 * Every setter writes its field and calls the base class's MarqueAlteracao with its own
 * Propriedade value only when the new value differs, so reassigning an equal value records
 * nothing. BOChanged is a PropertyChanged handler that copies IdRomaneio from whatever object
 * raised the event into this entity, keeping the two IdRomaneio values in step while the handler
 * is attached.
 */
using System;
using Newtonsoft.Json;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using System.Reflection;
using Constants;
using Domain;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;

namespace Domain.entity {
    [Table]
    public class DescontoEmRomaneio : BasicEntity {
        int id;
        /// <summary>
        /// IsDbGenerated means the database assigns this key on insert, so a new, unsubmitted
        /// entity still holds the default 0.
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
        /// IsVersion makes this the row-version column that LINQ to SQL uses for optimistic
        /// concurrency checks when updating the row.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get {
                return this.timeStamp;
            }
            set {
                // object.Equals on arrays compares references, so assigning a different array with
                // the same bytes still counts as a change.
                if ((object.Equals(this.timeStamp, value) == false)) {
                    this.timeStamp = value;
                    base.MarqueAlteracao(Propriedade.TimeStamp);
                }
            }
        }
        
        int idRomaneio;
        [Column]
        public int IdRomaneio {
            get {
                return this.idRomaneio;
            }
            set {
                if ((this.idRomaneio != value)) {
                    this.idRomaneio = value;
                    base.MarqueAlteracao(Propriedade.IdRomaneio);
                }
            }
        }
        
        string tipo;
        [Column]
        public string Tipo {
            get {
                return this.tipo;
            }
            set {
                if ((object.Equals(this.tipo, value) == false)) {
                    this.tipo = value;
                    base.MarqueAlteracao(Propriedade.Tipo);
                }
            }
        }
        
        int idVariavel;
        [Column]
        public int IdVariavel {
            get {
                return this.idVariavel;
            }
            set {
                if ((this.idVariavel != value)) {
                    this.idVariavel = value;
                    base.MarqueAlteracao(Propriedade.IdVariavel);
                }
            }
        }
        
        int pesoBase;
        [Column]
        public int PesoBase {
            get {
                return this.pesoBase;
            }
            set {
                if ((this.pesoBase != value)) {
                    this.pesoBase = value;
                    base.MarqueAlteracao(Propriedade.PesoBase);
                }
            }
        }
        
        decimal percentagemObservada;
        [Column]
        public decimal PercentagemObservada {
            get {
                return this.percentagemObservada;
            }
            set {
                if ((this.percentagemObservada != value)) {
                    this.percentagemObservada = value;
                    base.MarqueAlteracao(Propriedade.PercentagemObservada);
                }
            }
        }
        
        decimal percentagemDesconto;
        /// <summary>
        /// Stored as decimal(14,6), so the column keeps at most 14 digits with 6 after the point,
        /// and digits beyond the sixth decimal place are not kept.
        /// </summary>
        [Column(DbType="decimal(14,6)")]
        public decimal PercentagemDesconto {
            get {
                return this.percentagemDesconto;
            }
            set {
                if ((this.percentagemDesconto != value)) {
                    this.percentagemDesconto = value;
                    base.MarqueAlteracao(Propriedade.PercentagemDesconto);
                }
            }
        }
        
        int pesoDesconto;
        [Column]
        public int PesoDesconto {
            get {
                return this.pesoDesconto;
            }
            set {
                if ((this.pesoDesconto != value)) {
                    this.pesoDesconto = value;
                    base.MarqueAlteracao(Propriedade.PesoDesconto);
                }
            }
        }
        
        bool isDescontoFixado;
        /// <summary>
        /// The bool is persisted through a smallint column rather than a bit column.
        /// </summary>
        [Column(DbType="smallint")]
        public bool IsDescontoFixado {
            get {
                return this.isDescontoFixado;
            }
            set {
                if ((this.isDescontoFixado != value)) {
                    this.isDescontoFixado = value;
                    base.MarqueAlteracao(Propriedade.IsDescontoFixado);
                }
            }
        }
        
        /// <summary>
        /// No Column attribute, so LINQ to SQL neither loads nor saves this value; it exists only
        /// in memory.
        /// </summary>
        string nomeDoParametro;
        public string NomeDoParametro {
            get {
                return this.nomeDoParametro;
            }
            set {
                if ((object.Equals(this.nomeDoParametro, value) == false)) {
                    this.nomeDoParametro = value;
                    base.MarqueAlteracao(Propriedade.NomeDoParametro);
                }
            }
        }
        
        /// <summary>
        /// Returns at once for every property name other than IdRomaneio. For that one, it reads
        /// IdRomaneio from the sender by reflection and assigns it through this entity's setter, so
        /// MarqueAlteracao runs only on a real change: a sender reporting 42 while this entity
        /// already holds 42 records nothing.
        /// </summary>
        public void BOChanged(object sender, PropertyChangedEventArgs e) {
            if ((e.PropertyName != "IdRomaneio")) {
                return;
            }
            // If the sender has no IdRomaneio property, GetProperty returns null and the call
            // throws; a value that is not an int makes the cast throw. Either way the exception is
            // caught and IdRomaneio keeps its current value.
            try {
                PropertyInfo idRomaneioProp = sender.GetType().GetProperty("IdRomaneio");
                this.IdRomaneio = ((int)(idRomaneioProp.GetValue(sender, null)));
            }
            catch {
            }
        }
    }

}
