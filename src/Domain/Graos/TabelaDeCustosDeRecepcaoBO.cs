/*
 * Holds a reception cost table and its bands. Each band has a humidity, a cost per tonne and a
 * retention percentage. Every property setter raises a change notification only when the value
 * really changes. Bands subscribe to the table's PropertyChanged, so a new table Id or Repositorio
 * reaches them. Atualiza rebuilds the whole table, bands included, from a DTO.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;

namespace Domain.Graos
{
    public class TabelaDeCustosDeRecepcaoBO : BasicBO
    {
        private int _idItemDeEstoque;
        public int IdItemDeEstoque
        {
            get => _idItemDeEstoque;
            set
            {
                if (_idItemDeEstoque == value) return;

                _idItemDeEstoque = value;
                OnPropertyChanged(NomesDePropriedades.IdItemDeEstoque);
            }
        }

        private string _nome;
        public string Nome
        {
            get => _nome;
            set
            {
                // Ordinal comparison, so changing "Soja" to "soja" counts as a change and raises a
                // notification.
                if (string.Equals(_nome, value, StringComparison.Ordinal)) return;

                _nome = value;
                OnPropertyChanged(NomesDePropriedades.Nome);
            }
        }

        private bool _ativa;
        public bool Ativa
        {
            get => _ativa;
            set
            {
                if (_ativa == value) return;

                _ativa = value;
                OnPropertyChanged(NomesDePropriedades.Ativa);
            }
        }

        /// <summary>
        /// Add and remove bands through AdicionaFaixa and RemoveFaixa, not through this list. Those
        /// methods also link the band to the table's change events or unlink it.
        /// </summary>
        public List<FaixaBO> Faixas { get; } = new List<FaixaBO>();

        /// <summary>
        /// Gives the band the table's current Id. The band keeps its own repository if it has one
        /// and otherwise takes the table's. It is then subscribed so later Id or Repositorio
        /// changes on the table reach it.
        /// </summary>
        public void AdicionaFaixa(FaixaBO faixa)
        {
            faixa.IdTabela = Id;
            faixa.Repositorio = faixa.Repositorio ?? repositorio;
            PropertyChanged += faixa.TabelaChanged;
            Faixas.Add(faixa);
        }

        public void AdicionaFaixas(IEnumerable<FaixaBO> faixas)
        {
            foreach (var faixa in faixas)
                AdicionaFaixa(faixa);
        }

        public void RemoveFaixa(FaixaBO faixa)
        {
            // Unsubscribing keeps a removed band from still reacting to this table's changes.
            PropertyChanged -= faixa.TabelaChanged;
            Faixas.Remove(faixa);
        }

        public void RemoveFaixas()
        {
            // Works on a copy, because RemoveFaixa changes Faixas. Enumerating the live list while
            // removing would throw InvalidOperationException.
            foreach (var faixa in Faixas.ToList())
                RemoveFaixa(faixa);
        }

        /// <summary>
        /// The simple fields come first. Then all old bands are unsubscribed and dropped, and new
        /// bands are built from the DTO. The IdTabela copied from each DTO band is replaced with
        /// this table's Id inside AdicionaFaixa.
        /// </summary>
        public void Atualiza(TabelaDeCustosDeRecepcaoDTO tabelaDTO)
        {
            Ativa = tabelaDTO.Ativa;
            IdItemDeEstoque = tabelaDTO.IdItemDeEstoque;
            Nome = tabelaDTO.Nome;
            TimeStamp = tabelaDTO.TimeStamp;
            RemoveFaixas();
            foreach (var faixaDTO in tabelaDTO.Faixas)
            {
                var faixaBO = new FaixaBO()
                {
                    CustoPorTonelada = faixaDTO.CustoPorTonelada,
                    Id = faixaDTO.Id,
                    IdTabela = faixaDTO.IdTabela,
                    PercDeRetencao = faixaDTO.PercDeRetencao,
                    Umidade = faixaDTO.Umidade
                };
                AdicionaFaixa(faixaBO);
            }
        }

        public class FaixaBO : BasicBO
        {
            private int _idTabela;
            public int IdTabela
            {
                get => _idTabela;
                set
                {
                    if (_idTabela == value) return;

                    _idTabela = value;
                    OnPropertyChanged(NomesDePropriedades.IdTabela);
                }
            }
            private decimal _umidade;
            public decimal Umidade
            {
                get => _umidade;
                set
                {
                    // decimal.Equals compares by value, so going from 14.0 to 14.00 raises no
                    // notification.
                    if (decimal.Equals(_umidade, value)) return;

                    _umidade = value;
                    OnPropertyChanged(NomesDePropriedades.Umidade);
                }
            }

            private decimal _custoPorTonelada;
            public decimal CustoPorTonelada
            {
                get => _custoPorTonelada;
                set
                {
                    if (decimal.Equals(_custoPorTonelada, value)) return;

                    _custoPorTonelada = value;
                    OnPropertyChanged(NomesDePropriedades.CustoPorTonelada);
                }
            }

            private decimal _percDeRetencao;
            public decimal PercDeRetencao
            {
                get => _percDeRetencao;
                set
                {
                    if (decimal.Equals(_percDeRetencao, value)) return;

                    _percDeRetencao = value;
                    OnPropertyChanged(NomesDePropriedades.PercDeRetencao);
                }
            }

            /// <summary>
            /// The table raises this event for its own property changes. Only Id and Repositorio
            /// matter to a band, and other property names are ignored.
            /// </summary>
            public void TabelaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case NomesDePropriedades.Id:
                        IdTabela = (sender as TabelaDeCustosDeRecepcaoBO).Id;
                        return;
                    case NomesDePropriedades.Repositorio:
                        repositorio = (sender as TabelaDeCustosDeRecepcaoBO).Repositorio;
                        return;
                }
            }


        }
    }
}
