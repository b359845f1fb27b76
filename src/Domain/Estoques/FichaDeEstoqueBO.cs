/*
 * Keeps a stock card for one storage location, one stock item and an optional lot: an opening
 * quantity and value plus a list of movement items, from which running balances and average costs
 * are derived. CalculaSaldos and Recalcula sort Itens and walk them in order, carrying quantity
 * and value forward. Recalcula also reprices exits from some origins at the running average cost,
 * rejects negative balances unless a system parameter allows them, and returns events for saved
 * movements whose value changed. MovimentosDeEstoque turns new or changed items into
 * MovimentoDeEstoqueBO objects and subscribes each item so a later Id change flows back to it. The
 * location, item, lot and negative-stock flag are loaded on first read through repositorio and
 * cached, and the id setters drop those caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Domain.Administracao;
using Newtonsoft.Json;
using Domain.Evento;

namespace Domain.Estoques
{
    /// <summary>
    /// Bussiness Object para Ficha de estoque
    /// </summary>
    public class FichaDeEstoqueBO : BasicBO
    {
        /// <summary>
        /// Backing field for LockId. The setter compares it ordinally and calls Update only when
        /// the text actually differs, including a change to or from null.
        /// </summary>
        string LockId_field;
        /// <summary>
        /// Identificador de lock
        /// </summary>
        public string LockId
        {
            get { return LockId_field; }
            set
            {
                if (!string.Equals(LockId_field, value, StringComparison.Ordinal))
                {
                    LockId_field = value;
                    Update(nameof(LockId));
                }
            }
        }

        /// <summary>
        /// Backing field for the location id. The ficha copies it into every MovimentoDeEstoqueBO
        /// it builds, so a change also affects MovimentosDeEstoque.
        /// </summary>
        int idLocalDeArmazenagem;
        /// <summary>
        /// Id do local de armazenagem
        /// </summary>
        public int IdLocalDeArmazenagem
        {
            get { return idLocalDeArmazenagem; }
            set
            {
                if (idLocalDeArmazenagem != value)
                {
                    idLocalDeArmazenagem = value;
                    // The property names passed to Update include the ones whose values depend on
                    // this id, not only this property's own name.
                    Update(nameof(LocalDeArmazenagem));
                    Update(nameof(MovimentosDeEstoque));
                    Update(nameof(IdLocalDeArmazenagem));
                    // Clearing the cached location makes the next read of LocalDeArmazenagem query
                    // the repository again with the new id. Without this it would keep returning
                    // the old location.
                    localDeArmazenagem = null;
                }
            }
        }
        int idItemDeEstoque;
        /// <summary>
        /// Id do item de estoque
        /// </summary>
        public int IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set
            {
                if (idItemDeEstoque != value)
                {
                    // Like the location id, this id is copied into every built movement as IdItem
                    // and feeds ItemDeEstoque, so both dependents are passed to Update and the
                    // cached item is dropped.
                    idItemDeEstoque = value;
                    Update(nameof(ItemDeEstoque));
                    Update(nameof(MovimentosDeEstoque));
                    Update(nameof(IdItemDeEstoque));
                    itemDeEstoque = null;
                }
            }
        }
        int? idLote;
        /// <summary>
        /// Id do lote de estoque
        /// </summary>
        public int? IdLote
        {
            get { return idLote; }
            set
            {
                if (idLote != value)
                {
                    // MovimentosDeEstoque is not passed to Update here because the built movements
                    // take IdLote from each Item, not from the ficha. Only the cached Lote is
                    // invalidated.
                    idLote = value;
                    Update(nameof(Lote));
                    Update(nameof(IdLote));
                    lote = null;
                }
            }
        }
        DateTime dataInicial;
        /// <summary>
        /// Data inicial da ficha de estoque
        /// </summary>
        public DateTime DataInicial
        {
            get { return dataInicial; }
            set
            {
                // DateTime.Equals compares ticks only, so two values that differ only in Kind
                // count as equal and do not trigger Update.
                if (!DateTime.Equals(dataInicial, value))
                {
                    dataInicial = value;
                    Update(nameof(DataInicial));
                }
            }
        }
        decimal quantidadeInicial;
        /// <summary>
        /// Quantidade inicial da ficha de estoque
        /// </summary>
        public decimal QuantidadeInicial
        {
            get { return quantidadeInicial; }
            set
            {
                if (!decimal.Equals(quantidadeInicial, value))
                {
                    quantidadeInicial = value;
                    // CustoMedioInicial is ValorInicial / QuantidadeInicial rounded to 4 places,
                    // or 0 when the quantity is 0. For example, value 10 and quantity 3 give
                    // 3.3333. UltimoCustoMedioDiferenteDeZero falls back to it, so both names are
                    // passed to Update.
                    Update(nameof(CustoMedioInicial));
                    Update(nameof(UltimoCustoMedioDiferenteDeZero));
                    Update(nameof(QuantidadeInicial));
                }
            }
        }
        decimal valorInicial;
        /// <summary>
        /// Valor inicial da ficha de estoque
        /// </summary>
        public decimal ValorInicial
        {
            get { return valorInicial; }
            set
            {
                if (!decimal.Equals(valorInicial, value))
                {
                    valorInicial = value;
                    // Same dependents as QuantidadeInicial, because the opening average cost
                    // divides this value by that quantity.
                    Update(nameof(CustoMedioInicial));
                    Update(nameof(UltimoCustoMedioDiferenteDeZero));
                    Update(nameof(ValorInicial));
                }
            }
        }
        /// <summary>
        /// Custo Médio inicial da ficha de estoque
        /// </summary>
        public decimal CustoMedioInicial => QuantidadeInicial == 0 ? 0 : decimal.Round(ValorInicial / QuantidadeInicial, 4);
        /// <summary>
        /// Null until IsPermitirEstoqueNegativo is first read. After that the parameter value stays
        /// cached for the life of this instance and is not read from the repository again.
        /// </summary>
        bool? isPermitirEstoqueNegativo;
        /// <summary>
        /// Identifica se é permitido adicionar movimentos que deixem o estoque negativo
        /// </summary>
        public bool IsPermitirEstoqueNegativo
        {
            get
            {
                if (isPermitirEstoqueNegativo != null)
                {
                    return isPermitirEstoqueNegativo.Value;
                }
                // Reads the system parameter ESTOQUE_NEGATIVO as a boolean. Recalcula and
                // ValidaSaldos use it to decide whether negative quantity or value balances throw.
                var parametrosDeSistema = repositorio.ParametrosDeSistema;
                isPermitirEstoqueNegativo = parametrosDeSistema.ValorDeParametroAsBool("ESTOQUE_NEGATIVO");
                return isPermitirEstoqueNegativo.Value;
            }
        }
        /// <summary>
        /// Último custo médio diferente de zero
        /// </summary>
        public decimal UltimoCustoMedioDiferenteDeZero
        {
            get
            {
                // Fast path: if the last item already has a nonzero average cost, return it
                // without copying the list. Otherwise the full list is scanned from the end.
                if (Itens.Any() && Itens.Last().CustoMedio != 0) { return Itens.Last().CustoMedio; }
                // ToList makes a copy, so Reverse changes only the copy and the order of Itens is
                // left as it was.
                List<Item> lista = Itens.ToList();
                lista.Reverse();
                foreach (Item item in lista)
                {
                    if (item.CustoMedio != 0) { return item.CustoMedio; }
                }
                // Used when there are no items or every item's average cost is 0. For example,
                // items with costs 5, 0, 0 return 5, while items with costs 0, 0 return
                // CustoMedioInicial.
                return CustoMedioInicial;
            }
        }

        LocalDeArmazenagemBO localDeArmazenagem;
        /// <summary>
        /// Local de armazenagem
        /// </summary>
        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                // Loads the location once and caches it. A missing location throws instead of
                // returning null. The loaded object is given this ficha's repositorio before it is
                // handed out.
                if (localDeArmazenagem == null)
                {
                    localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(idLocalDeArmazenagem);
                    if (localDeArmazenagem == null) { throw new Exception("Local de armazenagem não encontrado!"); }
                    localDeArmazenagem.Repositorio = repositorio;
                }
                return localDeArmazenagem;
            }
        }

        ItemDeEstoqueBO itemDeEstoque;
        /// <summary>
        /// Item de estoque
        /// </summary>
        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                // Same load-once pattern as LocalDeArmazenagem. An unknown IdItemDeEstoque throws.
                // Recalcula and ValidaSaldos read Nome from here when they build their error
                // messages.
                if (itemDeEstoque == null)
                {
                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItemDeEstoque);
                    if (itemDeEstoque == null) { throw new Exception("Item de estoque não encontrado!"); }
                    itemDeEstoque.Repositorio = repositorio;
                }
                return itemDeEstoque;
            }
        }

        ContabilidadeGerencial.LoteDeEstoqueBO lote;
        /// <summary>
        /// Lote de estoque, podendo ser nulo
        /// </summary>
        public ContabilidadeGerencial.LoteDeEstoqueBO Lote
        {
            get
            {
                // Returns the cached lot when there is one, and returns null without touching the
                // repository when the ficha has no lot.
                if (lote != null) { return lote; }
                if (idLote == null) { return null; }
                lote = repositorio.LotesDeEstoque.ConsultaLote(idLote.Value);
                // Keeps a repository the loaded lot already carries, and assigns this ficha's
                // repositorio only when the lot has none.
                lote.Repositorio = lote.Repositorio ?? repositorio;
                return lote;
            }
        }

        /// <summary>
        /// Must be set before the balance members are used. UltimoCustoMedioDiferenteDeZero,
        /// MovimentosDeEstoque, CalculaSaldos, Recalcula and ValidaSaldos all enumerate it
        /// directly.
        /// </summary>
        List<Item> itens;
        /// <summary>
        /// Itens da ficha de estoque
        /// </summary>
        public new List<Item> Itens
        {
            get { return itens; }
            set
            {
                // object.Equals on a List compares references. Assigning a different list with the
                // same contents still notifies, but adding to or removing from the current list
                // does not.
                if (!Equals(itens, value))
                {
                    itens = value;
                    Update(nameof(UltimoCustoMedioDiferenteDeZero));
                    Update(nameof(MovimentosDeEstoque));
                    Update(nameof(Itens));
                }
            }
        }
        /// <summary>
        /// Classe para identificar chaves de ficha de estoque
        /// </summary>
        public class Chave : IEqualityComparer<Chave>
        {
            /// <summary>
            /// Id do local de armazenagem
            /// </summary>
            public int IdLocalDeArmazenagem { get; set; }
            /// <summary>
            /// Id do item de estoque
            /// </summary>
            public int IdItemDeEstoque { get; set; }
            /// <summary>
            /// Id do lote de estoque
            /// </summary>
            public int? IdLote { get; set; }
            /// <summary>
            /// Construtor padrão
            /// </summary>
            public Chave()
            {
            }
            /// <summary>
            /// Construtor da chave de ficha de estoque
            /// </summary>
            /// <param name="idLocalDeArmazenagem">Id do local de armazenagem</param>
            /// <param name="idItemDeEstoque">Id do item de estoque</param>
            /// <param name="idLote">Id do lote de estoque</param>
            public Chave(int idLocalDeArmazenagem, int idItemDeEstoque, int? idLote)
            {
                // Identifies a ficha by location, item and lot. Two keys with the same location
                // and item but different lots, including null against a value, are different
                // fichas.
                IdLocalDeArmazenagem = idLocalDeArmazenagem;
                IdItemDeEstoque = idItemDeEstoque;
                IdLote = idLote;
            }
            /// <summary>
            /// Compara duas chaves de ficha de estoque
            /// </summary>
            /// <param name="x">Primeira chave</param>
            /// <param name="y">Segunda chave</param>
            /// <returns>Verdadeiro caso sejam iguais</returns>
            public bool Equals(Chave x, Chave y)
            {
                // A null IdLote equals only another null IdLote, because lifted == on int? treats
                // null and 0 as different.
                return x.IdLocalDeArmazenagem == y.IdLocalDeArmazenagem && x.IdItemDeEstoque == y.IdItemDeEstoque && x.IdLote == y.IdLote;
            }
            /// <summary>
            /// Gera o código de hash de uma chave de ficha de estoque
            /// </summary>
            /// <param name="chave">Chave</param>
            /// <returns>Código de hash</returns>
            public int GetHashCode(Chave chave)
            {
                // XOR keeps hashes consistent with Equals, because equal keys produce equal
                // hashes. Unequal keys can still collide: (1, 2, null) and (1, 2, 0) both hash to
                // 3, and only Equals tells them apart.
                return chave.IdLote == null ? chave.IdLocalDeArmazenagem ^ chave.IdItemDeEstoque : chave.IdLocalDeArmazenagem ^ chave.IdItemDeEstoque ^ chave.IdLote.Value;
            }
        }
        /// <summary>
        /// Itens de movimento de estoque
        /// </summary>
        public class Item : BasicBO
        {
            /// <summary>
            /// Each Item is one movement line on the card. The movement fields are copied into
            /// MovimentoDeEstoqueBO, while QuantidadeSaldo and ValorSaldo are written by
            /// CalculaSaldos and Recalcula.
            /// </summary>
            int idLocalDeArmazenagem;
            /// <summary>
            /// Id do local de armazenagem
            /// </summary>
            public int IdLocalDeArmazenagem
            {
                get { return idLocalDeArmazenagem; }
                set
                {
                    if (idLocalDeArmazenagem != value)
                    {
                        idLocalDeArmazenagem = value;
                        Update(nameof(IdLocalDeArmazenagem));
                    }
                }
            }
            int idItemDeEstoque;
            /// <summary>
            /// Id do item de estoque
            /// </summary>
            public int IdItemDeEstoque
            {
                get { return idItemDeEstoque; }
                set
                {
                    if (idItemDeEstoque != value)
                    {
                        idItemDeEstoque = value;
                        Update(nameof(IdItemDeEstoque));
                    }
                }
            }
            int? idLote;
            /// <summary>
            /// Id do lote de estoque
            /// </summary>
            public int? IdLote
            {
                get { return idLote; }
                set
                {
                    if (idLote != value)
                    {
                        idLote = value;
                        Update(nameof(IdLote));
                    }
                }
            }
            int idUsuario;
            /// <summary>
            /// Id do usuário
            /// </summary>
            public int IdUsuario
            {
                get { return idUsuario; }
                set
                {
                    if (idUsuario != value)
                    {
                        idUsuario = value;
                        Update(nameof(IdUsuario));
                    }
                }
            }
            string origem;
            /// <summary>
            /// Origem do movimento
            /// </summary>
            public string Origem
            {
                get { return origem; }
                set
                {
                    if (!string.Equals(origem, value, StringComparison.Ordinal))
                    {
                        origem = value;
                        // IsDevolucao is true only when Origem is exactly "RequisicaoDeMateriais"
                        // and Natureza is exactly "ENTRADA". Both setters therefore pass its name
                        // to Update.
                        Update(nameof(IsDevolucao));
                        Update(nameof(Origem));
                    }
                }
            }
            int idOrigem;
            /// <summary>
            /// Id da origem
            /// </summary>
            public int IdOrigem
            {
                get { return idOrigem; }
                set
                {
                    if (idOrigem != value)
                    {
                        idOrigem = value;
                        Update(nameof(IdOrigem));
                    }
                }
            }
            DateTime dataReferencia;
            /// <summary>
            /// Data de referência
            /// </summary>
            public DateTime DataReferencia
            {
                get { return dataReferencia; }
                set
                {
                    if (!DateTime.Equals(dataReferencia, value))
                    {
                        dataReferencia = value;
                        Update(nameof(DataReferencia));
                    }
                }
            }
            DateTime dataEHora;
            /// <summary>
            /// Data e hora
            /// </summary>
            public DateTime DataEHora
            {
                get { return dataEHora; }
                set
                {
                    if (!DateTime.Equals(dataEHora, value))
                    {
                        dataEHora = value;
                        Update(nameof(DataEHora));
                    }
                }
            }
            string natureza;
            /// <summary>
            /// Natureza
            /// </summary>
            public string Natureza
            {
                get { return natureza; }
                set
                {
                    if (!string.Equals(natureza, value, StringComparison.Ordinal))
                    {
                        natureza = value;
                        // Natureza also decides the sign in the balance loops: only the exact text
                        // "ENTRADA" adds, and any other value, including null, subtracts.
                        Update(nameof(IsDevolucao));
                        Update(nameof(Natureza));
                    }
                }
            }
            string historico;
            /// <summary>
            /// Histórico
            /// </summary>
            public string Historico
            {
                get { return historico; }
                set
                {
                    if (!string.Equals(historico, value, StringComparison.Ordinal))
                    {
                        historico = value;
                        Update(nameof(Historico));
                    }
                }
            }
            string numeroDocumento;
            /// <summary>
            /// Número do documento
            /// </summary>
            public string NumeroDocumento
            {
                get { return numeroDocumento; }
                set
                {
                    if (!string.Equals(numeroDocumento, value, StringComparison.Ordinal))
                    {
                        numeroDocumento = value;
                        Update(nameof(NumeroDocumento));
                    }
                }
            }
            int idUnidadeDeMedida;
            /// <summary>
            /// Id da unidade de medida
            /// </summary>
            public int IdUnidadeDeMedida
            {
                get { return idUnidadeDeMedida; }
                set
                {
                    if (idUnidadeDeMedida != value)
                    {
                        idUnidadeDeMedida = value;
                        Update(nameof(IdUnidadeDeMedida));
                    }
                }
            }
            /// <summary>
            /// The Multiplo and NumeroDeVolumes held here are not copied to the built movements.
            /// MovimentosDeEstoque sets both to 1.
            /// </summary>
            decimal multiplo;
            /// <summary>
            /// Múltiplo
            /// </summary>
            public decimal Multiplo
            {
                get { return multiplo; }
                set
                {
                    if (!decimal.Equals(multiplo, value))
                    {
                        multiplo = value;
                        Update(nameof(Multiplo));
                    }
                }
            }
            decimal numeroDeVolumes;
            /// <summary>
            /// Número de volumes
            /// </summary>
            public decimal NumeroDeVolumes
            {
                get { return numeroDeVolumes; }
                set
                {
                    if (!decimal.Equals(numeroDeVolumes, value))
                    {
                        numeroDeVolumes = value;
                        Update(nameof(NumeroDeVolumes));
                    }
                }
            }
            int idUnidadeDeVolume;
            /// <summary>
            /// Id da unidade de volume
            /// </summary>
            public int IdUnidadeDeVolume
            {
                get { return idUnidadeDeVolume; }
                set
                {
                    if (idUnidadeDeVolume != value)
                    {
                        idUnidadeDeVolume = value;
                        Update(nameof(IdUnidadeDeVolume));
                    }
                }
            }
            int? idPesagem;
            /// <summary>
            /// Id da pesagem
            /// </summary>
            public int? IdPesagem
            {
                get { return idPesagem; }
                set
                {
                    if (idPesagem != value)
                    {
                        idPesagem = value;
                        Update(nameof(IdPesagem));
                    }
                }
            }
            /// <summary>
            /// Always a positive amount in the balance loops. Natureza decides whether it is added
            /// to or subtracted from the running quantity.
            /// </summary>
            decimal quantidadeMovimento;
            /// <summary>
            /// Quantidade do movimento
            /// </summary>
            public decimal QuantidadeMovimento
            {
                get { return quantidadeMovimento; }
                set
                {
                    if (!decimal.Equals(quantidadeMovimento, value))
                    {
                        quantidadeMovimento = value;
                        Update(nameof(QuantidadeMovimento));
                    }
                }
            }
            decimal valorMovimento;
            /// <summary>
            /// Valor do movimento
            /// </summary>
            public decimal ValorMovimento
            {
                get { return valorMovimento; }
                set
                {
                    if (!decimal.Equals(valorMovimento, value))
                    {
                        valorMovimento = value;
                        Update(nameof(ValorMovimento));
                    }
                }
            }
            /// <summary>
            /// Running quantity after this item, written by CalculaSaldos and Recalcula rather than
            /// read from the movement.
            /// </summary>
            decimal quantidadeSaldo;
            /// <summary>
            /// Quantidade do saldo
            /// </summary>
            public decimal QuantidadeSaldo
            {
                get { return quantidadeSaldo; }
                set
                {
                    if (!decimal.Equals(quantidadeSaldo, value))
                    {
                        quantidadeSaldo = value;
                        // CustoMedio is ValorSaldo / QuantidadeSaldo rounded to 4 places, or 0
                        // when the quantity balance is 0. For example, value 100 over quantity 3
                        // gives 33.3333.
                        Update(nameof(CustoMedio));
                        Update(nameof(QuantidadeSaldo));
                    }
                }
            }
            decimal valorSaldo;
            /// <summary>
            /// Valor do saldo
            /// </summary>
            public decimal ValorSaldo
            {
                get { return valorSaldo; }
                set
                {
                    if (!decimal.Equals(valorSaldo, value))
                    {
                        valorSaldo = value;
                        // Both balances feed CustoMedio. Recalcula reads it right after setting
                        // them and uses it to price the next exit.
                        Update(nameof(CustoMedio));
                        Update(nameof(ValorSaldo));
                    }
                }
            }
            /// <summary>
            /// Custo Médio
            /// </summary>
            public decimal CustoMedio => QuantidadeSaldo == 0 ? 0 : decimal.Round(ValorSaldo / QuantidadeSaldo, 4);
            /// <summary>
            /// Verifica se o item é uma devolução
            /// </summary>
            public bool IsDevolucao => Origem == "RequisicaoDeMateriais" && Natureza == "ENTRADA";
            /// <summary>
            /// Atualiza o Id do item quando o Id do movimento associado é alterado
            /// </summary>
            public void MovimentoChanged(object sender, PropertyChangedEventArgs e)
            {
                // Attached to a built movement's PropertyChanged in MovimentosDeEstoque. When that
                // movement's Id changes, this item takes the same Id, so an unsaved item (Id <= 0)
                // stops counting as new.
                if (e.PropertyName == nameof(MovimentoDeEstoqueBO.Id))
                {
                    Id = (sender as MovimentoDeEstoqueBO).Id;
                }
            }
            /// <summary>
            /// The value the movement had before recalculation. MovimentosDeEstoque and Recalcula
            /// treat a saved item as changed when ValorMovimento differs from it, and neither of
            /// them updates it.
            /// </summary>
            decimal valorOriginalMovimento;
            /// <summary>
            /// Valor original do movimento
            /// </summary>
            public decimal ValorOriginalMovimento
            {
                get { return valorOriginalMovimento; }
                set
                {
                    if (!decimal.Equals(valorOriginalMovimento, value))
                    {
                        valorOriginalMovimento = value;
                        Update(nameof(ValorOriginalMovimento));
                    }
                }
            }
        }

        /// <summary>
        /// Movimentos de estoque
        /// </summary>
        public List<MovimentoDeEstoqueBO> MovimentosDeEstoque
        {
            get
            {
                // A new list of new movement objects is built on every read. Calling it twice
                // gives two separate sets of movements, and each set is subscribed to the items.
                var movimentosDeEstoque = new List<MovimentoDeEstoqueBO>();
                foreach (Item item in Itens)
                {
                    // Only unsaved items (Id <= 0) or saved items whose value differs from
                    // ValorOriginalMovimento become movements. Saved items that did not change are
                    // left out.
                    if (item.Id <= 0 || item.ValorMovimento != item.ValorOriginalMovimento)
                    {
                        // Location and item ids come from the ficha, and lot and the other details
                        // come from the item. DataEHora is the current time, not the item's
                        // DataEHora, and CustoMedio is the item's balance cost at this point.
                        var movimentoDeEstoque = new MovimentoDeEstoqueBO
                        {
                            CustoMedio = item.CustoMedio,
                            DataEHora = DateTime.Now,
                            DataReferencia = item.DataReferencia,
                            Historico = item.Historico,
                            Id = item.Id,
                            IdItem = IdItemDeEstoque,
                            IdLocal = IdLocalDeArmazenagem,
                            IdOrigem = item.IdOrigem,
                            IdPesagem = item.IdPesagem,
                            IdUnidadeDeMedida = item.IdUnidadeDeMedida,
                            IdUnidadeDeVolume = item.IdUnidadeDeVolume,
                            IdUsuario = item.IdUsuario,
                            Multiplo = 1,
                            Natureza = item.Natureza,
                            NumeroDeVolumes = 1,
                            NumeroDocumento = item.NumeroDocumento,
                            IdLote = item.IdLote,
                            Origem = item.Origem,
                            Quantidade = item.QuantidadeMovimento,
                            Valor = item.ValorMovimento,
                            Repositorio = repositorio
                        };
                        // Lets a later Id change on this movement be copied back into the item
                        // through MovimentoChanged.
                        movimentoDeEstoque.PropertyChanged += item.MovimentoChanged;
                        movimentosDeEstoque.Add(movimentoDeEstoque);
                    }
                }
                return movimentosDeEstoque;
            }
        }

        /// <summary>
        /// Calcula os saldos da ficha de estoque
        /// </summary>
        public void CalculaSaldos()
        {
            // Starts the running balances from the opening quantity and value. Each item then
            // stores the balance after applying itself.
            decimal qtdSaldo = QuantidadeInicial;
            decimal vlrSaldo = ValorInicial;
            // Sorts by date, then by Natureza text, then by Id, and assigns a new list, so the
            // Itens setter notifies and any earlier reference to the old list keeps the old order.
            Itens = Itens.OrderBy(i => i.DataReferencia).ThenBy(i => i.Natureza).ThenBy(i => i.Id).ToList();
            foreach (Item item in Itens)
            {
                // Trace: an opening of 10 units and 100 in value, then an ENTRADA of 5 units worth
                // 60, gives 15 and 160. A following exit of 3 units worth 30 gives 12 and 130.
                item.QuantidadeSaldo = qtdSaldo + (item.Natureza == "ENTRADA" ? item.QuantidadeMovimento : -item.QuantidadeMovimento);
                item.ValorSaldo = vlrSaldo + (item.Natureza == "ENTRADA" ? item.ValorMovimento : -item.ValorMovimento);
                qtdSaldo = item.QuantidadeSaldo;
                vlrSaldo = item.ValorSaldo;
            }
        }

        /// <summary>
        /// Recalcula as quantidades, valores e custos médios
        /// </summary>
        /// <returns>Lista de eventos de alteração dos valores de saída</returns>
        public List<EventoBO> Recalcula()
        {
            // Unlike CalculaSaldos, this also reprices some exits, checks for negative balances,
            // and collects change events. It also starts from CustoMedioInicial to price the first
            // exit.
            List<EventoBO> eventosDeValorAlterado = new List<EventoBO>();
            decimal qtdSaldo = QuantidadeInicial;
            decimal vlrSaldo = ValorInicial;
            decimal cstMedio = CustoMedioInicial;
            // An Id of 0 sorts as int.MaxValue, so items not yet saved come after saved items with
            // the same date and Natureza. Negative Ids are not remapped and sort first.
            Itens = Itens.OrderBy(i => i.DataReferencia).ThenBy(i => i.Natureza).ThenBy(i => i.Id == 0 ? int.MaxValue : i.Id).ToList();
            // Origins whose exits are valued at the card's running average cost, not at their own
            // ValorMovimento. The names must match Origem exactly, including spaces and case.
            List<string> origensQueUsamOCmDaFichaDeEstoque = new List<string>
            {
                "AplicacaoDeInsumos",
                "AbastecimentoDeCombustivel",
                "Apontamento de OS",
                "Item de Pedido de Venda",
                "Consumo de rações da pecuária",
				"ConsumoDeRacao"
            };
            foreach (Item item in Itens)
            {
                item.QuantidadeSaldo = qtdSaldo + (item.Natureza == "ENTRADA" ? item.QuantidadeMovimento : -item.QuantidadeMovimento);
                // Entries and exits from other origins keep their own value. A listed exit costs
                // quantity times the previous average cost, rounded to 2 places. When it takes the
                // quantity balance to exactly 0, it takes the whole remaining value instead, so no
                // rounding cents are left behind.
                item.ValorMovimento = item.Natureza == "ENTRADA" || !origensQueUsamOCmDaFichaDeEstoque.Contains(item.Origem) ? item.ValorMovimento :
                                      item.QuantidadeSaldo == 0 ? vlrSaldo : decimal.Round(item.QuantidadeMovimento * cstMedio, 2);
                // Trace: a balance of 3 units worth 10 (cost 3.3333). An exit of 1 costs 3.33,
                // leaving 2 worth 6.67. An exit of the last 2 units costs exactly 6.67, leaving 0.
                item.ValorSaldo = vlrSaldo + (item.Natureza == "ENTRADA" ? item.ValorMovimento : -item.ValorMovimento);
                qtdSaldo = item.QuantidadeSaldo;
                vlrSaldo = item.ValorSaldo;
                // The cost carried forward is this item's balance cost. After the quantity balance
                // reaches 0 it becomes 0, so listed exits are priced at 0 until an entry restores
                // the balance.
                cstMedio = item.CustoMedio;
                // The loop throws at the first negative balance. Items already walked keep their
                // new balances and values, Itens stays reordered, and the events gathered so far
                // are lost.
                if (item.QuantidadeSaldo < 0 && !IsPermitirEstoqueNegativo)
                {
                    throw new Exception($"Quantidade insuficiente de {ItemDeEstoque.Nome} em {LocalDeArmazenagem.Nome} no dia {item.DataReferencia:dd/MM/yyyy}!");
                }
                if (item.ValorSaldo < 0 && !IsPermitirEstoqueNegativo)
                {
                    throw new Exception($"Valor insuficiente de {ItemDeEstoque.Nome} em {LocalDeArmazenagem.Nome} no dia {item.DataReferencia:dd/MM/yyyy}!");
                }
                // Only saved items whose value now differs from the original produce an event.
                // Because ValorOriginalMovimento is not updated here, calling Recalcula again on
                // the same items reports the same change again.
                if (item.Id > 0 && item.ValorMovimento != item.ValorOriginalMovimento)
                {
                    var valorDeSaidaDeEstoqueAlterado = new ValorDeSaidaDeEstoqueAlterado
                    {
                        IdMovimento = item.Id,
                        IdOrigem = item.IdOrigem,
                        Origem = item.Origem,
                        Quantidade = item.QuantidadeMovimento,
                        NovoValor = item.ValorMovimento,
                        ValorOriginal = item.ValorOriginalMovimento
                    };
                    // Looks up the session user once for each changed item, and records that
                    // user's Id on the event.
                    UsuarioBO usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();
                    EventoBO evento = new EventoBO
                    {
                        Classe = nameof(ValorDeSaidaDeEstoqueAlterado),
                        Dados = JsonConvert.SerializeObject(valorDeSaidaDeEstoqueAlterado),
                        DataEHoraDaCriacao = DateTime.Now,
                        IdOrigem = item.Id,
                        IdUsuario = usuario.Id,
                        Origem = nameof(MovimentoDeEstoqueBO),
                        Repositorio = Repositorio
                    };
                    // The events are returned to the caller but not persisted here. The payload is
                    // the JSON of the old and new values, keyed by the movement Id.
                    eventosDeValorAlterado.Add(evento);
                }
            }
            return eventosDeValorAlterado;
        }

        /// <summary>
        /// Valida os saldos da ficha de estoque
        /// </summary>
        public void ValidaSaldos()
        {
            // Checks the balances already stored on the items without recalculating them, so
            // CalculaSaldos or Recalcula has to run first for the result to be current.
            if (IsPermitirEstoqueNegativo) { return; }
            // Every item is checked for a negative quantity before any item is checked for a
            // negative value. A quantity error on a later date is therefore reported ahead of a
            // value error on an earlier date.
            Item item = Itens.FirstOrDefault(i => i.QuantidadeSaldo < 0);
            if (item != null)
            {
                throw new Exception($"Quantidade insuficiente de {ItemDeEstoque.Nome} em {LocalDeArmazenagem.Nome} no dia {item.DataReferencia:dd/MM/yyyy}!");
            }
            item = Itens.FirstOrDefault(i => i.ValorSaldo < 0);
            if (item != null)
            {
                throw new Exception($"Valor insuficiente de {ItemDeEstoque.Nome} em {LocalDeArmazenagem.Nome} no dia {item.DataReferencia:dd/MM/yyyy}!");
            }
        }

        /// <summary>
        /// Recupera um item da origem informada
        /// </summary>
        /// <param name="origem">Origem do item almejado</param>
        /// <returns>Item da ficha de estoque</returns>
        public Item RecuperaItem(string origem, int idOrigem)
        {
            // Returns the first item that matches both origin and origin id exactly, or null when
            // none does.
            return Itens.FirstOrDefault(i => i.Origem == origem && i.IdOrigem == idOrigem);
        }

        /// <summary>
        /// Remove o item da origem informada
        /// </summary>
        /// <param name="origem">Origem do item a ser removido</param>
        public void RemoveItem(string origem, int idOrigem)
        {
            // Removes only the first match and does nothing when there is none. The balances of
            // the remaining items are not recalculated here.
            Item item = Itens.FirstOrDefault(i => i.Origem == origem && i.IdOrigem == idOrigem);
            if (item != null)
            {
                Itens.Remove(item);
            }
        }

        /// <summary>
        /// Remove o item informado
        /// </summary>
        /// <param name="item">Item a ser removido</param>
        public void RemoveItem(Item item)
        {
            // List.Remove drops the first element it finds equal, and does nothing when none is
            // found. The balances are not recalculated, so CalculaSaldos or Recalcula has to
            // follow.
            Itens.Remove(item);
        }
    }
}
