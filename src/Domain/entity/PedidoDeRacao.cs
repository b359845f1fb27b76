/*
 * Maps a LINQ to SQL header row with an emission date, an optional cancellation date, a granja id
 * and a free-text note, plus an unmapped granja name and an unmapped BindingList of
 * ItemDePedidoDeRacao lines. Both date setters relabel incoming values as UTC before storing them.
 * Each setter calls MarqueAlteracao only when the value differs. The Itens list is tracked by
 * reference, so adding or removing lines on the same list never passes through its setter.
 */
using System;
using Newtonsoft.Json;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using Constants;
using Domain;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;

namespace Domain.entity {
    [Table]
    public class PedidoDeRacao : BasicEntity {
        int id;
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
        
        DateTime dataDeEmissao;
        [Column]
        public DateTime DataDeEmissao {
            get {
                return this.dataDeEmissao;
            }
            set {
                // DateTime inequality compares ticks and ignores Kind, so assigning the same clock
                // value with a different Kind counts as no change.
                if ((this.dataDeEmissao != value)) {
                    // SpecifyKind only sets the Kind label to Utc and keeps the ticks, so a local
                    // 08:00 is stored as 08:00 UTC without any time-zone conversion.
                    this.dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    base.MarqueAlteracao(Propriedade.DataDeEmissao);
                }
            }
        }
        
        DateTime? dataDeCancelamento;
        [Column]
        public DateTime? DataDeCancelamento {
            get {
                return this.dataDeCancelamento;
            }
            set {
                if ((this.dataDeCancelamento != value)) {
                    // A null value is stored as it is. A non-null value gets the same Utc
                    // relabelling as DataDeEmissao, and the comparison before it again ignores
                    // Kind.
                    this.dataDeCancelamento = (value.HasValue == true) ? new Nullable<DateTime>(DateTime.SpecifyKind(value.Value, DateTimeKind.Utc)) : value;
                    base.MarqueAlteracao(Propriedade.DataDeCancelamento);
                }
            }
        }

        
        int idGranja;
        [Column]
        public int IdGranja {
            get {
                return this.idGranja;
            }
            set {
                if ((this.idGranja != value)) {
                    this.idGranja = value;
                    base.MarqueAlteracao(Propriedade.IdGranja);
                }
            }
        }
        
        string observacao;
        [Column]
        public string Observacao {
            get {
                return this.observacao;
            }
            set {
                if ((object.Equals(this.observacao, value) == false)) {
                    this.observacao = value;
                    base.MarqueAlteracao(Propriedade.Observacao);
                }
            }
        }

        string nomeDaGranja;
        public string NomeDaGranja {
            get {
                return this.nomeDaGranja;
            }
            set {
                if ((object.Equals(this.nomeDaGranja, value) == false)) {
                    this.nomeDaGranja = value;
                    base.MarqueAlteracao(Propriedade.NomeDaGranja);
                }
            }
        }

        BindingList<ItemDePedidoDeRacao> itens;
        /// <summary>
        /// No Column attribute, so LINQ to SQL never fills this list from the item table. It stays
        /// null until it is assigned, and the setter compares lists by reference, not by their
        /// contents.
        /// </summary>
        public BindingList<ItemDePedidoDeRacao> Itens {
            get {
                return this.itens;
            }
            set {
                if ((object.Equals(this.itens, value) == false)) {
                    this.itens = value;
                    base.MarqueAlteracao(Propriedade.Itens);
                }
            }
        }
    }

}
