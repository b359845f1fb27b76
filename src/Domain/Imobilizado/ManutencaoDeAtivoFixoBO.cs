/*
 * Holds a fixed-asset maintenance record and its line items as change-notifying objects; every
 * setter raises a property-change notification only when the new value differs. Items are attached
 * through AdicionaItem, which copies the parent's Id and repository onto the item and subscribes
 * the item's ManutencaoChanged handler to the parent's PropertyChanged, so later Id or Repositorio
 * notifications on the parent reach each attached item. RemoveItem undoes both steps. Atualiza
 * reloads the record from a DTO and replaces the whole item list with new items built from the
 * DTO's items.
 */
using DataTransfer.DTO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Imobilizado
{
    public class ManutencaoDeAtivoFixoBO : BasicBO
    {
        #region Campos privados ........................................................................................
        private string tipo;
        private int idItemDeImobilizado;
        private DateTime data;
        private string notas;
        private int? horimetroOdometro;
        private int idAnoAgricola;
        private int? idFornecedor;
        #endregion

        #region Propriedades ...........................................................................................
        /// <summary>
        /// Read-only reference whose contents should change through AdicionaItem and RemoveItem,
        /// which keep event subscriptions paired with list membership; adding to the list directly
        /// skips that wiring.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();

        /// <summary>
        /// Every setter here follows one pattern: an equal value returns early, so no
        /// PropertyChanged is raised and Atualiza notifies only for fields that actually changed.
        /// </summary>
        public string Tipo { get => tipo; set { if (tipo == value) { return; } tipo = value; OnPropertyChanged(nameof(Tipo)); } }

        public int IdItemDeImobilizado { get => idItemDeImobilizado; set { if (idItemDeImobilizado == value) { return; } idItemDeImobilizado = value; OnPropertyChanged(nameof(IdItemDeImobilizado)); } }

        public DateTime DataReferencia { get => data; set { if (data == value) { return; } data = value; OnPropertyChanged(nameof(DataReferencia)); } }

        public string Notas { get => notas; set { if (notas == value) { return; } notas = value; OnPropertyChanged(nameof(Notas)); } }

        public int? HorimetroOdometro { get => horimetroOdometro; set { if (horimetroOdometro == value) { return; } horimetroOdometro = value; OnPropertyChanged(nameof(HorimetroOdometro)); } }

        public int IdAnoAgricola { get => idAnoAgricola; set { if (idAnoAgricola == value) { return; } idAnoAgricola = value; OnPropertyChanged(nameof(IdAnoAgricola)); } }

        public int? IdFornecedor { get => idFornecedor; set { if (idFornecedor == value) { return; } idFornecedor = value; OnPropertyChanged(nameof(IdFornecedor)); } }
        #endregion
        #region Métodos públicos .......................................................................................
        /// <summary>
        /// Copies the parent's current Id and repository onto the item, then subscribes it so later
        /// parent changes flow through ManutencaoChanged. Adding the same item twice subscribes its
        /// handler twice and lists it twice.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            item.IdManutencao = Id;
            item.Repositorio = Repositorio;
            this.PropertyChanged += item.ManutencaoChanged;
            Itens.Add(item);
        }

        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
            {
                AdicionaItem(item);
            }
        }

        /// <summary>
        /// Unsubscribes before removing; for an item that was never added, both steps leave things
        /// unchanged, since List.Remove just returns false.
        /// </summary>
        public void RemoveItem(Item item)
        {
            this.PropertyChanged -= item.ManutencaoChanged;
            Itens.Remove(item);
        }

        public void RemoveItens(IEnumerable<Item> itens)
        {
            // A null sequence is ignored here, whereas AdicionaItens would throw
            // NullReferenceException when its foreach reads a null sequence.
            if (itens == null)
            {
                return;
            }
            foreach (var item in itens)
            {
                RemoveItem(item);
            }
        }

        /// <summary>
        /// Overwrites the scalar fields from the DTO, then rebuilds the item list. Id itself is not
        /// copied, so the new items take whatever Id this object already holds.
        /// </summary>
        public void Atualiza(ManutencaoDeAtivoFixoDTO manutencaoDTO)
        {
            TimeStamp = manutencaoDTO.TimeStamp;
            DataReferencia = manutencaoDTO.DataReferencia;
            HorimetroOdometro = manutencaoDTO.HorimetroOdometro;
            IdAnoAgricola = manutencaoDTO.IdAnoAgricola;
            // A DTO without a supplier yields a null IdFornecedor.
            IdFornecedor = manutencaoDTO.Fornecedor?.Id;
            IdItemDeImobilizado = manutencaoDTO.ItemDeImobilizado.Id;
            Notas = manutencaoDTO.Notas;
            Tipo = manutencaoDTO.Tipo;
            // ToList takes a snapshot because RemoveItem mutates Itens; enumerating Itens itself
            // while removing would throw InvalidOperationException. Removing also unhooks the old
            // items so they stop receiving parent changes.
            RemoveItens(Itens.ToList());
            foreach (var itemDTO in manutencaoDTO.Itens)
            {
                // The IdManutencao copied from the DTO is overwritten by AdicionaItem with this
                // object's Id.
                var item = new Item
                {
                    Descricao = itemDTO.Descricao,
                    Id = itemDTO.Id,
                    IdManutencao = itemDTO.IdManutencao,
                    Quantidade = itemDTO.Quantidade,
                    Unidade = itemDTO.Unidade,
                    Valor = itemDTO.Valor,
                };
                AdicionaItem(item);
            }
        }
        #endregion
        #region Classes auxiliares .....................................................................................
        /// <summary>
        /// Line item of a maintenance record; its IdManutencao and repository follow the parent
        /// through ManutencaoChanged once AdicionaItem has subscribed it.
        /// </summary>
        public class Item : BasicBO
        {
            #region Campos privados ....................................................................................    
            private int idManutencao;
            private string descricao;
            private decimal quantidade;
            private string unidade;
            private decimal valor;
            #endregion
            #region Propriedaddes ......................................................................................
            public int IdManutencao { get => idManutencao; set { if (idManutencao == value) { return; } idManutencao = value; OnPropertyChanged(nameof(IdManutencao)); } }
            public string Descricao { get => descricao; set { if (descricao == value) { return; } descricao = value; OnPropertyChanged(nameof(Descricao)); } }
            public decimal Quantidade { get => quantidade; set { if (quantidade == value) { return; } quantidade = value; OnPropertyChanged(nameof(Quantidade)); } }
            public string Unidade { get => unidade; set { if (unidade == value) { return; } unidade = value; OnPropertyChanged(nameof(Unidade)); } }
            public decimal Valor { get => valor; set { if (valor == value) { return; } valor = value; OnPropertyChanged(nameof(Valor)); } }
            #endregion
            #region Métodos públicos ...................................................................................
            /// <summary>
            /// Handler subscribed by AdicionaItem. It reacts only to notifications named Id or
            /// Repositorio, reading the new value from the sender, and ignores every other name.
            /// The repository goes straight into the field, so the item raises no Repositorio
            /// notification of its own.
            /// </summary>
            public void ManutencaoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(BasicBO.Id):
                        IdManutencao = (sender as ManutencaoDeAtivoFixoBO).Id;
                        break;
                    case nameof(BasicBO.Repositorio):
                        repositorio = (sender as ManutencaoDeAtivoFixoBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }
            #endregion
        }
        #endregion
    }
}
