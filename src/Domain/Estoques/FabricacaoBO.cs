/*
 * Models one manufacturing record: a product quantity placed in a storage location and optional
 * lot, made from a list of raw material entries. Setters store ids, raise change notifications and
 * clear the matching cached objects, which getters reload from the repository on next use.
 * Atualiza copies a DTO into the record and rebuilds the raw materials, each subscribed to this
 * object's PropertyChanged so Id and Repositorio changes reach it. CriaMovimentosDeEstoque turns
 * the raw materials into valued exit movements plus one product entry, and Contabiliza turns that
 * list into a balanced accounting entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Infra;

namespace Domain.Estoques
{
    /// <summary>
    /// The int ids are the stored state; the BO properties below are caches derived from them and
    /// rebuilt when an id changes.
    /// </summary>
    public class FabricacaoBO : BasicBO
    {
        private int idProduto;
        private int idLocalDeArmazenagemDoProduto;
        private int? idLoteDeProduto;
        private DateTime data;
        private decimal quantidadeDeProduto;
        private ItemDeEstoqueBO produto;
        private LocalDeArmazenagemBO localDeArmazenagemDoProduto;
        private AnoAgricolaBO anoAgricola;
        private LoteDeEstoqueBO loteDeProduto;
        private string numeroProducao;

        public DateTime Data
        {
            get => data;
            set
            {
                if (!DateTime.Equals(data, value))
                {
                    data = value;
                    // The agricultural year is looked up by date, so a new date also notifies
                    // AnoAgricola and drops the cached year.
                    OnPropertyChanged(Propriedades.AnoAgricola);
                    OnPropertyChanged(Propriedades.Data);
                    anoAgricola = null;
                }
            }
        }

        public string NumeroProducao
        {
            get => numeroProducao;
            set
            {
                if (!string.Equals(numeroProducao, value, StringComparison.Ordinal))
                {
                    numeroProducao = value;
                    OnPropertyChanged(Propriedades.NumeroProducao);
                }
            }
        }

        public int IdProduto
        {
            get => idProduto;
            set
            {
                if (!idProduto.Equals(value))
                {
                    idProduto = value;
                    OnPropertyChanged(Propriedades.Produto);
                    OnPropertyChanged(Propriedades.IdProduto);
                    // Clearing the cache makes the next read of Produto load the item for the new
                    // id instead of returning the old one.
                    produto = null;
                }
            }
        }


        public int IdLocalDeArmazenagemDoProduto
        {
            get => idLocalDeArmazenagemDoProduto;
            set
            {
                if (!idLocalDeArmazenagemDoProduto.Equals(value))
                {
                    idLocalDeArmazenagemDoProduto = value;
                    OnPropertyChanged(Propriedades.LocalDeArmazenagemDoProduto);
                    OnPropertyChanged(Propriedades.IdLocalDeArmazenagemDoProduto);
                    // Same pattern as IdProduto: notify the derived property, then drop its cache
                    // so it reloads for the new id.
                    localDeArmazenagemDoProduto = null;
                }
            }
        }

        public int? IdLoteDeProduto
        {
            get => idLoteDeProduto;
            set
            {
                if (!Nullable.Equals(idLoteDeProduto, value))
                {
                    idLoteDeProduto = value;
                    OnPropertyChanged(Propriedades.LoteDeProduto);
                    OnPropertyChanged(Propriedades.IdLoteDeProduto);
                    // A null id is a valid value meaning no lot; Nullable.Equals treats two nulls
                    // as equal, so null to null raises nothing.
                    loteDeProduto = null;
                }
            }
        }

        public decimal QuantidadeDeProduto
        {
            get => quantidadeDeProduto;
            set
            {
                if (!decimal.Equals(quantidadeDeProduto, value))
                {
                    quantidadeDeProduto = value;
                    OnPropertyChanged(Propriedades.QuantidadeDeProduto);
                }
            }
        }

        public ItemDeEstoqueBO Produto
        {
            get
            {
                if (produto != null)
                {
                    return produto;
                }

                // Lazy load: the repository is queried only on the first read after the cache was
                // cleared, and a missing item throws instead of caching null.
                produto = repositorio.ItensDeEstoque.Consulta(idProduto);
                if (produto == null)
                {
                    throw new Exception("Produto não cadastrado!");
                }

                // Only fills in a repository when the loaded object has none, so one it already
                // carries is kept.
                produto.Repositorio = produto.Repositorio ?? repositorio;

                return produto;
            }
        }

        public LocalDeArmazenagemBO LocalDeArmazenagemDoProduto
        {
            get
            {
                if (localDeArmazenagemDoProduto != null)
                {
                    return localDeArmazenagemDoProduto;
                }

                localDeArmazenagemDoProduto = repositorio.LocaisDeArmazenagem.ConsultaLocal(IdLocalDeArmazenagemDoProduto);
                if (localDeArmazenagemDoProduto == null)
                {
                    throw new Exception("Local de armazenagem do produto não cadastrado!");
                }

                localDeArmazenagemDoProduto.Repositorio = localDeArmazenagemDoProduto.Repositorio ?? repositorio;

                return localDeArmazenagemDoProduto;
            }
        }

        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (anoAgricola != null)
                {
                    return anoAgricola;
                }

                // Looks up the year that contains the record's date; a date outside every
                // registered year throws here.
                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(data);
                if (anoAgricola == null)
                {
                    throw new Exception("Ano não cadastrado!");
                }

                anoAgricola.Repositorio = anoAgricola.Repositorio ?? repositorio;

                return anoAgricola;
            }
        }

        public LoteDeEstoqueBO LoteDeProduto
        {
            get
            {
                if (loteDeProduto != null)
                {
                    return loteDeProduto;
                }

                // Without a lot id the product simply has no lot, so null is returned rather than
                // an exception.
                if (!idLoteDeProduto.HasValue)
                {
                    return null;
                }

                loteDeProduto = repositorio.LotesDeEstoque.ConsultaLote(idLoteDeProduto.Value);
                loteDeProduto.Repositorio = loteDeProduto.Repositorio ?? repositorio;

                return loteDeProduto;
            }
        }

        /// <summary>
        /// Entries added straight to this list skip the linking done by AdicionaMateriaPrima: no
        /// IdFabricacao, repository or change subscription.
        /// </summary>
        public List<MateriaPrimaBO> MateriasPrimas { get; } = new List<MateriaPrimaBO>();

        public void AdicionaMateriaPrima(MateriaPrimaBO materiaPrima)
        {
            MateriasPrimas.Add(materiaPrima);

            // Links the entry to the current Id; if the Id is set later, FabricacaoChanged updates
            // it through the subscription below.
            materiaPrima.IdFabricacao = Id;
            materiaPrima.Repositorio = repositorio;

            // Adding the same object twice gives two list entries and two subscriptions.
            PropertyChanged += materiaPrima.FabricacaoChanged;
        }

        public void AdicionaMateriasPrimas(IEnumerable<MateriaPrimaBO> materiasPrimasAAdicionar)
        {
            foreach (var materiaPrima in materiasPrimasAAdicionar)
            {
                AdicionaMateriaPrima(materiaPrima);
            }
        }

        public void RemoveMateriaPrima(MateriaPrimaBO materiaPrima)
        {
            // Unsubscribing first means a removed entry no longer follows this record's Id or
            // repository.
            PropertyChanged -= materiaPrima.FabricacaoChanged;

            MateriasPrimas.Remove(materiaPrima);
        }

        public void RemoveMateriasPrimas()
        {
            // ToList takes a snapshot because RemoveMateriaPrima changes the list; looping over
            // the live list would throw InvalidOperationException.
            foreach (var materiaPrima in MateriasPrimas.ToList())
            {
                RemoveMateriaPrima(materiaPrima);
            }
        }

        /// <summary>
        /// Goes through the property setters, so notifications fire and caches are cleared only for
        /// values that really changed.
        /// </summary>
        public void Atualiza(FabricacaoDTO fabricacaoDTO)
        {
            Data = fabricacaoDTO.Data;
            NumeroProducao = fabricacaoDTO.NumeroProducao;
            // The DTO's product must carry a location and an item; only the lot may be null, which
            // leaves the record without a lot.
            IdLocalDeArmazenagemDoProduto = fabricacaoDTO.Produto.LocalDeArmazenagem.Id;
            IdProduto = fabricacaoDTO.Produto.ItemDeEstoque.Id;
            IdLoteDeProduto = fabricacaoDTO.Produto.Lote?.Id;
            QuantidadeDeProduto = fabricacaoDTO.Produto.Quantidade;
            TimeStamp = fabricacaoDTO.TimeStamp;

            // Raw materials are replaced, not merged: every old entry is unsubscribed and dropped
            // before the DTO's list is rebuilt.
            RemoveMateriasPrimas();

            foreach (var materiaPrimaDto in fabricacaoDTO.MateriasPrimas)
            {
                var materiaPrima = new MateriaPrimaBO
                {
                    Id = materiaPrimaDto.Id,
                    IdFabricacao = materiaPrimaDto.IdFabricacao,
                    IdItemDeEstoque = materiaPrimaDto.ItemDeEstoque.Id,
                    IdLocalDeArmazenagem = materiaPrimaDto.LocalDeArmazenagem.Id,
                    IdLote = materiaPrimaDto.Lote?.Id,
                    Quantidade = materiaPrimaDto.Quantidade
                };

                // The IdFabricacao copied from the DTO is overwritten here with this record's Id
                // by AdicionaMateriaPrima.
                AdicionaMateriaPrima(materiaPrima);
            }
        }

        public List<MovimentoDeEstoqueBO> CriaMovimentosDeEstoque()
        {
            // One location, item and lot key per raw material, used to fetch all balances at the
            // record's date in a single query.
            var locaisItensLotes = MateriasPrimas
                .Select(m => new LocalItemLoteDTO
                {
                    IdLocal = m.IdLocalDeArmazenagem,
                    IdItem = m.IdItemDeEstoque,
                    IdLote = m.Lote?.Id
                }).ToList();

            // ToDictionary throws if the query returns two balances with the same location, item
            // and lot.
            var saldos = repositorio.SaldosDeEstoque
                .ListaSaldos(locaisItensLotes, data)
                .ToDictionary(
                    s => new Tripla<int, int, int?>(s.IdLocal, s.IdItem, s.IdLote),
                    s => s);

            var movimentosDeEstoque = new List<MovimentoDeEstoqueBO>();

            foreach (var materiaPrima in MateriasPrimas)
            {
                var chave = new Tripla<int, int, int?>(
                    materiaPrima.IdLocalDeArmazenagem,
                    materiaPrima.IdItemDeEstoque,
                    materiaPrima.Lote?.Id);
                // A raw material with no balance row falls back to a new SaldoDeEstoqueBO, so its
                // cost and value come from that object's defaults.
                var saldo = saldos.ContainsKey(chave) ? saldos[chave] : new SaldoDeEstoqueBO();

                // Each exit moves the raw material quantity with multiple 1 in the item's own
                // unit; the history text describes the product made, so every exit shares it.
                var movimento = new MovimentoDeEstoqueBO
                {
                    CustoMedio = saldo.CustoMedio,
                    DataEHora = DateTime.Now,
                    DataReferencia = Data,
                    Historico =
                        $"FABRICAÇÃO DE {QuantidadeDeProduto:#,##0.00} {Produto.Unidade.Abreviatura} DE {Produto.Nome}, " +
                        $"DESTINO {LocalDeArmazenagemDoProduto.Nome}",
                    IdItem = materiaPrima.IdItemDeEstoque,
                    IdLocal = materiaPrima.IdLocalDeArmazenagem,
                    IdOrigem = Id,
                    IdUnidadeDeMedida = materiaPrima.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = materiaPrima.ItemDeEstoque.IdUnidade,
                    IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                    Multiplo = 1,
                    Natureza = "SAIDA",
                    NumeroDeVolumes = materiaPrima.Quantidade,
                    IdLote = materiaPrima.Lote?.Id,
                    Origem = "Fabricação",
                    Quantidade = materiaPrima.Quantidade,
                    Repositorio = repositorio
                };

                // Taking the whole balance uses its book value so no rounding remainder is left;
                // otherwise quantity times average cost, rounded to cents. Example: balance 10
                // units worth 100.01 at 10.001 each; taking 10 gives 100.01, taking 4 gives
                // round(40.004) = 40.00.
                movimento.Valor = movimento.Quantidade == saldo.Quantidade
                    ? saldo.Valor
                    : decimal.Round(materiaPrima.Quantidade * movimento.CustoMedio, 2);

                movimentosDeEstoque.Add(movimento);
            }

            // First throws InvalidOperationException when there are no raw materials, so at least
            // one is required.
            var primeiroMovimentoSaida = movimentosDeEstoque.First();
            var quantidadeTotalDeEntrada = QuantidadeDeProduto;
            var movimentoEntrada = new MovimentoDeEstoqueBO
            {
                CustoMedio = decimal.Round(movimentosDeEstoque.Sum(m => m.Valor) / QuantidadeDeProduto, 4),
                DataEHora = DateTime.Now,
                DataReferencia = Data,
                Historico = primeiroMovimentoSaida.Historico,
                IdItem = IdProduto,
                IdLocal = IdLocalDeArmazenagemDoProduto,
                IdOrigem = Id,
                IdUnidadeDeMedida = Produto.IdUnidade,
                IdUnidadeDeVolume = Produto.IdUnidade,
                IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Multiplo = 1,
                Natureza = "ENTRADA",
                NumeroDeVolumes = quantidadeTotalDeEntrada,
                IdLote = LoteDeProduto?.Id,
                Origem = "Fabricação",
                Quantidade = quantidadeTotalDeEntrada,
                Repositorio = repositorio,
                Valor = movimentosDeEstoque.Sum(m => m.Valor)
            };

            // The entry goes last, so the result is the exits in raw material order followed by a
            // single entry.
            movimentosDeEstoque.Add(movimentoEntrada);

            return movimentosDeEstoque;
        }

        /// <summary>
        /// Expects a list shaped like CriaMovimentosDeEstoque's output; with no ENTRADA movement,
        /// reading its Historico throws NullReferenceException.
        /// </summary>
        public LancamentoContabilBO Contabiliza(IEnumerable<MovimentoDeEstoqueBO> movimentosDeEstoque)
        {
            var movimentosDeSaida = movimentosDeEstoque.Where(m => m.Natureza == "SAIDA").ToList();
            var movimentoDeEntrada = movimentosDeEstoque.FirstOrDefault(m => m.Natureza == "ENTRADA");

            // The company comes from the product's storage location and the year from the record's
            // date; either lookup throws if not registered.
            var lancamentoContabil = new LancamentoContabilBO
            {
                IdOrigem = Id,
                Origem = "Fabricação",
                DataReferencia = Data,
                Historico = movimentoDeEntrada.Historico,
                IdAnoAgricola = AnoAgricola.Id,
                IdEmpresa = LocalDeArmazenagemDoProduto.IdEmpresa,
                NumeroDocumento = $"Fabricação {Id}",
                Repositorio = repositorio,
                Valor = movimentoDeEntrada.Valor
            };

            foreach (var movimento in movimentosDeSaida)
            {
                // One credit per exit on its item's stock group account; two exits in the same
                // group become two separate credits.
                var nova = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = movimento.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    ValorCredito = movimento.Valor
                };

                lancamentoContabil.AdicionaPartida(nova);
            }

            // A single debit on the product's group account for the entry value, which equals the
            // sum of the credits above.
            var debito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = movimentoDeEntrada.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                ValorDebito = movimentoDeEntrada.Valor
            };

            lancamentoContabil.AdicionaPartida(debito);

            // Checked before returning, so callers only receive an entry that passed Valida.
            lancamentoContabil.Valida();

            return lancamentoContabil;
        }

        /// <summary>
        /// One raw material consumed by the record: ids are the stored state and the item, location
        /// and lot are lazily loaded caches, as in the outer class.
        /// </summary>
        public class MateriaPrimaBO : BasicBO
        {
            private int idItemDeEstoque;
            private int idLocalDeArmazenagem;
            private int? idLote;
            private int idFabricacao;
            private decimal quantidade;
            private ItemDeEstoqueBO itemDeEstoque;
            private LocalDeArmazenagemBO localDeArmazenagem;
            private LoteDeEstoqueBO lote;
            private decimal rendimento;

            /// <summary>
            /// Set by the owning record when added and kept in step by FabricacaoChanged.
            /// </summary>
            public int IdFabricacao
            {
                get => idFabricacao;
                set
                {
                    if (!idFabricacao.Equals(value))
                    {
                        idFabricacao = value;
                        OnPropertyChanged(Propriedades.IdFabricacao);
                    }
                }
            }

            public int IdLocalDeArmazenagem
            {
                get => idLocalDeArmazenagem;
                set
                {
                    if (!idLocalDeArmazenagem.Equals(value))
                    {
                        idLocalDeArmazenagem = value;
                        OnPropertyChanged(Propriedades.LocalDeArmazenagem);
                        OnPropertyChanged(Propriedades.IdLocalDeArmazenagem);
                        localDeArmazenagem = null;
                    }
                }
            }

            public int IdItemDeEstoque
            {
                get => idItemDeEstoque;
                set
                {
                    if (!idItemDeEstoque.Equals(value))
                    {
                        idItemDeEstoque = value;
                        OnPropertyChanged(Propriedades.ItemDeEstoque);
                        OnPropertyChanged(Propriedades.LocalDeArmazenagem);
                        OnPropertyChanged(Propriedades.IdItemDeEstoque);
                        itemDeEstoque = null;
                    }
                }
            }

            public int? IdLote
            {
                get => idLote;
                set
                {
                    if (!Nullable.Equals(idLote, value))
                    {
                        idLote = value;
                        OnPropertyChanged(Propriedades.Lote);
                        OnPropertyChanged(Propriedades.IdLote);
                        lote = null;
                    }
                }
            }

            public decimal Quantidade
            {
                get => quantidade;
                set
                {
                    if (!decimal.Equals(quantidade, value))
                    {
                        quantidade = value;
                        OnPropertyChanged(Propriedades.Quantidade);
                    }
                }
            }

            public decimal Rendimento
            {
                get => rendimento;
                set
                {
                    if (!decimal.Equals(rendimento, value))
                    {
                        rendimento = value;
                        OnPropertyChanged(Propriedades.Rendimento);
                    }
                }
            }

            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (itemDeEstoque != null)
                    {
                        return itemDeEstoque;
                    }

                    // Loads the item on first read after an id change; a missing item throws
                    // rather than caching null.
                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItemDeEstoque);
                    if (itemDeEstoque == null)
                    {
                        throw new Exception("Item de estoque não cadastrado!");
                    }

                    itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;

                    return itemDeEstoque;
                }
            }

            public LocalDeArmazenagemBO LocalDeArmazenagem
            {
                get
                {
                    if (localDeArmazenagem != null)
                    {
                        return localDeArmazenagem;
                    }

                    localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(idLocalDeArmazenagem);
                    if (localDeArmazenagem == null)
                    {
                        // Building this message reads ItemDeEstoque, which may itself throw the
                        // item's own message if the item is missing too.
                        throw new Exception($"Local de armazenagem de {ItemDeEstoque.Nome} não cadastrado!");
                    }

                    localDeArmazenagem.Repositorio = localDeArmazenagem.Repositorio ?? repositorio;

                    return localDeArmazenagem;
                }
            }

            public LoteDeEstoqueBO Lote
            {
                get
                {
                    if (lote != null)
                    {
                        return lote;
                    }

                    // No lot id means the raw material is taken from stock without a lot, and null
                    // is returned.
                    if (!idLote.HasValue)
                    {
                        return null;
                    }

                    lote = repositorio.LotesDeEstoque.ConsultaLote(idLote.Value);
                    lote.Repositorio = lote.Repositorio ?? repositorio;

                    return lote;
                }
            }

            /// <summary>
            /// Event handler for the owning record: a new Id becomes IdFabricacao and a new
            /// repository replaces this entry's own; every other property name is ignored.
            /// </summary>
            public void FabricacaoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        // The cast assumes the sender is a FabricacaoBO, which holds because only
                        // AdicionaMateriaPrima subscribes this handler.
                        IdFabricacao = (sender as FabricacaoBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as FabricacaoBO).Repositorio;
                        break;
                }
            }
        }
    }
}
