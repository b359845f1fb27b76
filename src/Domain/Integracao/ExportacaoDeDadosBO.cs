/*
 * Holds one data export as a header (type, creation time, user, business unit, period and a
 * summary line) plus an ordered list of text items, and maps it to an ExportacaoDeDadosDTO. Each
 * property setter returns early when the value is unchanged and otherwise calls Notify with the
 * property name. Items added through AdicionaItem take the export's current Id and repositorio and
 * subscribe to its PropertyChanged event. After that, a later Id or Repositorio change on the
 * export is copied into every item it holds. GeraDTO then maps the header and the items one to
 * one.
 */
using DataTransfer.DTO;
using Domain.interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Domain.Integracao
{
    public class ExportacaoDeDadosBO : BasicBO
    {
        /// <summary>
        /// Meant to be filled through AdicionaItem, which also copies the Id and wires each item to
        /// this export's events; adding to the list directly skips both steps.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();

        private string _tipo;
        private DateTime _dataEHora;
        private int _idUsuario;
        private int _idUnidadeDeNegocio;
        private DateTime _dataInicial;
        private DateTime _dataFinal;
        private string _sumario;

        public string Tipo
        {
            get { return _tipo; }
            set
            {
                // Ordinal comparison treats two nulls as equal and strings that differ only in
                // case as different, so only a real change reaches Notify.
                if (string.Equals(_tipo, value, StringComparison.Ordinal))
                    return;

                _tipo = value;
                Notify(nameof(Tipo));
            }
        }

        public DateTime DataEHora
        {
            get { return _dataEHora; }
            set
            {
                // DateTime.Equals compares ticks only, so a value with the same ticks but a
                // different Kind counts as equal and raises no notification.
                if (DateTime.Equals(_dataEHora, value))
                    return;

                _dataEHora = value;
                Notify(nameof(DataEHora));
            }
        }

        public int IdUsuario
        {
            get { return _idUsuario; }
            set
            {
                if (_idUsuario == value)
                    return;

                _idUsuario = value;
                Notify(nameof(IdUsuario));
            }
        }

        public int IdUnidadeDeNegocio
        {
            get { return _idUnidadeDeNegocio; }
            set
            {
                if (_idUnidadeDeNegocio == value)
                    return;

                _idUnidadeDeNegocio = value;
                Notify(nameof(IdUnidadeDeNegocio));
            }
        }

        public DateTime DataInicial
        {
            get { return _dataInicial; }
            set
            {
                if (DateTime.Equals(_dataInicial, value))
                    return;

                _dataInicial = value;
                Notify(nameof(DataInicial));
            }
        }

        public DateTime DataFinal
        {
            get { return _dataFinal; }
            set
            {
                if (DateTime.Equals(_dataFinal, value))
                    return;

                _dataFinal = value;
                Notify(nameof(DataFinal));
            }
        }

        public string Sumario
        {
            get { return _sumario; }
            set
            {
                if (string.Equals(_sumario, value, StringComparison.Ordinal))
                    return;

                _sumario = value;
                Notify(nameof(Sumario));
            }
        }

        /// <summary>
        /// Id and repositorio are copied first because the subscription only carries later changes;
        /// without the copy, an item added after the export already has its Id would keep its own
        /// value. A null item throws before anything is subscribed or added. Adding the same item
        /// twice subscribes its handler twice and lists it twice.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            item.IdExportacao = Id;
            item.Repositorio = repositorio;
            PropertyChanged += item.ImportacaoChanged;
            Itens.Add(item);
        }

        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (Item item in itens)
            {
                AdicionaItem(item);
            }
        }

        /// <summary>
        /// NomeDoUsuario is read from UsuarioDaSessao when this runs, not derived from the stored
        /// IdUsuario. Item DTOs keep the list order and copy only Dados, Id, IdExportacao and
        /// Sequencia.
        /// </summary>
        public ExportacaoDeDadosDTO GeraDTO()
        {
            ExportacaoDeDadosDTO dto = new ExportacaoDeDadosDTO()
            {
                DataEHora = DataEHora,
                DataFinal = DataFinal,
                DataInicial = DataInicial,
                Id = Id,
                IdUnidadeDeNegocio = IdUnidadeDeNegocio,
                IdUsuario = IdUsuario,
                NomeDoUsuario = UsuarioDaSessao.Nome,
                Sumario = Sumario,
                Tipo = Tipo,
                Itens = new List<ExportacaoDeDadosDTO.Item>()
            };

            foreach (Item camp in this.Itens)
            {
                ExportacaoDeDadosDTO.Item itemDto = new ExportacaoDeDadosDTO.Item()
                {
                    Dados = camp.Dados,
                    Id = camp.Id,
                    IdExportacao = camp.IdExportacao,
                    Sequencia = camp.Sequencia,
                };
                dto.Itens.Add(itemDto);
            }

            return dto;
        }

        //-------------------------------------
        public class Item : BasicBO
        {
            private int _idExportacao;
            private int _sequencia;
            private string _dados;

            public int IdExportacao
            {
                get { return _idExportacao; }
                set
                {
                    if (_idExportacao == value)
                        return;

                    _idExportacao = value;
                    Notify(nameof(IdExportacao));
                }
            }

            public int Sequencia
            {
                get { return _sequencia; }
                set
                {
                    if (_sequencia == value)
                        return;

                    _sequencia = value;
                    Notify(nameof(Sequencia));
                }
            }

            public string Dados
            {
                get { return _dados; }
                set
                {
                    if (string.Equals(_dados, value, StringComparison.Ordinal))
                        return;

                    _dados = value;
                    Notify(nameof(Dados));
                }
            }

            /// <summary>
            /// Handler that AdicionaItem subscribes to the parent export. A change to Id copies the
            /// sender's Id into IdExportacao, and a change to Repositorio copies the sender's
            /// Repositorio; other property names are ignored. The sender must be an
            /// ExportacaoDeDadosBO, because the as-cast yields null otherwise and the member access
            /// then throws NullReferenceException.
            /// </summary>
            public void ImportacaoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        this.IdExportacao = (sender as ExportacaoDeDadosBO).Id;
                        break;

                    case nameof(Repositorio):
                        this.repositorio = (sender as ExportacaoDeDadosBO).Repositorio;
                        break;

                    default:
                        break;
                }

            }
        }

    }
}
