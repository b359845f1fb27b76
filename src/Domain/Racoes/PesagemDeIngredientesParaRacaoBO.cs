/*
 * Holds one ingredient weighing for a feed batch and its weighed-ingredient lines, in the same
 * parent–child shape as the dosing record. Setters notify only on a real change, and TipoDePesagem
 * also announces the derived IsMicroPesagem. Atualiza copies the header from a DTO, clears the
 * lines and rebuilds them through AdicionaIngredientePesado. That method stamps each line with
 * this weighing's Id and repository and subscribes it to the parent's later changes.
 */
using Constants;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Racoes
{
    public class PesagemDeIngredientesParaRacaoBO : BasicBO
    {
        private string tipoDePesagem;
        private int idBatelada;
        private int idUsuario;
        private DateTime dataEHora;

        public string TipoDePesagem
        {
            get { return tipoDePesagem; }
            set
            {
                // String.Equals here is ordinal and case-sensitive, so going from "micro" to
                // "Micro" counts as a change.
                if (String.Equals(tipoDePesagem, value)) return;
                tipoDePesagem = value;
                // IsMicroPesagem has no setter of its own, so the change that alters it has to
                // announce it here for bound views to refresh.
                NotifyPropertyChanged("IsMicroPesagem");
                NotifyPropertyChanged("TipoDePesagem");
            }
        }

        public int IdBatelada
        {
            get { return idBatelada; }
            set
            {
                if (idBatelada == value) return;
                idBatelada = value;
                NotifyPropertyChanged("IdBatelada");
            }
        }

        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (idUsuario == value) return;
                idUsuario = value;
                NotifyPropertyChanged("IdUsuario");
            }
        }

        public DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                // DateTime.Equals compares ticks only, so a value differing just in Kind is
                // treated as unchanged and raises nothing.
                if (DateTime.Equals(dataEHora, value)) return;
                dataEHora = value;
                NotifyPropertyChanged("DataEHora");
            }
        }

        public List<IngredientePesadoBO> IngredientesPesados { get; } = new List<IngredientePesadoBO>();

        /// <summary>
        /// Exact, case-sensitive match: "Micro" gives true, while "micro" or null gives false.
        /// </summary>
        public bool IsMicroPesagem => TipoDePesagem == "Micro";

        public void AdicionaIngredientePesado(IngredientePesadoBO ingredientePesado)
        {
            IngredientesPesados.Add(ingredientePesado);
            // Overwrites the line's IdPesagem with this weighing's Id, so a value loaded from a
            // DTO does not survive attachment.
            ingredientePesado.IdPesagem = this.Id;
            ingredientePesado.Repositorio = this.repositorio;
            PropertyChanged += ingredientePesado.PesagemChanged;
        }

        public void AdicionaIngredientesPesados(IEnumerable<IngredientePesadoBO> ingredientesPesados)
        {
            foreach (var ingredientePesado in ingredientesPesados) AdicionaIngredientePesado(ingredientePesado);
        }

        public void RemoveIngredientePesado(IngredientePesadoBO ingredientePesado)
        {
            // Unsubscribing before removal stops the dropped line from tracking later parent
            // changes.
            PropertyChanged -= ingredientePesado.PesagemChanged;
            IngredientesPesados.Remove(ingredientePesado);
        }

        public void RemoveIngredientesPesados()
        {
            // ToList copies the lines first, because removing from a list during its own
            // enumeration throws.
            foreach (var ingrediente in IngredientesPesados.ToList()) RemoveIngredientePesado(ingrediente);
        }

        public void Atualiza(PesagemDeIngredientesParaRacaoDTO pesagemDTO)
        {
            // Unlike the dosing record, every header value here is non-nullable and copied
            // straight from the DTO with no null checks.
            DataEHora = pesagemDTO.DataEHora;
            IdBatelada = pesagemDTO.IdBatelada;
            IdUsuario = pesagemDTO.IdUsuario;
            TipoDePesagem = pesagemDTO.TipoDePesagem;
            this.TimeStamp = pesagemDTO.TimeStamp;

            // Old lines are unsubscribed and dropped before the DTO's lines are added, so the
            // result matches the DTO with no merge by Id.
            RemoveIngredientesPesados();
            foreach (var ingredientePesadoDTO in pesagemDTO.Ingredientes)
            {
                var ingredientePesado = new IngredientePesadoBO
                {
                    Id = ingredientePesadoDTO.Id,
                    IdPesagem = ingredientePesadoDTO.IdPesagem,
                    IdIngrediente = ingredientePesadoDTO.IdIngrediente,
                    InclusaoEfetivaKgTotal = ingredientePesadoDTO.InclusaoEfetivaKgTotal,
                };
                AdicionaIngredientePesado(ingredientePesado);
            }
        }

        public class IngredientePesadoBO : BasicBO
        {
            private int idPesagem;
            private int idIngrediente;
            private decimal inclusaoEfetivaKgTotal;

            public int IdPesagem
            {
                get { return idPesagem; }
                set
                {
                    if (idPesagem == value) return;
                    idPesagem = value;
                    NotifyPropertyChanged("IdPesagem");
                }
            }

            public int IdIngrediente
            {
                get { return idIngrediente; }
                set
                {
                    if (idIngrediente == value) return;
                    idIngrediente = value;
                    NotifyPropertyChanged("IdIngrediente");
                }
            }

            public decimal InclusaoEfetivaKgTotal
            {
                get { return inclusaoEfetivaKgTotal; }
                set
                {
                    if (decimal.Equals(inclusaoEfetivaKgTotal, value)) return;
                    inclusaoEfetivaKgTotal = value;
                    NotifyPropertyChanged("InclusaoEfetivaKgTotal");
                }
            }

            /// <summary>
            /// Follows the parent's "Id" and "Repositorio" changes and ignores every other name.
            /// The sender must be a PesagemDeIngredientesParaRacaoBO, or the cast yields null and
            /// the access throws.
            /// </summary>
            public void PesagemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdPesagem = (sender as PesagemDeIngredientesParaRacaoBO).Id;
                        break;
                    case "Repositorio":
                        this.repositorio = (sender as PesagemDeIngredientesParaRacaoBO).Repositorio;
                        break;
                }
            }
        }
    }
}
