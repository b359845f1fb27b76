/*
 * Models a technical sheet for a packed product: the product, a description, a net weight and a
 * list of component lines, each with a stock item, a unit of measure and a quantity. The product
 * and each line's stock item are held by id and loaded lazily from repositorio on first read, then
 * cached until that id changes. AdicionaItem stamps each line with the sheet's Id and repository
 * and subscribes it to the sheet's PropertyChanged, so that later Id or Repositorio notifications
 * from the sheet reach the line. Atualiza rebuilds the whole line list from a DTO.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Constants;
using DataTransfer.DTO;
using Domain.Estoques;

namespace Domain.Packing
{
    public class FichaTecnicaPackingBO : BasicBO
    {

        private int idProduto;
        public int IdProduto
        {
            get { return idProduto; }
            set
            {
                if (idProduto != value)
                {
                    // Dropping the cached product makes the Produto getter load the new id on its
                    // next read; Produto is announced as well as IdProduto, since its value now
                    // differs too.
                    produto = null;
                    idProduto = value;
                    LegacyNotifyPropertyChanged("Produto");
                    LegacyNotifyPropertyChanged("IdProduto");
                }
            }
        }

        private string descricao;
        public string Descricao
        {
            get { return descricao; }
            set
            {
                if (descricao != value)
                {
                    descricao = value;
                    LegacyNotifyPropertyChanged("Descricao");
                }
            }
        }

        private decimal pesoLiquido;
        public decimal PesoLiquido
        {
            get { return pesoLiquido; }
            set
            {
                if (pesoLiquido != value)
                {
                    pesoLiquido = value;
                    LegacyNotifyPropertyChanged("PesoLiquido");
                }
            }
        }

        private ItemDeEstoqueBO produto;

        /// <summary>
        /// Returns the cached item when there is one; otherwise it asks repositorio.ItensDeEstoque
        /// for IdProduto, throws if nothing comes back, and gives the loaded item this sheet's
        /// repository only when that item has none of its own.
        /// </summary>
        public ItemDeEstoqueBO Produto
        {
            get
            {
                if (produto != null) return produto;

                produto = repositorio.ItensDeEstoque.Consulta(IdProduto);

                if (produto == null)
                    throw new Exception(String.Format("Produto {0} não encontrado", IdProduto));

                produto.Repositorio = produto.Repositorio ?? repositorio;

                return produto;
            }
        }

        public List<ItemBO> Itens { get; } = new List<ItemBO>();

        /// <summary>
        /// Adding the same item twice puts it in the list twice and subscribes its handler twice;
        /// RemoveItem undoes one of each.
        /// </summary>
        public void AdicionaItem(ItemBO item)
        {
            Itens.Add(item);
            item.IdFichaTecnica = Id;
            item.Repositorio = repositorio;
            PropertyChanged += item.FichaTecnicaChanged;
        }

        public void AdicionaItens(IEnumerable<ItemBO> itens)
        {
            foreach (var item in itens)
                AdicionaItem(item);
        }

        public void RemoveItem(ItemBO item)
        {
            PropertyChanged -= item.FichaTecnicaChanged;
            Itens.Remove(item);
        }

        public void RemoveItens()
        {
            // Iterates over a copy because RemoveItem changes Itens, and changing a List during
            // its own foreach throws InvalidOperationException.
            foreach (var item in Itens.ToList())
                RemoveItem(item);
        }

        /// <summary>
        /// The product id is read from fichaDTO.Produto, so a DTO without a product throws here;
        /// the sheet's own Id is not read from the DTO, and the rebuilt lines take whatever Id the
        /// sheet already has.
        /// </summary>
        public void Atualiza(FichaTecnicaPackingDTO fichaDTO)
        {
            IdProduto = fichaDTO.Produto.Id;
            Descricao = fichaDTO.Descricao;
            PesoLiquido = fichaDTO.PesoLiquido;
            TimeStamp = fichaDTO.TimeStamp;

            // Old lines are unsubscribed and dropped first, so a sheet refreshed many times does
            // not pile up handlers or duplicate lines.
            RemoveItens();
            foreach (var itemDTO in fichaDTO.Itens)
            {
                // The unit of measure comes from the DTO's stock item, through
                // ItemDeEstoque.UnidadeDeMedida, rather than from the item DTO itself.
                var item = new ItemBO
                {
                    IdFichaTecnica = Id,
                    IdUnidadeDeMedida = itemDTO.ItemDeEstoque.UnidadeDeMedida.Id,
                    Quantidade = itemDTO.Quantidade,
                    IdItemDeEstoque = itemDTO.ItemDeEstoque.Id
                };
                AdicionaItem(item);
            }
        }

        /// <summary>
        /// One component line of a sheet; it knows its sheet only through IdFichaTecnica, which
        /// AdicionaItem and FichaTecnicaChanged keep current.
        /// </summary>
        public class ItemBO : BasicBO
        {

            private int idFichaTecnica;
            public int IdFichaTecnica
            {
                get { return idFichaTecnica; }
                set
                {
                    if (idFichaTecnica != value)
                    {
                        idFichaTecnica = value;
                        LegacyNotifyPropertyChanged("IdFichaTecnica");
                    }
                }
            }

            private int idItemDeEstoque;
            public int IdItemDeEstoque
            {
                get { return idItemDeEstoque; }
                set
                {
                    if (idItemDeEstoque != value)
                    {
                        itemDeEstoque = null;
                        idItemDeEstoque = value;
                        LegacyNotifyPropertyChanged("ItemDeEstoque");
                        LegacyNotifyPropertyChanged("IdItemDeEstoque");
                    }
                }
            }

            private int idUnidadeDeMedida;
            public int IdUnidadeDeMedida
            {
                get { return idUnidadeDeMedida; }
                set
                {
                    if (idUnidadeDeMedida != value)
                    {
                        idUnidadeDeMedida = value;
                        LegacyNotifyPropertyChanged("IdUnidadeDeMedida");
                    }
                }
            }

            private decimal quantidade;
            public decimal Quantidade
            {
                get { return quantidade; }
                set
                {
                    if (quantidade != value)
                    {
                        quantidade = value;
                        LegacyNotifyPropertyChanged("Quantidade");
                    }
                }
            }

            /// <summary>
            /// Keeps an attached line in step with its sheet: an Id notification copies the sheet's
            /// Id into IdFichaTecnica, a Repositorio notification copies its repository, and any
            /// other property name is ignored.
            /// </summary>
            public void FichaTecnicaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdFichaTecnica = (sender as FichaTecnicaPackingBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as FichaTecnicaPackingBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }

            private ItemDeEstoqueBO itemDeEstoque;

            /// <summary>
            /// Follows the same lazy pattern as the sheet's Produto: the item is cached until
            /// IdItemDeEstoque changes, loaded from repositorio.ItensDeEstoque, and an exception is
            /// thrown when the lookup returns null.
            /// </summary>
            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (itemDeEstoque != null) return itemDeEstoque;

                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(IdItemDeEstoque);

                    if (itemDeEstoque == null)
                        throw new Exception(String.Format("Produto {0} não encontrado", IdItemDeEstoque));

                    itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;

                    return itemDeEstoque;
                }
            }
        }
    }
}
