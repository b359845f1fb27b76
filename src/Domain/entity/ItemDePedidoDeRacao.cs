/*
 * Maps one line of a LINQ to SQL table tied to a parent through IdPedidoDeRacao, holding a stock
 * item id, a line number, a quantity, a quantity per batch and an adjusted quantity. Further
 * properties (granja id and name, item name, programmed, shipped and delivered quantities and an
 * IsSummary flag) lack Column attributes and live only in memory. SaldoAProduzir has no field and
 * is computed from QuantidadeAjustada and QuantidadeProgramada, so the setters of those two inputs
 * also call MarqueAlteracao for SaldoAProduzir. Every setter acts only when the value differs.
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
    public class ItemDePedidoDeRacao : BasicEntity {
        int id;
        /// <summary>
        /// The database generates this key on insert, and a new, unsubmitted item holds 0.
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
        /// This is the row-version column; the setter's equality test compares array references,
        /// not bytes.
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
        
        int idPedidoDeRacao;
        [Column]
        public int IdPedidoDeRacao {
            get {
                return this.idPedidoDeRacao;
            }
            set {
                if ((this.idPedidoDeRacao != value)) {
                    this.idPedidoDeRacao = value;
                    base.MarqueAlteracao(Propriedade.IdPedidoDeRacao);
                }
            }
        }
        
        int idItemDeEstoque;
        [Column]
        public int IdItemDeEstoque {
            get {
                return this.idItemDeEstoque;
            }
            set {
                if ((this.idItemDeEstoque != value)) {
                    this.idItemDeEstoque = value;
                    base.MarqueAlteracao(Propriedade.IdItemDeEstoque);
                }
            }
        }
        
        int numero;
        [Column]
        public int Numero {
            get {
                return this.numero;
            }
            set {
                if ((this.numero != value)) {
                    this.numero = value;
                    base.MarqueAlteracao(Propriedade.Numero);
                }
            }
        }
        
        /// <summary>
        /// Unlike the other quantities, this is an int, so fractional amounts cannot be held here.
        /// </summary>
        int quantidade;
        [Column]
        public int Quantidade {
            get {
                return this.quantidade;
            }
            set {
                if ((this.quantidade != value)) {
                    this.quantidade = value;
                    base.MarqueAlteracao(Propriedade.Quantidade);
                }
            }
        }
        
        decimal quantidadePorBatelada;
        [Column]
        public decimal QuantidadePorBatelada {
            get {
                return this.quantidadePorBatelada;
            }
            set {
                if ((this.quantidadePorBatelada != value)) {
                    this.quantidadePorBatelada = value;
                    base.MarqueAlteracao(Propriedade.QuantidadePorBatelada);
                }
            }
        }
        
        decimal quantidadeAjustada;
        [Column]
        public decimal QuantidadeAjustada {
            get {
                return this.quantidadeAjustada;
            }
            set {
                if ((this.quantidadeAjustada != value)) {
                    // SaldoAProduzir is also marked because that read-only value is derived from
                    // this field and has no setter to report its own changes. The derived mark is
                    // made before the field's own mark.
                    this.quantidadeAjustada = value;
                    base.MarqueAlteracao(Propriedade.SaldoAProduzir);
                    base.MarqueAlteracao(Propriedade.QuantidadeAjustada);
                }
            }
        }

        int idGranja;
        /// <summary>
        /// From here on, every property lacks a Column attribute, so LINQ to SQL does not load or
        /// save IdGranja or the values after it; SaldoAProduzir is computed rather than stored.
        /// </summary>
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
        
        string nomeDoItemDeEstoque;
        public string NomeDoItemDeEstoque {
            get {
                return this.nomeDoItemDeEstoque;
            }
            set {
                if ((object.Equals(this.nomeDoItemDeEstoque, value) == false)) {
                    this.nomeDoItemDeEstoque = value;
                    base.MarqueAlteracao(Propriedade.NomeDoItemDeEstoque);
                }
            }
        }
        
        decimal quantidadeProgramada;
        /// <summary>
        /// This value is never loaded from the table, so it stays 0 until some code assigns it, and
        /// until then SaldoAProduzir equals QuantidadeAjustada.
        /// </summary>
        public decimal QuantidadeProgramada {
            get {
                return this.quantidadeProgramada;
            }
            set {
                if ((this.quantidadeProgramada != value)) {
                    this.quantidadeProgramada = value;
                    // This input feeds SaldoAProduzir, so a change here marks SaldoAProduzir as
                    // well as this property.
                    base.MarqueAlteracao(Propriedade.SaldoAProduzir);
                    base.MarqueAlteracao(Propriedade.QuantidadeProgramada);
                }
            }
        }
        
        decimal quantidadeEmbarcada;
        public decimal QuantidadeEmbarcada {
            get {
                return this.quantidadeEmbarcada;
            }
            set {
                if ((this.quantidadeEmbarcada != value)) {
                    this.quantidadeEmbarcada = value;
                    base.MarqueAlteracao(Propriedade.QuantidadeEmbarcada);
                }
            }
        }
        
        decimal quantidadeEntregue;
        public decimal QuantidadeEntregue {
            get {
                return this.quantidadeEntregue;
            }
            set {
                if ((this.quantidadeEntregue != value)) {
                    this.quantidadeEntregue = value;
                    base.MarqueAlteracao(Propriedade.QuantidadeEntregue);
                }
            }
        }
        
        /// <summary>
        /// Computed on every read and never stored. For example, QuantidadeAjustada 150.5 and
        /// QuantidadeProgramada 100 give 50.5, while QuantidadeProgramada 160 gives -9.5, because
        /// nothing clamps the result at zero.
        /// </summary>
        public decimal SaldoAProduzir {
            get {
                return (this.QuantidadeAjustada - this.QuantidadeProgramada);
            }
        }
        
        bool isSummary;
        /// <summary>
        /// This flag has no column and is kept only in memory.
        /// </summary>
        public bool IsSummary {
            get {
                return this.isSummary;
            }
            set {
                if ((this.isSummary != value)) {
                    this.isSummary = value;
                    base.MarqueAlteracao(Propriedade.IsSummary);
                }
            }
        }
    }

}
