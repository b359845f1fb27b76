using DataTransfer.DTO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Vendas
{
    /// <summary>
    /// Confirmação com os VALORES almejados e RESOLVIDOS (em quantidade, em valor, em percentagem, peso e volume) na ponta de entrada da venda.
    /// </summary>
    public class ConfirmacaoDeEntregaBO : BasicBO
    {
        #region 1º nível (Confirmação de entrega)

        /// <summary>
        /// Itens (que correpondem aos itens da venda ligados a esta nota) preenchidos na entrada.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();

        /// <summary>
        /// Volumes (que correpondem aos volumes da venda ligados a esta nota) preenchidos na entrada.
        /// </summary>
        public List<Volume> Volumes { get; } = new List<Volume>();

        private int idNota;
        /// <summary>
        /// <b>Get/Set.</b> Id da nota que será conferido na entrada.
        /// </summary>
        public int IdNota
        {
            get { return idNota; }
            set
            {
                // Returning early on an equal value keeps PropertyChanged from firing, which also
                // keeps subscribed items and volumes from re-running their handlers.
                if (idNota == value) return;
                idNota = value;
                NotificaAlteracao(b => b.IdNota);
            }
        }

        private DateTime dataDaEntrega;
        /// <summary>
        /// <b>Get/Set.</b> Data de entrega.
        /// </summary>
        public DateTime DataDaEntrega
        {
            get { return dataDaEntrega; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // counts as unchanged and raises no notification.
                if (DateTime.Equals(dataDaEntrega, value)) return;
                dataDaEntrega = value;
                NotificaAlteracao(b => b.DataDaEntrega);
            }
        }

        private string numeroNFEntrada;
        /// <summary>
        /// <b>Get/Set.</b> Número da Nota na ponta de entrada.
        /// </summary>
        public string NumeroNFEntrada
        {
            get { return numeroNFEntrada; }
            set
            {
                // The comparison is ordinal and case-sensitive. Null and the empty string count as
                // different, so switching between them notifies.
                if (string.Equals(numeroNFEntrada, value, StringComparison.Ordinal)) return;
                numeroNFEntrada = value;
                NotificaAlteracao(b => b.NumeroNFEntrada);
            }
        }

        private string numeroRomaneioEntrada;
        /// <summary>
        /// <b>Get/Set.</b> Número de romaneio na ponta de entrada.
        /// </summary>
        public string NumeroRomaneioEntrada
        {
            get { return numeroRomaneioEntrada; }
            set
            {
                if (string.Equals(numeroRomaneioEntrada, value, StringComparison.Ordinal)) return;
                numeroRomaneioEntrada = value;
                NotificaAlteracao(b => b.NumeroRomaneioEntrada);
            }
        }

        private string numeroTicketEntrada;
        /// <summary>
        /// <b>Get/Set.</b> Número do ticket na ponta de entrada.
        /// </summary>
        public string NumeroTicketEntrada
        {
            get { return numeroTicketEntrada; }
            set
            {
                if (string.Equals(numeroTicketEntrada, value, StringComparison.Ordinal)) return;
                numeroTicketEntrada = value;
                NotificaAlteracao(b => b.NumeroTicketEntrada);
            }
        }

        #endregion 1º nível (Confirmação de entrega)

        /// <summary>
        /// Soma dos TotaisDeValor dos Itens desta instância.
        /// </summary>
        public decimal ValorTotal
        {
            get
            {
                if (!Itens.Any()) return decimal.Zero;
                // Items with a null ValorTotal count as zero. For example, values 10.5, null and 4
                // give 14.5, and an empty list gives 0.
                return Itens.Sum(i => i.ValorTotal ?? decimal.Zero);
            }
        }

        /// <summary>
        /// Soma dos TotaisDePesoBruto dos Itens desta instância.
        /// </summary>
        public decimal PesoBrutoTotal
        {
            get
            {
                // An empty list gives 0. Each item's gross weight is summed as stored.
                if (!Itens.Any()) return decimal.Zero;
                return Itens.Sum(i => i.PesoBruto);
            }
        }

        /// <summary>
        /// Soma dos TotaisDePesoLiquido dos Itens desta instância.
        /// </summary>
        public decimal PesoLiquidoTotal
        {
            get
            {
                if (!Itens.Any()) return decimal.Zero;
                return Itens.Sum(i => i.PesoLiquido);
            }
        }

        /// <summary>
        /// A diferência entre o TotalDePesoBruto e o TotalDePesoLiquido desta instância.
        /// </summary>
        public decimal TaraTotal { get { return PesoBrutoTotal - PesoLiquidoTotal; } }

        /// <summary>
        /// Adiciona um item a este e colocar o Id desta isntância no Item.
        /// </summary>
        /// <param name="item">Item a ser adicionado.</param>
        public void AdicionaItem(Item item)
        {
            // The confirmation's current Id is copied now and may still be the unsaved default.
            // The subscription below keeps it in step when Id is assigned later.
            item.IdConfirmacao = Id;
            // A repository the item already has is kept. The confirmation's repository is used
            // only when the item has none.
            item.Repositorio = item.Repositorio ?? repositorio;
            // Each call adds another subscription, so adding the same item twice both duplicates
            // it in Itens and runs its handler twice. RemoveItem removes one subscription and one
            // list entry.
            PropertyChanged += item.ConfirmacaoChanged;
            Itens.Add(item);
        }

        /// <summary>
        /// Adiciona um volume a este e colocar o Id desta isntância no Volume.
        /// </summary>
        /// <param name="volume">Volume a ser adicionado.</param>
        public void AdicionaVolume(Volume volume)
        {
            volume.IdConfirmacao = Id;
            volume.Repositorio = volume.Repositorio ?? repositorio;
            PropertyChanged += volume.ConfirmacaoChanged;
            Volumes.Add(volume);
        }

        /// <summary>
        /// Remove um item.
        /// </summary>
        /// <param name="item">Item a ser removido.</param>
        public void RemoveItem(Item item)
        {
            // Unsubscribing stops a removed item from following later Id or Repositorio changes on
            // this confirmation. Removing an item that is not in the list is a no-op for both the
            // list and the event.
            PropertyChanged -= item.ConfirmacaoChanged;
            Itens.Remove(item);
        }

        /// <summary>
        /// Remove um volume.
        /// </summary>
        /// <param name="volume">Volume a ser removido.</param>
        public void RemoveVolume(Volume volume)
        {
            PropertyChanged -= volume.ConfirmacaoChanged;
            Volumes.Remove(volume);
        }

        /// <summary>
        /// Adiciona itens a esta instância de <see cref="ConfirmacaoDeEntregaBO" />.
        /// </summary>
        /// <param name="itens">Os itens a serem adicionados.</param>
        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
            {
                AdicionaItem(item);
            }
        }

        /// <summary>
        /// Adiciona volumes a esta instância de <see cref="ConfirmacaoDeEntregaBO" />.
        /// </summary>
        /// <param name="volumes">Os volumes a serem adicionados.</param>
        public void AdicionaVolumes(IEnumerable<Volume> volumes)
        {
            foreach (var item in volumes)
            {
                AdicionaVolume(item);
            }
        }

        /// <summary>
        /// Remove todos os itens.
        /// </summary>
        public void RemoveItens()
        {
            // ToList takes a snapshot first because RemoveItem removes from Itens. Enumerating the
            // live list while it changes would throw InvalidOperationException.
            foreach (var i in Itens.ToList())
            {
                RemoveItem(i);
            }
        }

        /// <summary>
        /// Remove todos os volumes.
        /// </summary>
        public void RemoveVolumes()
        {
            // A snapshot is needed here for the same reason as in RemoveItens, because
            // RemoveVolume changes Volumes.
            foreach (var i in Volumes.ToList())
            {
                RemoveVolume(i);
            }
        }

        /// <summary>
        /// Atualiza as informações desta instância de acordo com o DTO recebido como parâmetro.
        /// </summary>
        /// <param name="confirmacaoDTO">Confirmação a ser usado para atualizar esta instância.</param>
        public void Atualiza(ConfirmacaoDeEntregaDTO confirmacaoDTO)
        {
            DataDaEntrega = confirmacaoDTO.DataDaEntrega;
            IdNota = confirmacaoDTO.IdNota;
            NumeroNFEntrada = confirmacaoDTO.NumeroNFEntrada;
            NumeroRomaneioEntrada = confirmacaoDTO.NumeroRomaneioEntrada;
            NumeroTicketEntrada = confirmacaoDTO.NumeroTicketEntrada;
            // TimeStamp is copied from the DTO along with the header fields, before the child
            // collections are rebuilt.
            TimeStamp = confirmacaoDTO.TimeStamp;

            // Items already persisted (Id > 0) are indexed before the list is cleared so that a
            // DTO item with the same Id reuses the same instance instead of a fresh one. Unsaved
            // items are left out of the index because they can share the same default Id, and
            // ToDictionary throws on a duplicate key. Existing items whose Id is absent from the
            // DTO are not re-added and so drop out of this confirmation.
            var itensExistentes = Itens.Where(i => i.Id > 0).ToDictionary(i => i.Id);
            // Clearing goes through RemoveItem so each old item is unsubscribed from
            // PropertyChanged. A reused item is then added back below, which leaves it with
            // exactly one subscription rather than two.
            RemoveItens();
            // confirmacaoDTO.Itens and confirmacaoDTO.Volumes are enumerated directly and must not
            // be null. An empty list leaves the confirmation with no items or volumes.
            foreach (var itemDTO in confirmacaoDTO.Itens)
            {
                // A DTO item with Id > 0 that is not in the index gets a new Item, the same as one
                // with Id <= 0.
                var item = itemDTO.Id > 0 && itensExistentes.ContainsKey(itemDTO.Id) ? itensExistentes[itemDTO.Id] : new Item();
                item.IdItemDeNota = itemDTO.IdItemDeNota;
                item.IdTabelaDeClassificacao = itemDTO.ClassificacaoDeEntrada?.IdTabela;
                // PesagemDeEntrada is dereferenced without a null check, so every DTO item must
                // carry one or Atualiza throws partway through. The fields already assigned stay
                // changed in that case.
                item.PesoBruto = itemDTO.PesagemDeEntrada.PesoBruto;
                item.PesoLiquido = itemDTO.PesagemDeEntrada.PesoLiquido;
                item.Quantidade = itemDTO.QuantidadeEntrada;
                item.QuantidadeBaseClassificacao = itemDTO.ClassificacaoDeEntrada?.QuantidadeBase;
                item.Tara = itemDTO.PesagemDeEntrada.Tara;
                item.ValorTotal = itemDTO.ValorTotalEntrada;
                item.ValorUnitario = itemDTO.ValorUnitarioEntrada;
                // The fields above are set first, and AdicionaItem then overwrites IdConfirmacao
                // with this confirmation's Id. The child lists are reconciled after the item is
                // attached, so the item's repository is already filled in when
                // AdicionaItemDeClassificacao and AdicionaApropriacao copy it.
                AdicionaItem(item);

                // This follows the same reuse-by-Id pattern as the items, one level down, and
                // captures existing classification items before RemoveItensDeClassificacao clears
                // them.
                var itensDeClassificacaoExistentes = item.ItensDeClassificacao.Where(i => i.Id > 0).ToDictionary(i => i.Id);
                item.RemoveItensDeClassificacao();
                // When the DTO has no ClassificacaoDeEntrada, the item ends up with no
                // classification items, and its table id and base quantity were already set to
                // null above.
                if (itemDTO.ClassificacaoDeEntrada != null)
                {
                    foreach (var itemDeClassificacaoDTO in itemDTO.ClassificacaoDeEntrada.Itens)
                    {
                        var itemDeClassificacao = itemDeClassificacaoDTO.Id > 0 && itensDeClassificacaoExistentes.ContainsKey(itemDeClassificacaoDTO.Id) ? itensDeClassificacaoExistentes[itemDeClassificacaoDTO.Id] : new ItemDeClassificacao();
                        itemDeClassificacao.IdItemDeConfirmacaoDeEntrega = itemDeClassificacaoDTO.IdItemDeConfirmacaoDeEntrega;
                        itemDeClassificacao.IdVariavel = itemDeClassificacaoDTO.IdVariavel;
                        itemDeClassificacao.IsDescontoFixado = itemDeClassificacaoDTO.IsDescontoFixado;
                        // Null readings, percentages and discount quantities from the DTO are
                        // stored as 0, because these properties are not nullable.
                        itemDeClassificacao.Leitura = itemDeClassificacaoDTO.Leitura ?? 0;
                        itemDeClassificacao.PercentagemDesconto = itemDeClassificacaoDTO.PercentagemDesconto ?? 0;
                        itemDeClassificacao.QuantidadeBase = itemDeClassificacaoDTO.QuantidadeBase;
                        itemDeClassificacao.QuantidadeDesconto = itemDeClassificacaoDTO.QuantidadeDesconto ?? 0;

                        item.AdicionaItemDeClassificacao(itemDeClassificacao);
                    }
                }

                // Apropriações are reconciled by Id in the same way, so duplicate persisted Ids
                // here also make ToDictionary throw.
                var contratosExistentes = item.ApropriacoesAContratos.Where(i => i.Id > 0).ToDictionary(i => i.Id);
                item.RemoveApropriacoes();
                // A null or empty list of apropriações leaves the item with none, because
                // RemoveApropriacoes has already cleared them.
                if (itemDTO.ApropriacoesPorContrato != null && itemDTO.ApropriacoesPorContrato.Any())
                {
                    foreach (var apropriacaoPorContratoDTO in itemDTO.ApropriacoesPorContrato)
                    {
                        var apropriacaoPorContrato = apropriacaoPorContratoDTO.Id > 0 && contratosExistentes.ContainsKey(apropriacaoPorContratoDTO.Id) ? contratosExistentes[apropriacaoPorContratoDTO.Id] : new ApropriacaoPorContrato();
                        apropriacaoPorContrato.IdItemDeConfirmacaoDeEntrega = apropriacaoPorContratoDTO.IdItemDeConfirmacaoDeEntrega;
                        apropriacaoPorContrato.IdContrato = apropriacaoPorContratoDTO.IdContrato;
                        apropriacaoPorContrato.Quantidade = apropriacaoPorContratoDTO.Quantidade;
                        apropriacaoPorContrato.Percentagem = apropriacaoPorContratoDTO.Percentagem;
                        item.AdicionaApropriacao(apropriacaoPorContrato);
                    }
                }
            }

            // Volumes follow the same rule as the items: persisted instances are reused by Id, and
            // any volume missing from the DTO is dropped.
            var volumesExistentes = Volumes.Where(v => v.Id > 0).ToDictionary(v => v.Id);
            RemoveVolumes();
            foreach (var volumeDTO in confirmacaoDTO.Volumes)
            {
                var volume = volumeDTO.Id > 0 && volumesExistentes.ContainsKey(volumeDTO.Id) ? volumesExistentes[volumeDTO.Id] : new Volume();
                volume.IdVolumeDeNota = volumeDTO.IdVolumeDeNota;
                volume.PesoBruto = volumeDTO.PesoBrutoEntrada;
                volume.PesoLiquido = volumeDTO.PesoLiquidoEntrada;
                volume.Quantidade = volumeDTO.QuantidadeEntrada;

                AdicionaVolume(volume);
            }
        }

        /// <summary>
        /// Item (que correpondem aos valores de produto indicados na entrada da venda).
        /// </summary>
        public class Item : BasicBO
        {
            /// <summary>
            /// Classificação do item.
            /// </summary>
            public List<ItemDeClassificacao> ItensDeClassificacao { get; } = new List<ItemDeClassificacao>();

            /// <summary>
            /// Apropriaccao do item.
            /// </summary>
            public List<ApropriacaoPorContrato> ApropriacoesAContratos { get; } = new List<ApropriacaoPorContrato>();

            private int idConfirmacao;
            /// <summary>
            /// <b>Get/Set.</b> Id da confirmação desseste item.
            /// </summary>
            public int IdConfirmacao
            {
                get { return idConfirmacao; }
                set
                {
                    if (idConfirmacao == value) return;
                    idConfirmacao = value;
                    NotificaAlteracao(i => i.IdConfirmacao);
                }
            }

            private int idNota;
            /// <summary>
            /// <b>Get/Set.</b> Id da nota que será conferido na entrada.
            /// </summary>
            public int IdNota
            {
                get { return idNota; }
                set
                {
                    if (idNota == value) return;
                    idNota = value;
                    NotificaAlteracao(b => b.IdNota);
                }
            }

            private int idItemDeNota;
            /// <summary>
            /// <b>Get/Set.</b> Id do item de nota do item conferido na entrada.
            /// </summary>
            public int IdItemDeNota
            {
                get { return idItemDeNota; }
                set
                {
                    if (idItemDeNota == value) return;
                    idItemDeNota = value;
                    NotificaAlteracao(i => i.IdItemDeNota);
                }
            }

            private decimal pesoBruto;
            /// <summary>
            /// <b>Get/Set.</b> Peso bruto na ponta de entrada.
            /// </summary>
            public decimal PesoBruto
            {
                get { return pesoBruto; }
                set
                {
                    if (decimal.Equals(pesoBruto, value)) return;
                    pesoBruto = value;
                    NotificaAlteracao(i => i.PesoBruto);
                }
            }

            private decimal tara;
            /// <summary>
            /// <b>Get/Set.</b> Tara na ponta de entrada.
            /// </summary>
            public decimal Tara
            {
                get { return tara; }
                set
                {
                    if (decimal.Equals(tara, value)) return;
                    tara = value;
                    NotificaAlteracao(i => i.Tara);
                }
            }

            private decimal pesoLiquido;
            /// <summary>
            /// <b>Get/Set.</b> Peso líquido na ponta de entrada.
            /// </summary>
            public decimal PesoLiquido
            {
                get { return pesoLiquido; }
                set
                {
                    if (decimal.Equals(pesoLiquido, value)) return;
                    pesoLiquido = value;
                    NotificaAlteracao(i => i.PesoLiquido);
                }
            }

            private decimal? quantidade;
            /// <summary>
            /// <b>Get/Set.</b> Quantidade na ponta de entrada.
            /// </summary>
            public decimal? Quantidade
            {
                get { return quantidade; }
                set
                {
                    // Nullable.Equals treats two nulls as equal and null versus a value as
                    // different, so clearing a quantity does notify.
                    if (Nullable.Equals(quantidade, value)) return;
                    quantidade = value;
                    NotificaAlteracao(i => i.Quantidade);
                }
            }

            private decimal? valorUnitario;
            /// <summary>
            /// <b>Get/Set.</b> Valor unitário do item na entrada.
            /// </summary>
            public decimal? ValorUnitario
            {
                get { return valorUnitario; }
                set
                {
                    if (Nullable.Equals(valorUnitario, value)) return;
                    valorUnitario = value;
                    NotificaAlteracao(i => i.ValorUnitario);
                }
            }

            private decimal? valorTotal;
            /// <summary>
            /// <b>Get/Set.</b> Valor total do item na entrada.
            /// </summary>
            public decimal? ValorTotal
            {
                get { return valorTotal; }
                set
                {
                    if (Nullable.Equals(valorTotal, value)) return;
                    valorTotal = value;
                    NotificaAlteracao(i => i.ValorTotal);
                }
            }

            private int? idTabelaDeClassificacao;
            /// <summary>
            /// <b>Get/Set.</b> Id da tabela de classificação usada para esse item na entrada.
            /// </summary>
            public int? IdTabelaDeClassificacao
            {
                get { return idTabelaDeClassificacao; }
                set
                {
                    if (Nullable.Equals(idTabelaDeClassificacao, value)) return;
                    idTabelaDeClassificacao = value;
                    NotificaAlteracao(i => i.IdTabelaDeClassificacao);
                }
            }

            private int? quantidadeBaseClassificacao;
            /// <summary>
            /// <b>Get/Set.</b> Quantidade base usada para calcular os percentuais na classficação da entrada.
            /// </summary>
            public int? QuantidadeBaseClassificacao
            {
                get { return quantidadeBaseClassificacao; }
                set
                {
                    if (Nullable.Equals(quantidadeBaseClassificacao, value)) return;
                    quantidadeBaseClassificacao = value;
                    NotificaAlteracao(i => i.QuantidadeBaseClassificacao);
                }
            }

            /// <summary>
            /// Adiciona um item de classificacao a este item.
            /// </summary>
            /// <param name="item">Item de Classificacao a ser adicionado.</param>
            public void AdicionaItemDeClassificacao(ItemDeClassificacao item)
            {
                // The Item's current Id overwrites any value the caller set on the classification
                // item, and ItemDeConfirmacaoChanged keeps it in step afterwards.
                item.IdItemDeConfirmacaoDeEntrega = Id;
                item.Repositorio = item.Repositorio ?? repositorio;
                PropertyChanged += item.ItemDeConfirmacaoChanged;
                ItensDeClassificacao.Add(item);
            }

            /// <summary>
            /// Remove um item de classificação deste item.
            /// </summary>
            /// <param name="item">Item de classificação a ser removido.</param>
            public void RemoveItemDeClassificacao(ItemDeClassificacao item)
            {
                PropertyChanged -= item.ItemDeConfirmacaoChanged;
                ItensDeClassificacao.Remove(item);
            }

            /// <summary>
            /// Adiciona itens de classificacao a esta instância de <see cref="Item" />.
            /// </summary>
            /// <param name="itens">Os itens de classificacao a serem adicionados.</param>
            public void AdicionaItensDeClassificacao(IEnumerable<ItemDeClassificacao> itens)
            {
                foreach (var item in itens)
                {
                    AdicionaItemDeClassificacao(item);
                }
            }

            /// <summary>
            /// Remove todos os itens de classificação desta instância.
            /// </summary>
            public void RemoveItensDeClassificacao()
            {
                // This works on a snapshot because RemoveItemDeClassificacao changes
                // ItensDeClassificacao during the loop.
                foreach (var item in ItensDeClassificacao.ToList())
                {
                    RemoveItemDeClassificacao(item);
                }
            }

            /// <summary>
            /// Adiciona uma apropriação a este item.
            /// </summary>
            /// <param name="apropriacao">Apropriação a ser adicionado.</param>
            public void AdicionaApropriacao(ApropriacaoPorContrato apropriacao)
            {
                // The Item's current Id overwrites any value set on the apropriação, and
                // ItemDeConfirmacaoChanged keeps it in step afterwards.
                apropriacao.IdItemDeConfirmacaoDeEntrega = Id;
                apropriacao.Repositorio = apropriacao.Repositorio ?? repositorio;
                PropertyChanged += apropriacao.ItemDeConfirmacaoChanged;
                ApropriacoesAContratos.Add(apropriacao);
            }

            /// <summary>
            /// Remove uma apropriação deste item.
            /// </summary>
            /// <param name="apropriacao">Apropriação a ser removida.</param>
            public void RemoveApropriacao(ApropriacaoPorContrato apropriacao)
            {
                PropertyChanged -= apropriacao.ItemDeConfirmacaoChanged;
                ApropriacoesAContratos.Remove(apropriacao);
            }

            /// <summary>
            /// Adiciona apropriações a esta instância de <see cref="Item" />.
            /// </summary>
            /// <param name="apropriacoes">As apropriações a serem adicionadas.</param>
            public void AdicionaApropriacoes(IEnumerable<ApropriacaoPorContrato> apropriacoes)
            {
                foreach (var apropriacao in apropriacoes)
                {
                    AdicionaApropriacao(apropriacao);
                }
            }

            /// <summary>
            /// Remove todas as apropriações desta instância.
            /// </summary>
            public void RemoveApropriacoes()
            {
                // This works on a snapshot because RemoveApropriacao changes
                // ApropriacoesAContratos during the loop.
                foreach (var apropriacao in ApropriacoesAContratos.ToList())
                {
                    RemoveApropriacao(apropriacao);
                }
            }

            /// <summary>
            /// Retorna a apropriacao com o id de contrato correspondente.
            /// </summary>
            /// <param name="idContrato">Id do contrato.</param>
            /// <returns>A apropriacao.</returns>
            public ApropriacaoPorContrato ApropriacaoDoContrato(int? idContrato)
            {
                // A null contract id returns null without searching. Otherwise the first
                // apropriação with that contract is returned, or null if none matches.
                return idContrato == null ? 
                    null : 
                    ApropriacoesAContratos.FirstOrDefault(a => a.IdContrato == idContrato.Value);
            }

            /// <summary>
            /// Atribui, como o Id desta instância, o Id da instância de <see cref="BasicBO" /> de onde se originou o
            /// evento.
            /// </summary>
            /// <param name="sender">Instância de onde se originou o evento.</param>
            /// <param name="e">Evento ocorrido.</param>
            public void ConfirmacaoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // nameof(Id) is the string "Id", the same name the confirmation raises for its own
                // Id, so this case reacts to the parent's Id changing. Any other property name is
                // ignored.
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        // This handler is only subscribed by ConfirmacaoDeEntregaBO.AdicionaItem,
                        // so the sender is expected to be the owning confirmation.
                        IdConfirmacao = (sender as ConfirmacaoDeEntregaBO).Id;
                        break;
                    case nameof(Repositorio):
                        // The parent's repository is taken only when this item has none, so an
                        // item's own repository is never replaced.
                        repositorio = repositorio ?? (sender as ConfirmacaoDeEntregaBO).Repositorio;
                        break;
                }
            }

        }

        /// <summary>
        /// Volumes (que correpondem aos valores de produto indicados na entrada da venda).
        /// </summary>
        public class Volume : BasicBO
        {

            private int idConfirmacao;
            /// <summary>
            /// <b>Get/Set.</b> Id da confirmação desseste item.
            /// </summary>
            public int IdConfirmacao
            {
                get { return idConfirmacao; }
                set
                {
                    if (idConfirmacao == value) return;
                    idConfirmacao = value;
                    NotificaAlteracao(i => i.IdConfirmacao);
                }
            }

            private int idNota;
            /// <summary>
            /// <b>Get/Set.</b> Id do dono do items conferidos na entrada.
            /// </summary>
            public int IdNota
            {
                get { return idNota; }
                set
                {
                    if (idNota == value) return;
                    idNota = value;
                    NotificaAlteracao(i => i.IdNota);
                }
            }

            private int idVolumeDeNota;
            /// <summary>
            /// <b>Get/Set.</b> Id do item de nota do item conferido na entrada.
            /// </summary>
            public int IdVolumeDeNota
            {
                get { return idVolumeDeNota; }
                set
                {
                    if (idVolumeDeNota == value) return;
                    idVolumeDeNota = value;
                    NotificaAlteracao(i => i.IdVolumeDeNota);
                }
            }

            private int? quantidade;
            /// <summary>
            /// <b>Get/Set.</b> Quantidade na ponta de entrada.
            /// </summary>
            public int? Quantidade
            {
                get { return quantidade; }
                set
                {
                    if (Nullable.Equals(quantidade, value)) return;
                    quantidade = value;
                    NotificaAlteracao(i => i.Quantidade);
                }
            }

            private decimal? pesoBruto;
            /// <summary>
            /// <b>Get/Set.</b> Peso bruto na ponta de entrada.
            /// </summary>
            public decimal? PesoBruto
            {
                get { return pesoBruto; }
                set
                {
                    if (Nullable.Equals(pesoBruto, value)) return;
                    pesoBruto = value;
                    NotificaAlteracao(i => i.PesoBruto);
                }
            }

            private decimal? pesoLiquido;
            /// <summary>
            /// <b>Get/Set.</b> Peso líquido na ponta de entrada.
            /// </summary>
            public decimal? PesoLiquido
            {
                get { return pesoLiquido; }
                set
                {
                    if (Nullable.Equals(pesoLiquido, value)) return;
                    pesoLiquido = value;
                    NotificaAlteracao(i => i.PesoLiquido);
                }
            }

            /// <summary>
            /// Atribui, como o Id desta instância, o Id da instância de <see cref="BasicBO" /> de onde se originou o
            /// evento.
            /// </summary>
            /// <param name="sender">Instância de onde se originou o evento.</param>
            /// <param name="e">Evento ocorrido.</param>
            public void ConfirmacaoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        // When the owning confirmation's Id changes, the volume's IdConfirmacao
                        // follows it. A repository is inherited only when the volume has none.
                        IdConfirmacao = (sender as ConfirmacaoDeEntregaBO).Id;
                        break;
                    case nameof(Repositorio):
                        repositorio = repositorio ?? (sender as ConfirmacaoDeEntregaBO).Repositorio;
                        break;
                }
            }

        }

        /// <summary>
        /// Variáveis do item de classificação
        /// </summary>
        public class ItemDeClassificacao : BasicBO
        {
            private int idItemDeConfirmacaoDeEntrega;
            public int IdItemDeConfirmacaoDeEntrega
            {
                get { return idItemDeConfirmacaoDeEntrega; }
                set
                {
                    if (idItemDeConfirmacaoDeEntrega == value) return;
                    idItemDeConfirmacaoDeEntrega = value;
                    NotificaAlteracao(i => i.IdItemDeConfirmacaoDeEntrega);
                }
            }

            private int idVariavel;
            public int IdVariavel
            {
                get { return idVariavel; }
                set
                {
                    if (idVariavel == value) return;
                    idVariavel = value;
                    NotificaAlteracao(i => i.IdVariavel);
                }
            }

            private int quantidadeBase;
            public int QuantidadeBase
            {
                get { return quantidadeBase; }
                set
                {
                    if (quantidadeBase == value) return;
                    quantidadeBase = value;
                    NotificaAlteracao(i => i.QuantidadeBase);
                }
            }

            private decimal leitura;
            public decimal Leitura
            {
                get { return leitura; }
                set
                {
                    if (decimal.Equals(leitura, value)) return;
                    leitura = value;
                    NotificaAlteracao(i => i.Leitura);
                }
            }

            private decimal percentagemDesconto;
            public decimal PercentagemDesconto
            {
                get { return percentagemDesconto; }
                set
                {
                    if (decimal.Equals(percentagemDesconto, value)) return;
                    percentagemDesconto = value;
                    NotificaAlteracao(i => i.PercentagemDesconto);
                }
            }

            private int quantidadeDesconto;
            public int QuantidadeDesconto
            {
                get { return quantidadeDesconto; }
                set
                {
                    if (quantidadeDesconto == value) return;
                    quantidadeDesconto = value;
                    NotificaAlteracao(i => i.QuantidadeDesconto);
                }
            }

            private bool descontoFixado;
            public bool IsDescontoFixado
            {
                get { return descontoFixado; }
                set
                {
                    if (descontoFixado == value) return;
                    descontoFixado = value;
                    NotificaAlteracao(i => i.IsDescontoFixado);
                }
            }

            public void ItemDeConfirmacaoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        // When the owning Item's Id changes, this classification item follows it.
                        // The handler is subscribed only by Item.AdicionaItemDeClassificacao.
                        IdItemDeConfirmacaoDeEntrega = (sender as Item).Id;
                        break;
                    case nameof(Repositorio):
                        repositorio = repositorio ?? (sender as Item).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Apropriação do item de confirmação a um contrato.
        /// </summary>
        public class ApropriacaoPorContrato : BasicBO
        {
            private int idItemDeConfirmacaoDeEntrega;
            public int IdItemDeConfirmacaoDeEntrega
            {
                get { return idItemDeConfirmacaoDeEntrega; }
                set
                {
                    if (idItemDeConfirmacaoDeEntrega == value) return;
                    idItemDeConfirmacaoDeEntrega = value;
                    NotificaAlteracao(i => i.IdItemDeConfirmacaoDeEntrega);
                }
            }

            private int idContrato;
            public int IdContrato
            {
                get { return idContrato; }
                set
                {
                    if (idContrato == value) return;
                    idContrato = value;
                    NotificaAlteracao(i => i.IdContrato);
                }
            }

            private decimal quantidade;
            public decimal Quantidade
            {
                get { return quantidade; }
                set
                {
                    if (decimal.Equals(quantidade, value)) return;
                    quantidade = value;
                    NotificaAlteracao(i => i.Quantidade);
                }
            }

            private decimal percentagem;
            public decimal Percentagem
            {
                get { return percentagem; }
                set
                {
                    if (decimal.Equals(percentagem, value)) return;
                    percentagem = value;
                    NotificaAlteracao(i => i.Percentagem);
                }
            }

            public void ItemDeConfirmacaoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        // When the owning Item's Id changes, this apropriação follows it. The
                        // handler is subscribed only by Item.AdicionaApropriacao.
                        IdItemDeConfirmacaoDeEntrega = (sender as Item).Id;
                        break;
                    case nameof(Repositorio):
                        repositorio = repositorio ?? (sender as Item).Repositorio;
                        break;
                }
            }
        }
    }
}
