/*
 * Keeps one record with its header values and a list of nested Item rows, and keeps each row tied
 * to its owner. AdicionaItem stamps an item with the record's Id and repositorio and subscribes
 * the item's ApontamentoChanged to the record's PropertyChanged, so a later "Id" or "Repositorio"
 * notification from the record reaches every attached item. RemoveItem undoes that subscription.
 * Atualiza copies the header from a DTO, detaches every row and rebuilds the list from the DTO
 * rows, reusing existing Item objects whose positive Id matches.
 */
using DataTransfer.DTO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.ControleAgricola
{
    public class ApontamentoDeMaoDeObraBO : BasicBO
    {
        public int IdOrdemDeServico
        {
            get => idOrdemDeServico;
            set { if (idOrdemDeServico == value) return; idOrdemDeServico = value; NotifyPropertyChanged("IdOrdemDeServico"); }
        }
        public DateTime DataDeReferencia
        {
            get => dataDeReferencia;
            set { if (DateTime.Equals(dataDeReferencia, value)) return; dataDeReferencia = value; NotifyPropertyChanged("DataDeReferencia"); }
        }
        public decimal Meta
        {
            get => meta;
            set { if (decimal.Equals(meta, value)) return; meta = value; NotifyPropertyChanged("Meta"); }
        }
        public decimal RemuneracaoPorUnidade
        {
            get => remuneracaoPorUnidade;
            set { if (decimal.Equals(remuneracaoPorUnidade, value)) return; remuneracaoPorUnidade = value; NotifyPropertyChanged("RemuneracaoPorUnidade"); }
        }
        public decimal RemuneracaoPorUnidadeAcimaDaMeta
        {
            get => remuneracaoPorUnidadeAcimaDaMeta;
            set { if (decimal.Equals(remuneracaoPorUnidadeAcimaDaMeta, value)) return; remuneracaoPorUnidadeAcimaDaMeta = value; NotifyPropertyChanged("RemuneracaoPorUnidadeAcimaDaMeta"); }
        }
        /// <summary>
        /// The list reference is fixed but its contents are not, and adding or removing through
        /// Itens directly skips the stamping and event subscription done by AdicionaItem and
        /// RemoveItem.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();
        private int idOrdemDeServico;
        private DateTime dataDeReferencia;
        private decimal meta;
        private decimal remuneracaoPorUnidade;
        private decimal remuneracaoPorUnidadeAcimaDaMeta;
        /// <summary>
        /// Adding the same item twice stores it twice and subscribes its handler twice, so it then
        /// receives each owner notification twice.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            item.IdApontamento = this.Id;
            item.Repositorio = this.repositorio;
            PropertyChanged += item.ApontamentoChanged;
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
        /// The item keeps its IdApontamento and repositorio after removal; for an item that is not
        /// in the list, both the unsubscribe and Remove have no effect.
        /// </summary>
        public void RemoveItem(Item item)
        {
            PropertyChanged -= item.ApontamentoChanged;
            Itens.Remove(item);
        }
        public void RemoveItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
            {
                RemoveItem(item);
            }
        }
        /// <summary>
        /// Iterates over a ToList snapshot because RemoveItem changes Itens; enumerating Itens
        /// itself would throw InvalidOperationException after the first removal.
        /// </summary>
        public void RemoveItens()
        {
            foreach (var item in Itens.ToList())
            {
                RemoveItem(item);
            }
        }
        public void Atualiza (ApontamentoDeMaoDeObraDTO apontamentoDTO)
        {
            DataDeReferencia = apontamentoDTO.DataDeReferencia;
            IdOrdemDeServico = apontamentoDTO.IdOrdemDeServico;
            Meta = apontamentoDTO.Meta;
            RemuneracaoPorUnidade = apontamentoDTO.RemuneracaoPorUnidade;
            RemuneracaoPorUnidadeAcimaDaMeta = apontamentoDTO.RemuneracaoPorUnidadeAcimaDaMeta;

            // Built before RemoveItens empties the list. Only rows with an Id above 0 can be
            // reused, and two rows sharing an Id make ToDictionary throw.
            var itensExistentes = Itens.Where(i => i.Id > 0).ToDictionary(i => i.Id);

            RemoveItens();
            foreach (var itemDto in apontamentoDTO.Itens)
            {
                // Example: existing rows have Ids 3 and 5 and the DTO rows have Ids 5, 0 and 8.
                // Row 5 is reused, rows 0 and 8 become new Items that do not take the DTO's Id,
                // and row 3 is dropped.
                var item = itemDto.Id > 0 && itensExistentes.ContainsKey(itemDto.Id) ? itensExistentes[itemDto.Id] : new Item();
                item.HorasTrabalhadas = itemDto.HorasTrabalhadas;
                item.IdFuncionario = itemDto.IdFuncionario;
                item.Producao = itemDto.Producao;
                item.Remuneracao = itemDto.Remuneracao;
                // Re-adding restores the subscription that RemoveItens took from reused rows, and
                // it stamps new rows with this record's Id and repositorio.
                AdicionaItem(item);
            }

        }
        public class Item : BasicBO
        {
            public int IdApontamento
            {
                get => idApontamento;
                set { if (idApontamento == value) return; idApontamento = value; NotifyPropertyChanged("IdApontamento"); }
            }
            public int IdFuncionario
            {
                get => idFuncionario;
                set { if (idFuncionario == value) return; idFuncionario = value; NotifyPropertyChanged("IdFuncionario"); }
            }
            public decimal HorasTrabalhadas
            {
                get => horasTrabalhadas;
                set { if (decimal.Equals(horasTrabalhadas, value)) return; horasTrabalhadas = value; NotifyPropertyChanged("HorasTrabalhadas"); }
            }
            public decimal Producao
            {
                get => producao;
                set { if (decimal.Equals(producao, value)) return; producao = value; NotifyPropertyChanged("Producao"); }
            }
            public decimal Remuneracao
            {
                get => remuneracao;
                set { if (decimal.Equals(remuneracao, value)) return; remuneracao = value; NotifyPropertyChanged("Remuneracao"); }
            }
            private int idApontamento;
            private int idFuncionario;
            private decimal horasTrabalhadas;
            private decimal producao;
            private decimal remuneracao;
            /// <summary>
            /// Reacts to "Id" and "Repositorio" notifications from the owning record by copying the
            /// matching value from it; every other property name is ignored.
            /// </summary>
            public void ApontamentoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdApontamento = (sender as ApontamentoDeMaoDeObraBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as ApontamentoDeMaoDeObraBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
