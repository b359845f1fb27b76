/*
 * Defines nested parts of the outbound invoice object. LavouraDeOrigem ties an invoice item to a
 * source field with a quantity and a share of the whole, and loads that field on demand.
 * RetencaoBO records a retention amount and percentage against a debit account of the invoice.
 * DadosAgropecuariosNFeBO carries agricultural data and converts it into the matching DTO. Setters
 * on the first two return early when the value is unchanged and otherwise raise PropertyChanged
 * with names from Constants.Campos. Their handlers copy the parent's Id and Repositorio whenever
 * those change on the parent.
 */
using Constants.VO;
using Domain.PlanejamentoAgricola;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CO = Constants;

namespace Domain.Vendas {

    public partial class NotaFiscalDeSaidaBO : BasicBO {

        public partial class LavouraDeOrigem : BasicBO {

            #region Properties

            /// <summary>
            /// Id da NF.
            /// Sendo PK e FK, somente IdNota terá setter, o setter de Nota delega a atribuição desse campo.
            /// </summary>
            public int IdNota { get { return this.idOrigem; } set { if (this.idOrigem == value) return; this.idOrigem = value; RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaLavoraDeOrigemProps.IdNota); } }
            /// <summary>
            /// Id do item de NF.
            /// Sendo PK e FK, somente IdItemDeNota terá setter, o setter de Item delega a atribuição desse campo.
            /// </summary>
            public int IdItemDeNota { get { return this.idItemDeNota; } set { if (this.idItemDeNota == value) return; this.idItemDeNota = value; RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaLavoraDeOrigemProps.IdItemDeNota); } }
            /// <summary>
            /// Id da lavoura
            /// </summary>
            public int IdLavoura { get { return this.idLavoura; } set { if (this.idLavoura == value) return; this.idLavoura = value; this.lavoura = null; RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaLavoraDeOrigemProps.Lavoura); RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaLavoraDeOrigemProps.IdLavoura); } }
            /// <summary>
            /// Quantidade referente ao item e atribuído a tal Lavoura
            /// </summary>
            public decimal Quantidade { get { return quantidade; } set { if (quantidade == value) return; this.quantidade = value; RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaLavoraDeOrigemProps.Quantidade); } }
            /// <summary>
            /// Percentual deste registro em relação ao todo.
            /// </summary>
            public decimal Percentagem { get { return percentagem; } set { if (percentagem == value) return; this.percentagem = value; RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaLavoraDeOrigemProps.Percentagem); } }
            /// <summary>
            /// Lavoura
            /// Referência para a Lavoura de origem
            /// </summary>
            public LavouraBO Lavoura {
                // Reads are cached in the lavoura field. On a miss the getter queries
                // repositorio.Lavouras by idLavoura, so repositorio must be set beforehand.
                // Setting IdLavoura clears the cache, which forces the next read to reload the
                // field for the new id.
                get {
                    if (this.lavoura != null) return this.lavoura;
                    else {
                        this.lavoura = this.repositorio.Lavouras.Consulta(this.idLavoura);
                        // An id with no matching record fails here instead of returning null, so
                        // callers never receive a null Lavoura.
                        if (this.lavoura == null) throw new Exception($"Lavoura { this.idLavoura } não encontrada!");
                        // The loaded field inherits this object's repository only when it has none
                        // of its own, so its own lazy lookups can work.
                        lavoura.Repositorio = lavoura.Repositorio ?? repositorio;
                        return this.lavoura;
                    }
                }
            }

            #endregion

            /// <summary>
            /// The sender must be an Item; any other sender makes the "as" cast yield null and then
            /// throws NullReferenceException. Property names other than these two are ignored.
            /// </summary>
            public void ItemDeNotaChanged(object sender, PropertyChangedEventArgs e) {
                switch (e.PropertyName) {
                    case "Id":
                        // This copies the item's key into the child. An item that gets its Id
                        // after being saved therefore propagates the new key here.
                        IdItemDeNota = (sender as Item).Id;
                        break;
                    case "Repositorio":
                        // The field is assigned directly, so no PropertyChanged is raised for this
                        // change.
                        repositorio = (sender as Item).Repositorio;
                        break;
                }
            }
        }

        public class RetencaoBO : BasicBO {

            /// <summary>
            /// These are backing fields. IdNota and IdContaDebito together form the key, according
            /// to the property comments.
            /// </summary>
            private int idNota;
            private int idContaDebito;
            private string nomeDaRetencao;
            private decimal percentagem;
            private decimal valor;

            #region Propriedades

            /// <summary>
            /// PK e FK
            /// </summary>
            public int IdNota { get { return this.idNota; } set { if (this.idNota == value) return; this.idNota = value; RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaRetencaoProps.IdNota); } }
            /// <summary>
            /// PK e FK
            /// </summary>
            public int IdContaDebito { get { return this.idContaDebito; } set { if (this.idContaDebito == value) return; this.idContaDebito = value; RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaRetencaoProps.IdContaDebito); } }
            /// <summary>
            /// The static String.Equals accepts nulls, so assigning null over null raises no event.
            /// </summary>
            public string NomeDaRetencao { get { return this.nomeDaRetencao; } set { if (String.Equals(this.nomeDaRetencao, value)) return; this.nomeDaRetencao = value; RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaRetencaoProps.NomeDaRetencao); } }
            public decimal Percentagem { get { return this.percentagem; } set { if (this.percentagem == value) return; this.percentagem = value; RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaRetencaoProps.Percentagem); } }
            public decimal Valor { get { return this.valor; } set { if (this.valor == value) return; this.valor = value; RaisePropertyChanged(Constants.Campos.Vendas.NotaFiscalDeSaidaRetencaoProps.Valor); } }
            #endregion

            /// <summary>
            /// This handler follows the same pattern as ItemDeNotaChanged, but the sender must be a
            /// NotaFiscalDeSaidaBO. A new invoice Id is copied into IdNota, which raises its own
            /// PropertyChanged.
            /// </summary>
            public void NotaChanged(object sender, PropertyChangedEventArgs e) {
                switch (e.PropertyName) {
                    case "Id":
                        IdNota = (sender as NotaFiscalDeSaidaBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as NotaFiscalDeSaidaBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// This class is a plain data holder. It does not derive from BasicBO, and its
        /// auto-properties raise no change notifications.
        /// </summary>
        public class DadosAgropecuariosNFeBO {
            public string Tipo { get; set; }
            public List<DefensivoBO> Defensivos { get; set; }
            public GuiaDeTransitoBO GuiaDeTransito { get; set; }

            public class DefensivoBO {
                public string NumeroDoReceituario { get; set; }
                public string CpfDoResponsavel { get; set; }
            }

            public class GuiaDeTransitoBO {
                public int Tipo { get; set; }
                public string UFDeEmissao { get; set; }
                public string Serie { get; set; }
                public string Numero { get; set; }
            }

            /// <summary>
            /// The conversion copies the data into new DTO objects. A null GuiaDeTransito or
            /// Defensivos stays null, an empty Defensivos list becomes a new empty list, and a null
            /// element inside Defensivos throws NullReferenceException.
            /// </summary>
            public DataTransfer.DTO.NotaFiscalDeSaidaDTO.DadosAgropecuariosNFeDTO ToDTO() {
                return new DataTransfer.DTO.NotaFiscalDeSaidaDTO.DadosAgropecuariosNFeDTO {
                    Tipo = this.Tipo,
                    GuiaDeTransito = this.GuiaDeTransito == null ? null : new DataTransfer.DTO.NotaFiscalDeSaidaDTO.DadosAgropecuariosNFeDTO.GuiaDeTransitoDTO {
                        Numero = this.GuiaDeTransito.Numero,
                        Tipo = this.GuiaDeTransito.Tipo,
                        Serie = this.GuiaDeTransito.Serie,
                        UFDeEmissao = this.GuiaDeTransito.UFDeEmissao
                    },
                    Defensivos = this.Defensivos?.Select(d => new DataTransfer.DTO.NotaFiscalDeSaidaDTO.DadosAgropecuariosNFeDTO.DefensivoDTO {
                        CpfDoResponsavel = d.CpfDoResponsavel,
                        NumeroDoReceituario = d.NumeroDoReceituario
                    }).ToList()
                };
            }
        }
    }
}
