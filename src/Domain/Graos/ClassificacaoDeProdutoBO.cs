/*
 * Represents a product classification as a change-notifying business object that owns a list of
 * Item readings, each with a variable, a reading, a base quantity and a discount. The scalar
 * setters compare first and call Notify only on a real change. Each item added through
 * AdicionaItem receives the parent's repositorio and subscribes to the parent's PropertyChanged
 * event; when the parent reports an Id or Repositorio change, the item copies that value by
 * reflection. Atualiza refreshes the scalars and rebuilds the item list from a DTO, reusing
 * existing items matched by Id.
 */
using DataTransfer.DTO;
using Domain.interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Graos
{
    public class ClassificacaoDeProdutoBO : BasicBO
    {
        /// <summary>
        /// _IdCultura and _IdTabela are plain ints and hold zero until assigned, while farm,
        /// supplier, weighing and base quantity are nullable and may stay null.
        /// </summary>
        private int _IdCultura;
        private int? _IdFazenda;
        private int? _IdFornecedor;
        private int _IdTabela;
        private int? _IdPesagem;
        private int? _QuantidadeBase;
        private DateTime _DataEHora;
        private string _PlacaDoVeiculo;
        private string _Tipo;
        /// <summary>
        /// The declaration, the test number and the test result are stored independently; nothing
        /// here requires a test number when the declaration or the result is set.
        /// </summary>
        private bool _DeclarouSojaIntacta;
        private string _NumeroTesteSojaIntacta;
        private bool _TesteSojaIntactaPositivo;

        public int IdCultura
        {
            get => _IdCultura;
            set
            {
                if (_IdCultura == value)
                    return;
                _IdCultura = value;
                Notify(PropertyNames.IdCultura);
            }
        }
        public int? IdFazenda
        {
            get => _IdFazenda;
            set
            {
                if (_IdFazenda == value)
                    return;
                _IdFazenda = value;
                Notify(PropertyNames.IdFazenda);
            }
        }
        public int? IdFornecedor
        {
            get => _IdFornecedor;
            set
            {
                if (_IdFornecedor == value)
                    return;
                _IdFornecedor = value;
                Notify(PropertyNames.IdFornecedor);
            }
        }
        public int IdTabela
        {
            get => _IdTabela;
            set
            {
                if (_IdTabela == value)
                    return;
                _IdTabela = value;
                Notify(PropertyNames.IdTabela);
            }
        }
        public int? IdPesagem
        {
            get => _IdPesagem;
            set
            {
                if (_IdPesagem == value)
                    return;
                _IdPesagem = value;
                Notify(PropertyNames.IdPesagem);
            }
        }
        public int? QuantidadeBase
        {
            get => _QuantidadeBase;
            set
            {
                if (_QuantidadeBase == value)
                    return;
                _QuantidadeBase = value;
                Notify(PropertyNames.QuantidadeBase);
            }
        }
        public DateTime DataEHora
        {
            get => _DataEHora;
            set
            {
                if (_DataEHora == value)
                    return;
                _DataEHora = value;
                Notify(PropertyNames.DataEHora);
            }
        }
        public string PlacaDoVeiculo
        {
            get => _PlacaDoVeiculo;
            set
            {
                if (String.Equals(_PlacaDoVeiculo, value, StringComparison.Ordinal))
                    return;
                _PlacaDoVeiculo = value;
                Notify(PropertyNames.PlacaDoVeiculo);
            }
        }
        public string Tipo
        {
            get => _Tipo;
            set
            {
                if (String.Equals(_Tipo, value, StringComparison.Ordinal))
                    return;
                _Tipo = value;
                Notify(PropertyNames.Tipo);
            }
        }
        public bool DeclarouSojaIntacta
        {
            get => _DeclarouSojaIntacta;
            set
            {
                if (_DeclarouSojaIntacta == value)
                    return;
                _DeclarouSojaIntacta = value;
                Notify(PropertyNames.DeclarouSojaIntacta);
            }
        }
        public string NumeroTesteSojaIntacta
        {
            get => _NumeroTesteSojaIntacta;
            set
            {
                if (String.Equals(_NumeroTesteSojaIntacta, value, StringComparison.Ordinal))
                    return;
                _NumeroTesteSojaIntacta = value;
                Notify(PropertyNames.NumeroTesteSojaIntacta);
            }
        }
        public bool TesteSojaIntactaPositivo
        {
            get => _TesteSojaIntactaPositivo;
            set
            {
                if (_TesteSojaIntactaPositivo == value)
                    return;
                _TesteSojaIntactaPositivo = value;
                Notify(PropertyNames.TesteSojaIntactaPositivo);
            }
        }

        /// <summary>
        /// The reference is read-only but the list is mutable; items added with Itens.Add directly
        /// skip AdicionaItem, so they get neither the repositorio nor the parent's change
        /// subscription.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();

        /// <summary>
        /// Appends the item, hands it the parent's repositorio and subscribes its
        /// ClassificacaoChanged to this object's PropertyChanged. Adding the same item twice lists
        /// it twice and subscribes it twice, so its handler then runs twice per notification. A
        /// null item is appended before the repositorio assignment throws.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            Itens.Add(item);
            item.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(item.ClassificacaoChanged);
        }

        /// <summary>
        /// Enumerates itens once, in order, applying AdicionaItem to each; an exception part-way
        /// leaves the earlier items added.
        /// </summary>
        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var i in itens)
            {
                AdicionaItem(i);
            }
        }

        /// <summary>
        /// Updates the scalars first, then rebuilds Itens in the DTO's order. For example, with
        /// current items of Id 1, 2 and a second 2, and DTO items of Id 2 and 3, the result is the
        /// first Id 2 item updated in place, followed by a new Id 3 item; Id 1 and the second Id 2
        /// are dropped.
        /// </summary>
        public void Atualiza(ClassificacaoDeProdutoDTO classificacaoDTO)
        {
            DataEHora = classificacaoDTO.DataEHora;
            IdCultura = classificacaoDTO.IdCultura;
            IdFazenda = classificacaoDTO.IdFazenda;
            IdFornecedor = classificacaoDTO.IdFornecedor;
            IdTabela = classificacaoDTO.IdTabela;
            IdPesagem = classificacaoDTO.IdPesagem;
            PlacaDoVeiculo = classificacaoDTO.PlacaDoVeiculo;
            QuantidadeBase = classificacaoDTO.QuantidadeBase;
            TimeStamp = classificacaoDTO.TimeStamp;
            Tipo = classificacaoDTO.Tipo;
            DeclarouSojaIntacta = classificacaoDTO.DeclarouSojaIntacta;
            NumeroTesteSojaIntacta = classificacaoDTO.NumeroTesteSojaIntacta;
            TesteSojaIntactaPositivo = classificacaoDTO.TesteSojaIntactaPositivo;

            // Every current item is unsubscribed before the list is cleared. AdicionaItem
            // subscribes again below, so without this loop a reused item would get its handler
            // twice and a dropped item would keep following this object. Removing a freshly built
            // delegate works because delegates with the same target and method compare equal.
            foreach (var antigo in Itens)
                this.PropertyChanged -= new PropertyChangedEventHandler(antigo.ClassificacaoChanged);
            // GroupBy followed by First keeps one item per Id, the first in list order, so
            // duplicate Ids in Itens do not make ToDictionary throw.
            var existentes = Itens.GroupBy(i => i.Id).ToDictionary(g => g.Key, g => g.First());
            Itens.Clear();
            foreach (var itemDTO in classificacaoDTO.Itens)
            {
                Item item;
                // A matched item is removed from existentes, so if the DTO repeats an Id the
                // second occurrence gets a new Item instead of sharing the same instance.
                if (!existentes.TryGetValue(itemDTO.Id, out item))
                    item = new Item { Id = itemDTO.Id };
                else
                    existentes.Remove(itemDTO.Id);
                // IdClassificacao comes from the DTO's Id rather than from this object's Id, which
                // Atualiza does not assign.
                item.IdClassificacao = classificacaoDTO.Id;
                item.IdVariavel = itemDTO.IdVariavel;
                item.IsDescontoFixado = itemDTO.IsDescontoFixado;
                item.Leitura = itemDTO.Leitura;
                item.PercentagemDesconto = itemDTO.PercentagemDesconto;
                item.QuantidadeBase = itemDTO.QuantidadeBase;
                item.QuantidadeDesconto = itemDTO.QuantidadeDesconto;
                AdicionaItem(item);
            }
        }

        /// <summary>
        /// A single classification reading; it is linked to a parent only through AdicionaItem,
        /// which wires up ClassificacaoChanged.
        /// </summary>
        public class Item : BasicBO
        {

            private int _IdClassificacao;
            private int _IdVariavel;
            private int _QuantidadeBase;
            private decimal _Leitura;
            private decimal _PercentagemDesconto;
            private int _QuantidadeDesconto;
            private bool _IsDescontoFixado;

            public int IdClassificacao
            {
                get => _IdClassificacao;
                set
                {
                    if (_IdClassificacao == value)
                        return;
                    _IdClassificacao = value;
                    Notify(PropertyNames.IdClassificacao);
                }
            }
            public int IdVariavel
            {
                get => _IdVariavel;
                set
                {
                    if (_IdVariavel == value)
                        return;
                    _IdVariavel = value;
                    Notify(PropertyNames.IdVariavel);
                }
            }
            public int QuantidadeBase
            {
                get => _QuantidadeBase;
                set
                {
                    if (_QuantidadeBase == value)
                        return;
                    _QuantidadeBase = value;
                    Notify(PropertyNames.QuantidadeBase);
                }
            }
            public decimal Leitura
            {
                get => _Leitura;
                set
                {
                    if (_Leitura == value)
                        return;
                    _Leitura = value;
                    Notify(PropertyNames.Leitura);
                }
            }
            public decimal PercentagemDesconto
            {
                get => _PercentagemDesconto;
                set
                {
                    if (_PercentagemDesconto == value)
                        return;
                    _PercentagemDesconto = value;
                    Notify(PropertyNames.PercentagemDesconto);
                }
            }
            public int QuantidadeDesconto
            {
                get => _QuantidadeDesconto;
                set
                {
                    if (_QuantidadeDesconto == value)
                        return;
                    _QuantidadeDesconto = value;
                    Notify(PropertyNames.QuantidadeDesconto);
                }
            }
            public bool IsDescontoFixado
            {
                get => _IsDescontoFixado;
                set
                {
                    if (_IsDescontoFixado == value)
                        return;
                    _IsDescontoFixado = value;
                    Notify(PropertyNames.IsDescontoFixado);
                }
            }

            /// <summary>
            /// Handles the parent's PropertyChanged. For Id and Repositorio it reads the named
            /// property from sender by reflection and copies it into IdClassificacao or
            /// Repositorio; every other property name is ignored. The int cast throws
            /// InvalidCastException if the sender's Id property does not hold an int.
            /// </summary>
            public void ClassificacaoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        // Assigning through the IdClassificacao setter means the item itself
                        // notifies only when the parent's new Id differs from the one it holds.
                        IdClassificacao = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
                        break;
                    case "Repositorio":
                        Repositorio = (interfaces.IRepositorio)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
                        break;
                }
            }
        }
    }
}
