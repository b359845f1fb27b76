/*
 * Holds a quotation map: a creation date, a title, an optional requisition id, a list of
 * FornecedorBO suppliers and a list of CotacaoBO rows, each row carrying PrecoBO prices. Atualiza
 * rebuilds both lists from a MapaDeCotacoesDTO and adds one price per supplier to every row, in
 * supplier-list order, so a price's index in Precos matches its supplier's index in Fornecedores.
 * GeraOrdemDeCompra relies on that alignment when it builds an OrdemDeCompraDTO for one supplier.
 * Suppliers and rows subscribe to the map's PropertyChanged through MapaChanged to follow its Id
 * and Repositorio, and related records load lazily from repositorio and stay cached until their id
 * changes.
 */
using Domain.Estoques;
using Domain.Financeiro;
using DataTransfer.DTO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Compras
{
    /// <summary>
    /// References resolved from an id are cached in private fields and reset whenever that id
    /// changes, so the next read queries repositorio again.
    /// </summary>
    public class MapaDeCotacoesBO : BasicBO
    {
        /// <summary>
        /// Key for Requisicao; null means the map has no requisition, and Requisicao then returns
        /// null without querying anything.
        /// </summary>
        private int? _idRequisicao;
        /// <summary>
        /// Filled by the Requisicao getter and cleared by the IdRequisicao setter.
        /// </summary>
        private RequisicaoDeCompraBO _requisicao;
        private DateTime _dataDeCriacao;
        private string _titulo;

        public DateTime DataDeCriacao
        {
            get
            {
                return _dataDeCriacao;
            }
            set
            {
                // The early return keeps NotifyPropertyChanged from firing when the value is
                // unchanged; the setters of all four classes here follow the same pattern, so
                // reapplying identical values through Atualiza raises no events for these
                // properties.
                if (DateTime.Equals(_dataDeCriacao, value))
                {
                    return;
                }

                _dataDeCriacao = value;
                NotifyPropertyChanged(NomesDePropriedades.DataDeCriacao);
            }
        }

        public string Titulo
        {
            get
            {
                return _titulo;
            }
            set
            {
                // The static string.Equals compares ordinally and treats two nulls as equal, so
                // assigning null over null is a no-op.
                if (string.Equals(_titulo, value))
                {
                    return;
                }

                _titulo = value;
                NotifyPropertyChanged(NomesDePropriedades.Titulo);
            }
        }

        public int? IdRequisicao
        {
            get
            {
                return _idRequisicao;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the values, so
                // only a real change of id gets past this check.
                if (Nullable.Equals(_idRequisicao, value))
                {
                    return;
                }

                _idRequisicao = value;
                // Requisicao is derived from the id, so listeners bound to either property are
                // told that both may now differ.
                NotifyPropertyChanged(NomesDePropriedades.Requisicao);
                NotifyPropertyChanged(NomesDePropriedades.IdRequisicao);

                // Dropping the cached object makes the next Requisicao read query repositorio with
                // the new id; without it the previous requisition would keep being returned.
                _requisicao = null;
            }
        }

        /// <summary>
        /// Resolves in three steps: a cached object is returned as is, a null id gives null, and
        /// otherwise repositorio is queried and the result cached. A missing record throws instead
        /// of returning null, so null from here always means the map has no requisition id.
        /// </summary>
        public RequisicaoDeCompraBO Requisicao
        {
            get
            {
                if (_requisicao != null)
                {
                    return _requisicao;
                }

                if (!_idRequisicao.HasValue)
                {
                    return null;
                }

                _requisicao = repositorio.RequisicoesDeCompras.ConsultaRequisicao(_idRequisicao.Value);

                if (_requisicao == null)
                {
                    throw new Exception(string.Format("Requisição {0} não encontrada!", _idRequisicao));
                }

                // The loaded object gets this map's repositorio only when it has none of its own.
                _requisicao.Repositorio = _requisicao.Repositorio ?? repositorio;

                return _requisicao;
            }
        }

        /// <summary>
        /// Order matters here: GeraOrdemDeCompra uses a supplier's index in this list as the index
        /// into every CotacaoBO.Precos.
        /// </summary>
        public List<FornecedorBO> Fornecedores { get; } = new List<FornecedorBO>();

        public List<CotacaoBO> Cotacoes { get; } = new List<CotacaoBO>();

        /// <summary>
        /// Besides storing the supplier, hands it this map's current repositorio and attaches its
        /// MapaChanged to this map's PropertyChanged, so a later Id or Repositorio change on the
        /// map can reach it. Adding the same instance twice attaches its handler twice.
        /// </summary>
        public void AdicionaFornecedor(FornecedorBO fornecedor)
        {
            Fornecedores.Add(fornecedor);

            fornecedor.Repositorio = repositorio;

            this.PropertyChanged += fornecedor.MapaChanged;
        }

        /// <summary>
        /// Adds in enumeration order, which fixes each supplier's position for the price lookups in
        /// GeraOrdemDeCompra.
        /// </summary>
        public void AdicionaFornecedores(IEnumerable<FornecedorBO> fornecedores)
        {
            foreach (var fornecedor in fornecedores)
            {
                AdicionaFornecedor(fornecedor);
            }
        }

        /// <summary>
        /// Same wiring as AdicionaFornecedor: the row shares the map's repositorio and follows its
        /// Id and Repositorio changes through CotacaoBO.MapaChanged.
        /// </summary>
        public void AdicionaCotacao(CotacaoBO cotacao)
        {
            Cotacoes.Add(cotacao);

            cotacao.Repositorio = repositorio;

            this.PropertyChanged += cotacao.MapaChanged;
        }

        public void AdicionaCotacoes(IEnumerable<CotacaoBO> cotacoes)
        {
            foreach (var cotacao in cotacoes)
            {
                AdicionaCotacao(cotacao);
            }
        }

        /// <summary>
        /// Replaces the scalar fields and both lists with the DTO's contents. Scalars go through
        /// the setters, so notifications fire only for values that differ; the lists are rebuilt
        /// from new objects rather than merged with the existing ones.
        /// </summary>
        public void Atualiza(MapaDeCotacoesDTO mapaDTO)
        {
            this.DataDeCriacao = mapaDTO.DataDeCriacao;
            // A DTO without Requisicao sets IdRequisicao to null, which also drops any cached
            // requisition.
            this.IdRequisicao = mapaDTO.Requisicao?.Id;
            this.TimeStamp = mapaDTO.TimeStamp;
            this.Titulo = mapaDTO.Titulo;

            // The list is emptied before refilling, so repeated calls do not accumulate suppliers.
            Fornecedores.Clear();

            foreach (var fornecedorDTO in mapaDTO.Fornecedores)
            {
                // IdMapa takes this map's Id as it is now; when the map later raises an Id change,
                // MapaChanged copies the new value in.
                var fornecedorBO = new FornecedorBO
                {
                    IdFornecedor = fornecedorDTO.IdFornecedor,
                    IdMapa = Id,
                    NomeDoContato = fornecedorDTO.NomeDoContato,
                    Sequencia = fornecedorDTO.Sequencia
                };

                AdicionaFornecedor(fornecedorBO);
            }

            // Emptied for the same reason as Fornecedores above; each rebuilt row gets a fresh
            // Precos list.
            Cotacoes.Clear();

            foreach (var cotacaoDTO in mapaDTO.Cotacoes)
            {
                // Row ids come from the DTO, and the prices built below point back to the row
                // through IdCotacao set to the same cotacaoDTO.Id.
                var cotacaoBO = new CotacaoBO
                {
                    Discriminacao = cotacaoDTO.Discriminacao,
                    Id = cotacaoDTO.Id,
                    IdItemDeEstoque = cotacaoDTO.IdItemDeEstoque,
                    IdItemDeRequisicao = cotacaoDTO.IdItemDeRequisicao,
                    IdMapa = Id,
                    IdUnidadeDeMedida = cotacaoDTO.IdUnidadeDeMedida,
                    Quantidade = cotacaoDTO.Quantidade
                };

                AdicionaCotacao(cotacaoBO);

                // The inner loop walks the same supplier sequence as the loop above, so the n-th
                // price added to a row belongs to the n-th supplier in Fornecedores. The values
                // themselves are read from cotacaoDTO.Precos at Sequencia - 1, treating Sequencia
                // as 1-based: a supplier with Sequencia 3 reads Precos[2]. A Sequencia of 0, or
                // one above the DTO's price count, makes that index throw. An empty supplier list
                // leaves every row without prices.
                foreach (var fornecedorDTO in mapaDTO.Fornecedores)
                {
                    var precoBO = new PrecoBO
                    {
                        IdCotacao = cotacaoDTO.Id,
                        IdFornecedor = fornecedorDTO.IdFornecedor,
                        ValorUnitario = cotacaoDTO.Precos[fornecedorDTO.Sequencia - 1].ValorUnitario,
                        Frete = cotacaoDTO.Precos[fornecedorDTO.Sequencia - 1].Frete,
                        Seguro = cotacaoDTO.Precos[fornecedorDTO.Sequencia - 1].Seguro,
                        OutrasDespesas = cotacaoDTO.Precos[fornecedorDTO.Sequencia - 1].OutrasDespesas,
                        Icms = cotacaoDTO.Precos[fornecedorDTO.Sequencia - 1].Icms,
                        Ipi = cotacaoDTO.Precos[fornecedorDTO.Sequencia - 1].Ipi,
                        Desconto = cotacaoDTO.Precos[fornecedorDTO.Sequencia - 1].Desconto,
                        Preco = cotacaoDTO.Precos[fornecedorDTO.Sequencia - 1].Preco,
                        Quantidade = cotacaoDTO.Precos[fornecedorDTO.Sequencia - 1].Quantidade,
                    };

                    cotacaoBO.AdicionaPreco(precoBO);
                }
            }
        }

        /// <summary>
        /// Builds, without storing it on the map, a purchase-order DTO for one supplier from the
        /// rows that have a positive Preco and Quantidade for that supplier. Throws when the
        /// supplier is not in the map, when no row qualifies, or when the supplier's registration
        /// or the currency cannot be found.
        /// </summary>
        public OrdemDeCompraDTO GeraOrdemDeCompra(int idFornecedor)
        {
            var fornecedor = Fornecedores.FirstOrDefault(f => f.IdFornecedor == idFornecedor);

            if (fornecedor == null)
            {
                throw new Exception(string.Format("Fornecedor {0} não encontrado!", idFornecedor));
            }

            // The supplier's position in Fornecedores is the index into each row's Precos; with
            // three suppliers and idFornecedor matching the second, every row is read at
            // Precos[1].
            var posicaoDoFornecedorNoMapa = Fornecedores.IndexOf(fornecedor);

            if (posicaoDoFornecedorNoMapa < 0)
            {
                throw new Exception(string.Format("Fornecedor {0} não encontrado!", idFornecedor));
            }

            // A row whose Precos holds fewer than position + 1 entries makes this indexer throw,
            // so every row must carry one price per supplier, as Atualiza builds them. A zero or
            // negative price or quantity leaves the row out of the order.
            var cotacoesDo = Cotacoes.Where(c => c.Precos[posicaoDoFornecedorNoMapa].Preco > 0 && c.Precos[posicaoDoFornecedorNoMapa].Quantidade > 0).ToList();

            if (!cotacoesDo.Any())
            {
                throw new Exception("Nenhuma cotação com preço e quantidade foi informada para o fornecedor!");
            }

            // Loads the supplier's registration by id; its Municipio and Municipio.Estado are
            // dereferenced further down when the supplier block is filled.
            var cadastroDoFornecedor = repositorio.ClientesFornecedores.Consulta(fornecedor.IdFornecedor);

            if (cadastroDoFornecedor == null)
            {
                throw new Exception("Cadastro do fornecedor não encontrado!");
            }

            cadastroDoFornecedor.Repositorio = cadastroDoFornecedor.Repositorio ?? repositorio;

            // The currency is looked up by the fixed id 1, not taken from the map or the supplier;
            // the order copies its Id, Nome and Simbolo.
            var moeda = repositorio.Moedas.ConsultaMoeda(1);

            if (moeda == null)
            {
                throw new Exception("Moeda não encontrada!");
            }

            moeda.Repositorio = moeda.Repositorio ?? repositorio;

            // Header: Empresa comes from the requisition's company and is null when the map has no
            // requisition, the three addresses start empty, and the order is dated today, typed
            // Compra and starts as AguardandoAprovacao. Reading Requisicao here can trigger its
            // lazy load and its not-found exception. The totals are not set here; the item loop
            // below adds to them.
            var ordemDeCompraDTO = new OrdemDeCompraDTO
            {
                Titulo = Titulo,
                Itens = new List<OrdemDeCompraDTO.Item>(),
                Data = DateTime.Today,
                Empresa = Requisicao == null ? null : new OrdemDeCompraDTO.DadosDaEmpresa
                {
                    CnpjCpf = Requisicao.Empresa.CnpjCpf,
                    Id = Requisicao.Empresa.Id,
                    IsPessoaJuridica = Requisicao.Empresa.IsJuridica,
                    RazaoSocial = Requisicao.Empresa.RazaoSocial
                },
                EnderecoDeCobranca = new OrdemDeCompraDTO.Endereco(),
                EnderecoDeEntrega = new OrdemDeCompraDTO.Endereco(),
                EnderecoDeFaturamento = new OrdemDeCompraDTO.Endereco(),
                Fornecedor = new OrdemDeCompraDTO.DadosDoFornecedor
                {
                    Id = cadastroDoFornecedor.Id,
                    Bairro = cadastroDoFornecedor.Bairro,
                    Cep = cadastroDoFornecedor.Cep,
                    Cnpj = cadastroDoFornecedor.Cnpj,
                    Cpf = cadastroDoFornecedor.Cpf,
                    Email = cadastroDoFornecedor.Email,
                    Logradouro = cadastroDoFornecedor.Logradouro,
                    Nome = cadastroDoFornecedor.Nome,
                    NomeDoMunicipio = cadastroDoFornecedor.Municipio.Nome,
                    SiglaDoEstado = cadastroDoFornecedor.Municipio.Estado.Sigla,
                    Telefone = cadastroDoFornecedor.Telefone
                },
                IdMapa = Id,
                IdMoeda = moeda.Id,
                NomeDaMoeda = moeda.Nome,
                Parcelas = new List<OrdemDeCompraDTO.Parcela>(),
                SimboloDaMoeda = moeda.Simbolo,
                Situacao = (int)Constants.Enumeration.SituacaoDeOrdemDeCompra.AguardandoAprovacao,
                TipoDeOrdem = "Compra",
            };

            // Only the qualifying rows are visited, each contributing exactly one item.
            foreach (var cotacao in cotacoesDo)
            {
                var preco = cotacao.Precos[posicaoDoFornecedorNoMapa];

                // Links the row back to its requisition item; the result is null when the map has
                // no requisition, the row has no item id, or no item of the requisition has that
                // id.
                var itemDeRequisicao = Requisicao != null && cotacao.IdItemDeRequisicao.HasValue
                    ? Requisicao.Itens.FirstOrDefault(i => i.Id == cotacao.IdItemDeRequisicao)
                    : null;

                // Quantity and unit price come from this supplier's PrecoBO, not from the row,
                // while the origin entry records the row's own Quantidade against the
                // requisitioned amount. Desconto is fixed at zero and Destino falls back to
                // Consumo when no requisition item was found. A price of 12.50 with quantity 4
                // gives ValorBruto and ValorDaCompra of 50.00 and ValorUnitarioMedio of 12.50.
                var item = new OrdemDeCompraDTO.Item
                {
                    AbreviaturaDaUnidade = cotacao.UnidadeDeMedida.Abreviatura,
                    Aplicacao = itemDeRequisicao?.Aplicacao,
                    CodigoDeFrota = itemDeRequisicao?.ItemDeImobilizado?.CodigoDeFrota,
                    Desconto = 0m,
                    DescricaoDeItemDeImobilizado = itemDeRequisicao?.ItemDeImobilizado?.Descricao,
                    Destino = itemDeRequisicao?.Destino ?? "Consumo",
                    Especificacao = cotacao.Discriminacao,
                    IdItemDeEstoque = cotacao.IdItemDeEstoque,
                    IdItemDeImobilizado = itemDeRequisicao?.IdItemDeImobilizado,
                    IdUnidadeDeMedida = cotacao.IdUnidadeDeMedida,
                    NomeDoItem = cotacao.Discriminacao,
                    PrecoUnitario = preco.Preco,
                    Prioridade = itemDeRequisicao?.Prioridade,
                    Quantidade = preco.Quantidade,
                    Referencia = itemDeRequisicao?.Referencia,
                    ReferenciaAlternativa = itemDeRequisicao?.ReferenciaAlternativa,
                    ValorBruto = preco.Quantidade * preco.Preco,
                    ValorDaCompra = preco.Quantidade * preco.Preco,
                    ValorUnitarioMedio = preco.Preco,
                    Origens = itemDeRequisicao != null
                    ? new List<OrdemDeCompraDTO.OrigemDeItem> {
                            new OrdemDeCompraDTO.OrigemDeItem
                            {
                                // This origin entry exists only when a requisition item was found;
                                // otherwise Origens is an empty list, not null.
                                IdItemDeRequisicao = itemDeRequisicao.Id,
                                IdRequisicao = Requisicao.Id,
                                Quantidade = cotacao.Quantidade,
                                QuantidadeRequisitada = itemDeRequisicao.Quantidade
                            }
                        }
                   : new List<OrdemDeCompraDTO.OrigemDeItem>()
                };

                ordemDeCompraDTO.Itens.Add(item);

                // All three running figures grow by the same gross amount per item, so two items
                // worth 50.00 and 30.00 add 80.00 to each.
                ordemDeCompraDTO.Total += item.ValorBruto;
                ordemDeCompraDTO.ValorAtualEmMoedaCorrente += item.ValorBruto;
                ordemDeCompraDTO.ValorLiquidoEmMoedaCorrente += item.ValorBruto;
            }

            // A single installment due today carries the whole net value, and Parcelas gets no
            // other entries.
            var parcela = new OrdemDeCompraDTO.Parcela
            {
                Valor = ordemDeCompraDTO.ValorLiquidoEmMoedaCorrente,
                DataVencimento = DateTime.Today,
                NumeroParcela = 1
            };

            ordemDeCompraDTO.Parcelas.Add(parcela);

            return ordemDeCompraDTO;
        }
        
        /// <summary>
        /// One quoted line of the map: description, quantity, unit, optional links to a stock item
        /// and a requisition item, and the per-supplier prices in Precos. Its unit and stock item
        /// resolve lazily through repositorio, in the same way as the map's requisition.
        /// </summary>
        public class CotacaoBO : BasicBO
        {
            /// <summary>
            /// Key for UnidadeDeMedida; being non-nullable, it has no "no unit" state.
            /// </summary>
            private int _idUnidadeDeMedida;
            private int? _idItemDeEstoque;
            /// <summary>
            /// Caches for the lazily loaded unit and stock item, reset by the setters of their ids.
            /// </summary>
            private UnidadeDeMedidaBO _unidadeDeMedida;
            private ItemDeEstoqueBO _itemDeEstoque;
            private int _idMapa;
            private int? _idItemDeRequisicao;
            private string _discriminacao;
            private decimal _quantidade;

            public int IdMapa
            {
                get
                {
                    return _idMapa;
                }
                set
                {
                    if (_idMapa == value)
                    {
                        return;
                    }

                    _idMapa = value;
                    NotifyPropertyChanged(NomesDePropriedades.IdMapa);
                }
            }

            public int IdUnidadeDeMedida
            {
                get
                {
                    return _idUnidadeDeMedida;
                }
                set
                {
                    if (_idUnidadeDeMedida == value)
                    {
                        return;
                    }

                    _idUnidadeDeMedida = value;
                    // The derived UnidadeDeMedida is announced with the id, and the cached unit is
                    // dropped so that the next read loads the unit for the new id.
                    NotifyPropertyChanged(NomesDePropriedades.UnidadeDeMedida);
                    NotifyPropertyChanged(NomesDePropriedades.IdUnidadeDeMedida);

                    _unidadeDeMedida = null;
                }
            }

            public int? IdItemDeRequisicao
            {
                get
                {
                    return _idItemDeRequisicao;
                }
                set
                {
                    if (Nullable.Equals(_idItemDeRequisicao, value))
                    {
                        return;
                    }

                    _idItemDeRequisicao = value;
                    NotifyPropertyChanged(NomesDePropriedades.IdItemDeRequisicao);
                }
            }

            public int? IdItemDeEstoque
            {
                get
                {
                    return _idItemDeEstoque;
                }
                set
                {
                    if (Nullable.Equals(_idItemDeEstoque, value))
                    {
                        return;
                    }

                    _idItemDeEstoque = value;
                    // Same pairing as the unit: the derived ItemDeEstoque is announced and its
                    // cache cleared whenever the id changes, including a change to null.
                    NotifyPropertyChanged(NomesDePropriedades.ItemDeEstoque);
                    NotifyPropertyChanged(NomesDePropriedades.IdItemDeEstoque);

                    _itemDeEstoque = null;
                }
            }

            public string Discriminacao
            {
                get
                {
                    return _discriminacao;
                }
                set
                {
                    if (string.Equals(_discriminacao, value))
                    {
                        return;
                    }

                    _discriminacao = value;
                    NotifyPropertyChanged(NomesDePropriedades.Discriminacao);
                }
            }

            public decimal Quantidade
            {
                get
                {
                    return _quantidade;
                }
                set
                {
                    if (decimal.Equals(_quantidade, value))
                    {
                        return;
                    }

                    _quantidade = value;
                    NotifyPropertyChanged(NomesDePropriedades.Quantidade);
                }
            }

            /// <summary>
            /// When built by Atualiza, index i holds the price from the map's i-th supplier;
            /// AdicionaPreco appends without checking that alignment.
            /// </summary>
            public List<PrecoBO> Precos { get; } = new List<PrecoBO>();

            /// <summary>
            /// There is no null case here: a unit id that repositorio cannot resolve throws.
            /// GeraOrdemDeCompra reads this for every item it emits, so one missing unit aborts the
            /// whole order.
            /// </summary>
            public UnidadeDeMedidaBO UnidadeDeMedida
            {
                get
                {
                    if (_unidadeDeMedida != null)
                    {
                        return _unidadeDeMedida;
                    }

                    _unidadeDeMedida = repositorio.UnidadesDeMedida.ConsultaUnidade(_idUnidadeDeMedida);

                    if (_unidadeDeMedida == null)
                    {
                        throw new Exception(string.Format("Unidade de medida {0} não encontrada!", _idUnidadeDeMedida));
                    }

                    _unidadeDeMedida.Repositorio = _unidadeDeMedida.Repositorio ?? repositorio;

                    return _unidadeDeMedida;
                }
            }

            /// <summary>
            /// Returns null when IdItemDeEstoque is null; otherwise loads and caches the item,
            /// throws if the id has no record, and gives it this row's repositorio only when it has
            /// none of its own.
            /// </summary>
            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (_itemDeEstoque != null)
                    {
                        return _itemDeEstoque;
                    }

                    if (!_idItemDeEstoque.HasValue)
                    {
                        return null;
                    }

                    _itemDeEstoque = repositorio.ItensDeEstoque.Consulta(_idItemDeEstoque.Value);

                    if (_itemDeEstoque == null)
                    {
                        throw new Exception(string.Format("Item de estoque {0} não encontrado!", _idItemDeEstoque.Value));
                    }

                    _itemDeEstoque.Repositorio = _itemDeEstoque.Repositorio ?? repositorio;

                    return _itemDeEstoque;
                }
            }

            /// <summary>
            /// A price gets the row's current repositorio but is not attached to any change event,
            /// so a later Repositorio change on the map or row does not reach it.
            /// </summary>
            public void AdicionaPreco(PrecoBO preco)
            {
                Precos.Add(preco);

                preco.Repositorio = repositorio;
            }

            public void AdicionaPrecos(IEnumerable<PrecoBO> precos)
            {
                foreach (var preco in precos)
                {
                    AdicionaPreco(preco);
                }
            }
            
            /// <summary>
            /// Handler attached by AdicionaCotacao to the owning map's PropertyChanged. It reacts
            /// to the names Id and Repositorio only, copying the map's Id into IdMapa, which raises
            /// this row's own notification when the value differs, or sharing its repositorio;
            /// other property names are ignored.
            /// </summary>
            public void MapaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        {
                            IdMapa = (sender as MapaDeCotacoesBO).Id;

                            break;
                        }
                    case "Repositorio":
                        {
                            repositorio = (sender as MapaDeCotacoesBO).Repositorio;

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// One supplier's figures for one row. Atualiza fills every field from the DTO, but
        /// GeraOrdemDeCompra reads only Preco and Quantidade, using Preco as the unit price and
        /// Quantidade times Preco as the item value, so the other amounts do not enter the order's
        /// totals.
        /// </summary>
        public class PrecoBO : BasicBO
        {
            private int _idCotacao;
            private int _idFornecedor;
            private decimal _valorUnitario;
            private decimal _frete;
            private decimal _seguro;
            private decimal _outrasDespesas;
            private decimal _icms;
            private decimal _ipi;
            private decimal _desconto;
            private decimal _preco;
            private decimal _quantidade;

            public int IdCotacao
            {
                get
                {
                    return _idCotacao;
                }
                set
                {
                    if (_idCotacao == value)
                    {
                        return;
                    }

                    _idCotacao = value;
                    NotifyPropertyChanged(NomesDePropriedades.IdCotacao);
                }
            }

            public int IdFornecedor
            {
                get
                {
                    return _idFornecedor;
                }
                set
                {
                    if (_idFornecedor == value)
                    {
                        return;
                    }

                    _idFornecedor = value;
                    NotifyPropertyChanged(NomesDePropriedades.IdFornecedor);
                }
            }

            public decimal ValorUnitario
            {
                get
                {
                    return _valorUnitario;
                }
                set
                {
                    if (decimal.Equals(_valorUnitario, value))
                    {
                        return;
                    }

                    _valorUnitario = value;
                    NotifyPropertyChanged(NomesDePropriedades.ValorUnitario);
                }
            }

            public decimal Frete
            {
                get
                {
                    return _frete;
                }
                set
                {
                    if (decimal.Equals(_frete, value))
                    {
                        return;
                    }

                    _frete = value;
                    NotifyPropertyChanged(NomesDePropriedades.Frete);
                }
            }

            public decimal Seguro
            {
                get
                {
                    return _seguro;
                }
                set
                {
                    if (decimal.Equals(_seguro, value))
                    {
                        return;
                    }

                    _seguro = value;
                    NotifyPropertyChanged(NomesDePropriedades.Seguro);
                }
            }

            public decimal OutrasDespesas
            {
                get
                {
                    return _outrasDespesas;
                }
                set
                {
                    if (decimal.Equals(_outrasDespesas, value))
                    {
                        return;
                    }

                    _outrasDespesas = value;
                    NotifyPropertyChanged(NomesDePropriedades.OutrasDespesas);
                }
            }

            public decimal Icms
            {
                get
                {
                    return _icms;
                }
                set
                {
                    if (decimal.Equals(_icms, value))
                    {
                        return;
                    }

                    _icms = value;
                    NotifyPropertyChanged(NomesDePropriedades.Icms);
                }
            }

            public decimal Ipi
            {
                get
                {
                    return _ipi;
                }
                set
                {
                    if (decimal.Equals(_ipi, value))
                    {
                        return;
                    }

                    _ipi = value;
                    NotifyPropertyChanged(NomesDePropriedades.Ipi);
                }
            }

            public decimal Desconto
            {
                get
                {
                    return _desconto;
                }
                set
                {
                    if (decimal.Equals(_desconto, value))
                    {
                        return;
                    }

                    _desconto = value;
                    NotifyPropertyChanged(NomesDePropriedades.Desconto);
                }
            }

            public decimal Preco
            {
                get
                {
                    return _preco;
                }
                set
                {
                    if (decimal.Equals(_preco, value))
                    {
                        return;
                    }

                    _preco = value;
                    NotifyPropertyChanged(NomesDePropriedades.Preco);
                }
            }

            public decimal Quantidade
            {
                get
                {
                    return _quantidade;
                }
                set
                {
                    if (decimal.Equals(_quantidade, value))
                    {
                        return;
                    }

                    _quantidade = value;
                    NotifyPropertyChanged(NomesDePropriedades.Quantidade);
                }
            }
        }

        /// <summary>
        /// A supplier entry of the map. Atualiza reads each supplier's values from the DTO at
        /// Sequencia - 1 but stores the resulting PrecoBO at the supplier's list position, which is
        /// where GeraOrdemDeCompra looks, so prices and suppliers stay matched whatever order
        /// Sequencia values come in.
        /// </summary>
        public class FornecedorBO : BasicBO
        {
            private int _idMapa;
            private int _idFornecedor;
            private int _sequencia;
            private string _nomeDoContato;

            public int IdMapa
            {
                get
                {
                    return _idMapa;
                }
                set
                {
                    if (_idMapa == value)
                    {
                        return;
                    }

                    _idMapa = value;
                    NotifyPropertyChanged(NomesDePropriedades.IdMapa);
                }
            }

            public int IdFornecedor
            {
                get
                {
                    return _idFornecedor;
                }
                set
                {
                    if (_idFornecedor == value)
                    {
                        return;
                    }

                    _idFornecedor = value;
                    NotifyPropertyChanged(NomesDePropriedades.IdFornecedor);
                }
            }

            /// <summary>
            /// 1-based in Atualiza's price lookups: a value of 1 selects the first entry of each
            /// quote DTO's Precos.
            /// </summary>
            public int Sequencia
            {
                get
                {
                    return _sequencia;
                }
                set
                {
                    if (_sequencia == value)
                    {
                        return;
                    }

                    _sequencia = value;
                    NotifyPropertyChanged(NomesDePropriedades.Sequencia);
                }
            }

            public string NomeDoContato
            {
                get
                {
                    return _nomeDoContato;
                }
                set
                {
                    if (string.Equals(_nomeDoContato, value))
                    {
                        return;
                    }

                    _nomeDoContato = value;
                    NotifyPropertyChanged(NomesDePropriedades.NomeDoContato);
                }
            }

            /// <summary>
            /// Same handler as CotacaoBO.MapaChanged, attached by AdicionaFornecedor: it keeps
            /// IdMapa and repositorio in step with the owning map and ignores every other property
            /// name.
            /// </summary>
            public void MapaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        {
                            IdMapa = (sender as MapaDeCotacoesBO).Id;

                            break;
                        }
                    case "Repositorio":
                        {
                            repositorio = (sender as MapaDeCotacoesBO).Repositorio;

                            break;
                        }
                }
            }
        }
    }
}
