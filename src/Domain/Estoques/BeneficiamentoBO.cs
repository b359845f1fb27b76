/*
 * Records the processing of one raw-material stock line into one or more product lines, and turns
 * it into stock movements and an accounting entry. Atualiza loads the header and products from a
 * DTO. AtualizaEstoques then posts an outflow of the raw material at its average cost of the day
 * and splits that value across product inflows, writing ValorDaMateriaPrima and each product's
 * Valor. Contabiliza reads those values, so it must run after AtualizaEstoques on the same
 * instance or its partidas carry zero values. Related objects are loaded lazily from the shared
 * repositorio and dropped whenever the matching id changes. Products subscribe to the parent's
 * PropertyChanged to follow its Id and Repositorio.
 */
using Domain.ContabilidadeGerencial;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Linq;
using Domain.Evento;

namespace Domain.Estoques
{
    /// <summary>
    /// Id, TimeStamp, the repositorio field and OnPropertyChanged are not declared here, so they
    /// come from BasicBO.
    /// </summary>
    public class BeneficiamentoBO : BasicBO
    {
          /// <summary>
          /// Each id field has a matching object field further down that caches the repository
          /// lookup; the id setters null that cache so the next read reloads it.
          /// </summary>
          private Int32 idMateriaPrima;
        private Int32 idLocalDeArmazenagemDaMateriaPrima;
        private System.Nullable<int> idLoteDeMateriaPrima;
        private DateTime data;
        private decimal quantidadeDeMateriaPrima;
        /// <summary>
        /// Not loaded from the DTO; baixaEstoqueDeMateriaPrima fills it with the valued outflow,
        /// and Contabiliza uses it as the credit amount.
        /// </summary>
        private decimal valorDaMateriaPrima;
        private ItemDeEstoqueBO materiaPrima;
        private LocalDeArmazenagemBO localDeArmazenagemDaMateriaPrima;
        private AnoAgricolaBO anoAgricola;
        private LoteDeEstoqueBO loteDeMateriaPrima;

        /// <summary>
        /// Setting the same date is a no-op. A new date also raises AnoAgricola and clears its
        /// cache, because the year is looked up from this date.
        /// </summary>
        public DateTime Data
        {
            get
            {
                return this.data;
            }

            set
            {
                if (data.Equals(value) == true)
                {
                    return;
                }

                this.data = value;
                this.OnPropertyChanged(NomesDePropriedades.AnoAgricola);
                this.OnPropertyChanged(NomesDePropriedades.Data);
                this.anoAgricola = null;
            }
        }

        /// <summary>
        /// Raises ChaveDeEstoque and ChavesDeEstoque as well, because both keys are built from this
        /// id. The cached item is cleared so MateriaPrima queries again.
        /// </summary>
        public int IdMateriaPrima
        {
            get
            {
                return this.idMateriaPrima;
            }

            set
            {
                if (this.idMateriaPrima == value)
                {
                    return;
                }

                this.idMateriaPrima = value;
                this.OnPropertyChanged(NomesDePropriedades.MateriaPrima);
                this.OnPropertyChanged(NomesDePropriedades.ChaveDeEstoque);
                this.OnPropertyChanged(NomesDePropriedades.ChavesDeEstoque);
                this.OnPropertyChanged(NomesDePropriedades.IdMateriaPrima);
                this.materiaPrima = null;
            }
        }

        /// <summary>
        /// Same pattern as IdMateriaPrima: the location is part of the stock key, so both key
        /// notifications fire and the cached location is dropped.
        /// </summary>
        public int IdLocalDeArmazenagemDaMateriaPrima
        {
            get
            {
                return this.idLocalDeArmazenagemDaMateriaPrima;
            }

            set
            {
                if (this.idLocalDeArmazenagemDaMateriaPrima == value)
                {
                    return;
                }

                this.idLocalDeArmazenagemDaMateriaPrima = value;
                this.OnPropertyChanged(NomesDePropriedades.LocalDeArmazenagemDaMateriaPrima);
                this.OnPropertyChanged(NomesDePropriedades.ChaveDeEstoque);
                this.OnPropertyChanged(NomesDePropriedades.ChavesDeEstoque);
                this.OnPropertyChanged(NomesDePropriedades.IdLocalDeArmazenagemDaMateriaPrima);
                this.localDeArmazenagemDaMateriaPrima = null;
            }
        }

        /// <summary>
        /// Nullable comparison treats null and null as equal, so clearing an already empty lot
        /// raises nothing.
        /// </summary>
        public int? IdLoteDeMateriaPrima
        {
            get
            {
                return this.idLoteDeMateriaPrima;
            }

            set
            {
                if (this.idLoteDeMateriaPrima == value)
                {
                    return;
                }

                this.idLoteDeMateriaPrima = value;
                this.OnPropertyChanged(NomesDePropriedades.LoteDeMateriaPrima);
                this.OnPropertyChanged(NomesDePropriedades.ChaveDeEstoque);
                this.OnPropertyChanged(NomesDePropriedades.ChavesDeEstoque);
                this.OnPropertyChanged(NomesDePropriedades.IdLoteDeMateriaPrima);
                this.loteDeMateriaPrima = null;
            }
        }

        /// <summary>
        /// decimal.Equals ignores scale, so changing 1.0 to 1.00 raises no notification.
        /// </summary>
        public decimal QuantidadeDeMateriaPrima
        {
            get
            {
                return this.quantidadeDeMateriaPrima;
            }

            set
            {
                if (decimal.Equals(quantidadeDeMateriaPrima, value) == true)
                {
                    return;
                }

                this.quantidadeDeMateriaPrima = value;
                this.OnPropertyChanged(NomesDePropriedades.QuantidadeDeMateriaPrima);
            }
        }

        public decimal ValorDaMateriaPrima
        {
            get
            {
                return this.valorDaMateriaPrima;
            }

            set
            {
                if (decimal.Equals(valorDaMateriaPrima, value) == true)
                {
                    return;
                }

                this.valorDaMateriaPrima = value;
                this.OnPropertyChanged(NomesDePropriedades.ValorDaMateriaPrima);
            }
        }

        /// <summary>
        /// Reads hit the repository only while the cache is empty. A missing item throws and leaves
        /// the cache null, so every later read queries and throws again. A loaded item that has no
        /// repository inherits this one.
        /// </summary>
        public ItemDeEstoqueBO MateriaPrima
        {
            get
            {
                if (this.materiaPrima != null)
                {
                    return this.materiaPrima;
                }

                this.materiaPrima = this.repositorio.ItensDeEstoque.Consulta(this.IdMateriaPrima);
                if (this.materiaPrima == null)
                {
                    throw new Exception("Matéria prima não cadastrada!");
                }

                this.materiaPrima.Repositorio = this.materiaPrima.Repositorio ?? this.repositorio;
                return this.materiaPrima;
            }
        }

        /// <summary>
        /// Same lazy lookup as MateriaPrima. A missing location throws, which also aborts
        /// Contabiliza and every movement history that formats the location name.
        /// </summary>
        public LocalDeArmazenagemBO LocalDeArmazenagemDaMateriaPrima
        {
            get
            {
                if (this.localDeArmazenagemDaMateriaPrima != null)
                {
                    return this.localDeArmazenagemDaMateriaPrima;
                }

                this.localDeArmazenagemDaMateriaPrima = this.repositorio.LocaisDeArmazenagem.ConsultaLocal(this.IdLocalDeArmazenagemDaMateriaPrima);
                if (this.localDeArmazenagemDaMateriaPrima == null)
                {
                    throw new Exception("Local de armazenagem da matéria prima não cadastrado!");
                }

                this.localDeArmazenagemDaMateriaPrima.Repositorio = this.localDeArmazenagemDaMateriaPrima.Repositorio ?? this.repositorio;
                return this.localDeArmazenagemDaMateriaPrima;
            }
        }

        /// <summary>
        /// Looks up the year containing the data field. Clearing the cache in the Data setter keeps
        /// this value in step with the date.
        /// </summary>
        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (this.anoAgricola != null)
                {
                    return this.anoAgricola;
                }

                this.anoAgricola = this.repositorio.AnosAgricolas.ConsultaAno(data);
                if (this.anoAgricola == null)
                {
                    throw new Exception("Ano não cadastrado!");
                }

                this.anoAgricola.Repositorio = this.anoAgricola.Repositorio ?? this.repositorio;
                return this.anoAgricola;
            }
        }

        /// <summary>
        /// With no lot id this returns null without querying, so callers use ?.Id and treat "no
        /// lot" as a null key part.
        /// </summary>
        public LoteDeEstoqueBO LoteDeMateriaPrima
        {
            get
            {
                if (this.loteDeMateriaPrima != null)
                {
                    return this.loteDeMateriaPrima;
                }

                if (this.idLoteDeMateriaPrima == null)
                {
                    return null;
                }

                this.loteDeMateriaPrima = this.repositorio.LotesDeEstoque.ConsultaLote(idLoteDeMateriaPrima.Value);
                this.loteDeMateriaPrima.Repositorio = this.loteDeMateriaPrima.Repositorio ?? this.repositorio;
                return this.loteDeMateriaPrima;
            }
        }

        /// <summary>
        /// The lot part comes from the loaded lot's Id, not from idLoteDeMateriaPrima, so reading
        /// the key triggers a lot lookup whenever a lot id is set.
        /// </summary>
        public FichaDeEstoqueBO.Chave ChaveDeEstoque
        {
            get
            {
                var chave = new FichaDeEstoqueBO.Chave();
                chave.IdItemDeEstoque = this.IdMateriaPrima;
                chave.IdLocalDeArmazenagem = this.IdLocalDeArmazenagemDaMateriaPrima;
                chave.IdLote = this.LoteDeMateriaPrima?.Id;
                return chave;
            }
        }

        /// <summary>
        /// Builds the distinct set of stock keys this processing touches: the raw-material key
        /// first, then each product key not already present. Example: a product with the same item,
        /// location and lot as the raw material adds nothing, so one card serves both. The check
        /// scans the list for each product.
        /// </summary>
        public List<FichaDeEstoqueBO.Chave> ChavesDeEstoque
        {
            get
            {
                var chaves = new List<FichaDeEstoqueBO.Chave>();
                chaves.Add(this.ChaveDeEstoque);
                foreach (var produto in this.Produtos)
                {
                    if (chaves.Where(c => c.IdItemDeEstoque == produto.IdItemDeEstoque && c.IdLocalDeArmazenagem == produto.IdLocalDeArmazenagem && c.IdLote == produto.Lote?.Id).FirstOrDefault() == null)
                    {
                        chaves.Add(produto.ChaveDeEstoque);
                    }
                }

                return chaves;
            }
        }

        /// <summary>
        /// The list is get-only. Add and remove through AdicionaProduto and RemoveProduto so that
        /// each event subscription stays paired with list membership.
        /// </summary>
        public List<BeneficiamentoBO.ProdutoBO> Produtos { get; } = new List<BeneficiamentoBO.ProdutoBO>();

        /// <summary>
        /// Overwrites the product's IdBeneficiamento with this Id and hands over the repository.
        /// The subscription lets later Id or Repositorio changes on this object reach the product.
        /// Adding the same product twice gives two entries and two subscriptions.
        /// </summary>
        public void AdicionaProduto(BeneficiamentoBO.ProdutoBO produto)
        {
            this.Produtos.Add(produto);
            produto.IdBeneficiamento = this.Id;
            produto.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(produto.BeneficiamentoChanged);
        }

        /// <summary>
        /// Adds one at a time through AdicionaProduto, so each product gets the same setup and
        /// subscription.
        /// </summary>
        public void AdicionaProdutos(IEnumerable<BeneficiamentoBO.ProdutoBO> produtosAAdicionar)
        {
            foreach (var produto in produtosAAdicionar)
            {
                this.AdicionaProduto(produto);
            }
        }

        /// <summary>
        /// A new delegate with the same target and method equals the one subscribed, so this
        /// unsubscribes the handler that AdicionaProduto attached.
        /// </summary>
        public void RemoveProduto(BeneficiamentoBO.ProdutoBO produto)
        {
            this.PropertyChanged -= new PropertyChangedEventHandler(produto.BeneficiamentoChanged);
            this.Produtos.Remove(produto);
        }

        /// <summary>
        /// Iterates a ToList copy because RemoveProduto changes Produtos, and enumerating the live
        /// list while removing would throw.
        /// </summary>
        public void RemoveProdutos()
        {
            foreach (var produto in this.Produtos.ToList())
            {
                this.RemoveProduto(produto);
            }
        }

        /// <summary>
        /// Copies the header and rebuilds the product list from the DTO. Values are not copied:
        /// ValorDaMateriaPrima and each product's Valor stay as they are until AtualizaEstoques
        /// recomputes them.
        /// </summary>
        public void Atualiza(DataTransfer.DTO.BeneficiamentoDTO beneficiamentoDTO)
        {
            this.Data = beneficiamentoDTO.Data;
            this.IdLocalDeArmazenagemDaMateriaPrima = beneficiamentoDTO.MateriaPrima.LocalDeArmazenagem.Id;
            this.IdMateriaPrima = beneficiamentoDTO.MateriaPrima.ItemDeEstoque.Id;
            this.IdLoteDeMateriaPrima = beneficiamentoDTO.MateriaPrima.Lote?.Id;
            this.QuantidadeDeMateriaPrima = beneficiamentoDTO.MateriaPrima.Quantidade;

            this.TimeStamp = beneficiamentoDTO.TimeStamp;

            // Existing products are removed first so their handlers are detached before
            // replacements subscribe; otherwise old products would keep reacting to this object's
            // changes.
            this.RemoveProdutos();

            // Each DTO product becomes a new ProdutoBO. The IdBeneficiamento copied from the DTO
            // is replaced by this Id when AdicionaProduto runs.
            foreach (var produtoDTO in beneficiamentoDTO.Produtos)
            {
                var produto = new BeneficiamentoBO.ProdutoBO();
                produto.Id = produtoDTO.Id;
                produto.IdBeneficiamento = produtoDTO.IdBeneficiamento;
                produto.IdItemDeEstoque = produtoDTO.ItemDeEstoque.Id;
                produto.IdLocalDeArmazenagem = produtoDTO.LocalDeArmazenagem.Id;
                produto.IdLote = produtoDTO.Lote?.Id;
                produto.Quantidade = produtoDTO.Quantidade;
                produto.QuantidadeEmUnidadesBasicas = produtoDTO.QuantidadeEmUnidadesBasicas;
                produto.Rendimento = produtoDTO.Rendimento;

                this.AdicionaProduto(produto);
            }
        }

        /// <summary>
        /// Expects the raw-material card as the first element; an empty sequence throws in First.
        /// The whole sequence, raw-material card included, is also passed as the product cards, so
        /// a product sharing the raw-material key is posted on the same card.
        /// </summary>
        public List<EventoBO> AtualizaEstoques(IEnumerable<FichaDeEstoqueBO> fichasDeEstoque)
        {
            var fichaDeEstoque = fichasDeEstoque.First();

            // Must run before geraEstoquesDeProdutos, which finds the outflow this step adds to
            // the card and splits its value.
            var eventosDaMateriaPrima = this.baixaEstoqueDeMateriaPrima(fichaDeEstoque);
            var eventosDosProdutos = this.geraEstoquesDeProdutos(fichaDeEstoque, fichasDeEstoque);

            // Union drops events that compare equal. This matters because the raw-material card is
            // recalculated in both steps and can yield the same events twice.
            return eventosDaMateriaPrima.Union(eventosDosProdutos).ToList();
        }

        /// <summary>
        /// Builds one entry for this processing. The credit is the raw material's valued outflow
        /// and each product adds a debit of its Valor. The rounding correction in
        /// geraEstoquesDeProdutos makes the debits add up to the credit.
        /// </summary>
        public LancamentoContabilBO Contabiliza()
        {
            var lancamentoContabil = new LancamentoContabilBO();
            lancamentoContabil.IdOrigem = this.Id;
            lancamentoContabil.Origem = "Beneficiamento";
            lancamentoContabil.DataReferencia = this.Data;
            lancamentoContabil.Historico = string.Format("BENEFICIAMENTO DE {0:#,##0.00} {1} DE {2}, ORIGEM {3}",
                                                        this.QuantidadeDeMateriaPrima, this.MateriaPrima.Unidade.Abreviatura, this.MateriaPrima.Nome, this.LocalDeArmazenagemDaMateriaPrima.Nome);
            lancamentoContabil.IdAnoAgricola = this.AnoAgricola.Id;
            lancamentoContabil.IdEmpresa = this.LocalDeArmazenagemDaMateriaPrima.IdEmpresa;
            lancamentoContabil.NumeroDocumento = string.Format("Beneficiamento {0}", this.Id);
            lancamentoContabil.Repositorio = this.repositorio;
            // The entry total equals the credit side, which AtualizaEstoques set earlier on this
            // instance.
            lancamentoContabil.Valor = this.ValorDaMateriaPrima;

            // Credits the raw material's stock group account with the value taken out of stock.
            var partida = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = this.MateriaPrima.GrupoDeEstoque.IdContaContabil,
                ValorCredito = this.ValorDaMateriaPrima
            };

            lancamentoContabil.AdicionaPartida(partida);

            // One debit per product, on that product's stock group account; duplicate accounts
            // give separate partidas.
            foreach (var produto in Produtos)
            {
                var partidaDoProduto = new LancamentoContabilBO.Partida()
                {
                    IdContaContabil = produto.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    ValorDebito = produto.Valor
                };

                lancamentoContabil.AdicionaPartida(partidaDoProduto);
            }

            // Valida runs only after all partidas are added, so it sees the complete entry before
            // it is returned.
            lancamentoContabil.Valida();
            return lancamentoContabil;
        }

        /// <summary>
        /// Values the outflow at the average cost of the day, then posts it to the card and
        /// recalculates. It returns the card's update events and sets ValorDaMateriaPrima.
        /// </summary>
        private List<EventoBO> baixaEstoqueDeMateriaPrima(FichaDeEstoqueBO fichaDeEstoque)
        {
            // Only movements on the processing date count, and any movement this same processing
            // posted earlier is excluded so it does not count itself.
            var itensDeEstoqueDoDia = from i in fichaDeEstoque.Itens where i.DataReferencia == this.Data && !(i.Origem == "Beneficiamento" && i.IdOrigem == this.Id) select i;
            var itensDeEstoqueDoDiaEntradas = itensDeEstoqueDoDia.Where(m => m.Natureza == "ENTRADA").ToList();
            var itensDeEstoqueDoDiaSaidas = itensDeEstoqueDoDia.Where(m => m.Natureza == "SAIDA").ToList();

            // Any is checked before Sum so the sums fall back to zero when no movement of that
            // kind exists.
            var quantidadeEntradas = itensDeEstoqueDoDiaEntradas.Any() ? itensDeEstoqueDoDiaEntradas.Sum(e => e.QuantidadeMovimento) : 0;
            var quantidadeSaidas = itensDeEstoqueDoDiaSaidas.Any() ? itensDeEstoqueDoDiaSaidas.Sum(e => e.QuantidadeMovimento) : 0;

            var valorEntradas = itensDeEstoqueDoDiaEntradas.Any() ? itensDeEstoqueDoDiaEntradas.Sum(e => e.ValorMovimento) : 0;
            var valorSaidas = itensDeEstoqueDoDiaSaidas.Any() ? itensDeEstoqueDoDiaSaidas.Sum(e => e.ValorMovimento) : 0;

            // Unit cost = (opening value + day's entries) / (opening quantity + day's entries),
            // rounded to 4 places; the day's exits are left out. Example: opening 100 units worth
            // 500.00 plus entries of 50 units worth 400.00 give 900.00 / 150 = 6.0000.
            var quantidadeTotalDeEntrada = fichaDeEstoque.QuantidadeInicial + quantidadeEntradas;
            var valorTotalDeEntrada = fichaDeEstoque.ValorInicial + valorEntradas;
            // A zero quantity base yields a unit cost of 0 instead of dividing by zero, so the
            // outflow is then valued at zero.
            var valorUnitario = quantidadeTotalDeEntrada == 0 ? 0 : Decimal.Round(valorTotalDeEntrada / quantidadeTotalDeEntrada, 4);

            // Outflow value = unit cost × processed quantity, rounded to 2 places. Example: 6.0000
            // × 30 = 180.00. The Origem and IdOrigem set here are what geraEstoquesDeProdutos
            // later searches for.
            var itemSaida = new FichaDeEstoqueBO.Item()
            {
                DataEHora = DateTime.Now,
                DataReferencia = this.Data,
                Historico = string.Format("BENEFICIAMENTO DE {0:#,##0.00} {1} DE {2}, ORIGEM {3}",
                                                            this.QuantidadeDeMateriaPrima, this.MateriaPrima.Unidade.Abreviatura, this.MateriaPrima.Nome, this.LocalDeArmazenagemDaMateriaPrima.Nome),
                IdItemDeEstoque = this.IdMateriaPrima,
                IdLocalDeArmazenagem = fichaDeEstoque.IdLocalDeArmazenagem,
                IdOrigem = this.Id,
                IdUnidadeDeMedida = fichaDeEstoque.ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = fichaDeEstoque.ItemDeEstoque.IdUnidade,
                IdUsuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Multiplo = 1,
                Natureza = "SAIDA",
                NumeroDeVolumes = 1,
                NumeroDocumento = string.Format("Beneficiamento {0}", this.Id),
                IdLote = this.LoteDeMateriaPrima?.Id,
                Origem = "Beneficiamento",
                QuantidadeMovimento = this.QuantidadeDeMateriaPrima,
                Repositorio = this.repositorio,
                ValorMovimento = Decimal.Round(valorUnitario * this.QuantidadeDeMateriaPrima, 2)
            };

            // The outflow is added before the residual check and the re-sort, so both see it as
            // part of the card.
            fichaDeEstoque.Itens.Add(itemSaida);

            // When this outflow empties the stock exactly, any value left over from rounding is
            // pushed into it so the remaining value is zero. Example: opening 10 units worth
            // 100.00, earlier exit of 4 valued 41.00, unit cost 10.0000, outflow 6 = 60.00;
            // residual 100 − 41 − 60 = −1.00, so the outflow becomes 59.00.
            if (fichaDeEstoque.QuantidadeInicial + quantidadeEntradas - quantidadeSaidas - itemSaida.QuantidadeMovimento == 0)
            {
                var diferenca = fichaDeEstoque.ValorInicial + valorEntradas - valorSaidas - itemSaida.ValorMovimento;
                if (diferenca != 0)
                {
                    itemSaida.ValorMovimento += diferenca;
                }
            }

            // Re-sorts by date, then by kind, so ENTRADA items come before SAIDA items on the same
            // date, then by Id. The list is rebuilt with the same item objects, so itemSaida stays
            // referenced.
            var itensOrdenados = fichaDeEstoque.Itens.OrderBy(i => i.DataReferencia).ThenBy(i => i.Natureza).ThenBy(i => i.Id);
            fichaDeEstoque.Itens = itensOrdenados.ToList();

            var erro = new StringBuilder();
            var eventosDeAtualizacao = new List<EventoBO>();

            // A failing Recalcula is turned into a new Exception carrying only its message; the
            // original exception type is not rethrown.
            try
            {
                var eventos = fichaDeEstoque.Recalcula();
                if (eventos.Any())
                {
                    eventosDeAtualizacao.AddRange(eventos);
                }
            }
            catch (Exception e)
            {
                erro.AppendLine(e.Message);
            }

            if (erro.Length > 0)
            {
                throw new Exception(erro.ToString());
            }

            // Read after Recalcula, so this holds the outflow's value at that point, including any
            // residual adjustment. Contabiliza uses it as the credit.
            this.ValorDaMateriaPrima = itemSaida.ValorMovimento;

            return eventosDeAtualizacao;
        }

        /// <summary>
        /// Splits the valued raw-material outflow across the product inflows in proportion to
        /// quantity, adds each inflow to its product card, then recalculates every card in the
        /// sequence.
        /// </summary>
        private List<EventoBO> geraEstoquesDeProdutos(FichaDeEstoqueBO fichaDeEstoqueDaMateriaPrima, IEnumerable<FichaDeEstoqueBO> fichasDeEstoqueDosProdutos)
        {
            // Finds the outflow by origin. If baixaEstoqueDeMateriaPrima did not post it on this
            // card, the whole step fails here.
            var itemDeSaidaDaMateriaPrima = fichaDeEstoqueDaMateriaPrima.Itens.Where(i => i.Origem == "Beneficiamento" && i.IdOrigem == this.Id).FirstOrDefault();
            if (itemDeSaidaDaMateriaPrima == null)
            {
                throw new Exception("Baixa da matéria prima não localizada!");
            }

            // Unit value = outflow value / outflow quantity, rounded to 4 places. Example: 180.00
            // / 30 = 6.0000, so products of 20 and 10 get 120.00 and 60.00. A zero outflow
            // quantity gives a unit value of 0.
            var valorUnitario = itemDeSaidaDaMateriaPrima.QuantidadeMovimento == 0 ? 0 : Decimal.Round(itemDeSaidaDaMateriaPrima.ValorMovimento / itemDeSaidaDaMateriaPrima.QuantidadeMovimento, 4);
            var itensDeEstoque = new List<FichaDeEstoqueBO.Item>();
            foreach (var produto in this.Produtos)
            {
                // A card matches on item, location and lot, with a null lot matching only a card
                // without lot. A product with no matching card fails the whole step.
                var fichaDeEstoque = fichasDeEstoqueDosProdutos.Where(f => f.IdItemDeEstoque == produto.IdItemDeEstoque && f.IdLocalDeArmazenagem == produto.IdLocalDeArmazenagem && (f.IdLote == produto.Lote?.Id || (f.IdLote == null && produto.Lote == null))).FirstOrDefault();

                if (fichaDeEstoque == null)
                {
                    throw new Exception("Ficha de estoque não localizada!");
                }

                // Each inflow is worth product quantity × unit value, rounded to 2 places. It uses
                // the same history text and document number as the outflow, so all movements of
                // one processing look alike.
                var itemEntrada = new FichaDeEstoqueBO.Item()
                {
                    ValorMovimento = decimal.Round(produto.Quantidade * valorUnitario, 2),
                    DataEHora = DateTime.Now,
                    DataReferencia = this.Data,
                    Historico = string.Format("BENEFICIAMENTO DE {0:#,##0.00} {1} DE {2}, ORIGEM {3}",
                                                        this.QuantidadeDeMateriaPrima, this.MateriaPrima.Unidade.Abreviatura, this.MateriaPrima.Nome, this.LocalDeArmazenagemDaMateriaPrima.Nome),
                    IdItemDeEstoque = produto.IdItemDeEstoque,
                    IdLocalDeArmazenagem = fichaDeEstoque.IdLocalDeArmazenagem,
                    IdOrigem = this.Id,
                    IdUnidadeDeMedida = fichaDeEstoque.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = fichaDeEstoque.ItemDeEstoque.IdUnidade,
                    IdUsuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                    Multiplo = 1,
                    Natureza = "ENTRADA",
                    NumeroDeVolumes = 1,
                    NumeroDocumento = string.Format("Beneficiamento {0}", this.Id),
                    IdLote = produto.Lote?.Id,
                    Origem = "Beneficiamento",
                    QuantidadeMovimento = produto.Quantidade,
                    Repositorio = this.repositorio
                };

                // Kept in a local list as well as on the card, so the rounding correction below
                // can reach the last inflow directly.
                itensDeEstoque.Add(itemEntrada);

                fichaDeEstoque.Itens.Add(itemEntrada);

                // The product's Valor mirrors its inflow value, so Contabiliza debits the same
                // amounts that were posted to stock.
                produto.Valor = itemEntrada.ValorMovimento;
            }

            // The rounded inflow values can miss the outflow value by a few cents. Example: 100.00
            // over 3 units gives 33.3333, three products of 1 get 33.33 each (99.99), and the last
            // one receives the missing 0.01 to become 33.34.
            var valorTotal = itensDeEstoque.Sum(e => e.ValorMovimento);
            var diferenca = itemDeSaidaDaMateriaPrima.ValorMovimento - valorTotal;
            if (diferenca != 0)
            {
                // The inflow and the product are both taken as Last because the inflows were built
                // in product order. With no products and a nonzero difference, Last throws.
                itensDeEstoque.Last().ValorMovimento += diferenca;
                this.Produtos.Last().Valor += diferenca;
            }

            // Every card in the sequence is re-sorted, including the raw-material card and cards
            // that got no new item.
            foreach (var ficha in fichasDeEstoqueDosProdutos)
            {
                var itensOrdenados = ficha.Itens.OrderBy(i => i.DataReferencia).ThenBy(i => i.Natureza).ThenBy(i => i.Id);
                ficha.Itens = itensOrdenados.ToList();
            }

            var erro = new StringBuilder();
            var eventosDeAtualizacao = new List<EventoBO>();

            // Each card is recalculated even after another fails, so the combined message lists
            // every failure. Events gathered so far are discarded when the exception is thrown.
            foreach (var ficha in fichasDeEstoqueDosProdutos)
            {
                try
                {
                    var eventos = ficha.Recalcula();
                    if (eventos.Any())
                    {
                        eventosDeAtualizacao.AddRange(eventos);
                    }
                }
                catch (Exception e)
                {
                    erro.AppendLine(e.Message);
                }
            }

            if (erro.Length > 0)
            {
                throw new Exception(erro.ToString());
            }

            return eventosDeAtualizacao;
        }

        #region BeneficiamentoBO.ProdutoBO
        /// <summary>
        /// One output line of a processing: the stock key parts, the quantity and the value
        /// assigned by geraEstoquesDeProdutos. It loads related objects lazily in the same way as
        /// the parent.
        /// </summary>
        public class ProdutoBO : BasicBO
        {
              /// <summary>
              /// The object fields cache repository lookups and are cleared by the matching id
              /// setters.
              /// </summary>
              private Int32 idBeneficiamento;
            private Int32 idItemDeEstoque;
            private Int32 idLocalDeArmazenagem;
            private System.Nullable<int> idLote;
            private decimal quantidade;
            private decimal quantidadeEmUnidadesBasicas;
            private decimal rendimento;
            private decimal valor;
            private ItemDeEstoqueBO itemDeEstoque;
            private LocalDeArmazenagemBO localDeArmazenagem;
            private LoteDeEstoqueBO lote;

            #region Properties
            /// <summary>
            /// Written by AdicionaProduto and, when the parent's Id changes, by
            /// BeneficiamentoChanged, so it follows the owning processing.
            /// </summary>
            public Int32 IdBeneficiamento
            {
                get
                {
                    return this.idBeneficiamento;
                }

                set
                {
                    if (this.idBeneficiamento == value)
                    {
                        return;
                    }

                    this.idBeneficiamento = value;
                    this.OnPropertyChanged(NomesDePropriedades.IdBeneficiamento);
                }
            }

            /// <summary>
            /// The location is part of the stock key, so ChaveDeEstoque is raised as well, and the
            /// cached location is dropped.
            /// </summary>
            public Int32 IdLocalDeArmazenagem
            {
                get
                {
                    return this.idLocalDeArmazenagem;
                }

                set
                {
                    if (this.idLocalDeArmazenagem == value)
                    {
                        return;
                    }

                    this.idLocalDeArmazenagem = value;
                    this.OnPropertyChanged(NomesDePropriedades.LocalDeArmazenagem);
                    this.OnPropertyChanged(NomesDePropriedades.ChaveDeEstoque);
                    this.OnPropertyChanged(NomesDePropriedades.IdLocalDeArmazenagem);
                    this.localDeArmazenagem = null;
                }
            }

            /// <summary>
            /// Raises the item, location and key notifications. Only the cached item is cleared.
            /// </summary>
            public Int32 IdItemDeEstoque
            {
                get
                {
                    return this.idItemDeEstoque;
                }

                set
                {
                    if (this.idItemDeEstoque == value)
                    {
                        return;
                    }

                    this.idItemDeEstoque = value;
                    this.OnPropertyChanged(NomesDePropriedades.ItemDeEstoque);
                    this.OnPropertyChanged(NomesDePropriedades.LocalDeArmazenagem);
                    this.OnPropertyChanged(NomesDePropriedades.ChaveDeEstoque);
                    this.OnPropertyChanged(NomesDePropriedades.IdItemDeEstoque);
                    this.itemDeEstoque = null;
                }
            }

            /// <summary>
            /// A lot change alters the stock key, so ChaveDeEstoque is raised and the cached lot is
            /// dropped.
            /// </summary>
            public int? IdLote
            {
                get
                {
                    return this.idLote;
                }

                set
                {
                    if (this.idLote == value)
                    {
                        return;
                    }

                    this.idLote = value;
                    this.OnPropertyChanged(NomesDePropriedades.Lote);
                    this.OnPropertyChanged(NomesDePropriedades.ChaveDeEstoque);
                    this.OnPropertyChanged(NomesDePropriedades.IdLote);
                    this.lote = null;
                }
            }

            public decimal Quantidade
            {
                get
                {
                    return this.quantidade;
                }

                set
                {
                    if (decimal.Equals(quantidade, value) == true)
                    {
                        return;
                    }

                    this.quantidade = value;
                    this.OnPropertyChanged(NomesDePropriedades.Quantidade);
                }
            }

            /// <summary>
            /// Informe a quantidade desse produto em unidades básicas
            /// Retorna a quantidade desse produto em unidades básicas
            /// </summary>
            public decimal QuantidadeEmUnidadesBasicas
            {
                get
                {
                    return this.quantidadeEmUnidadesBasicas;
                }

                set
                {
                    if (decimal.Equals(quantidadeEmUnidadesBasicas, value) == true)
                    {
                        return;
                    }

                    this.quantidadeEmUnidadesBasicas = value;
                    this.OnPropertyChanged(NomesDePropriedades.QuantidadeEmUnidadesBasicas);
                }
            }

            /// <summary>
            /// Informe o percentual de rendimento desse produto
            /// Retorna o percentual de rendimento desse produto
            /// </summary>
            public decimal Rendimento
            {
                get
                {
                    return this.rendimento;
                }

                set
                {
                    if (decimal.Equals(rendimento, value) == true)
                    {
                        return;
                    }

                    this.rendimento = value;
                    this.OnPropertyChanged(NomesDePropriedades.Rendimento);
                }
            }

            /// <summary>
            /// Filled by geraEstoquesDeProdutos and possibly increased by the rounding difference
            /// when this is the last product. Contabiliza reads it as the debit amount.
            /// </summary>
            public decimal Valor
            {
                get
                {
                    return this.valor;
                }

                set
                {
                    if (decimal.Equals(valor, value) == true)
                    {
                        return;
                    }

                    this.valor = value;
                    this.OnPropertyChanged(NomesDePropriedades.Valor);
                }
            }

            /// <summary>
            /// Repository lookup on first read. A missing item throws and leaves the cache empty,
            /// so later reads throw again.
            /// </summary>
            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (this.itemDeEstoque != null)
                    {
                        return this.itemDeEstoque;
                    }

                    this.itemDeEstoque = this.repositorio.ItensDeEstoque.Consulta(this.idItemDeEstoque);
                    if (this.itemDeEstoque == null)
                    {
                        throw new Exception("Item de estoque não cadastrado!");
                    }

                    this.itemDeEstoque.Repositorio = this.itemDeEstoque.Repositorio ?? this.repositorio;
                    return this.itemDeEstoque;
                }
            }

            /// <summary>
            /// Lazy location lookup. The not-found message reads ItemDeEstoque.Nome, so a missing
            /// item makes this throw the item error instead.
            /// </summary>
            public LocalDeArmazenagemBO LocalDeArmazenagem
            {
                get
                {
                    if (this.localDeArmazenagem != null)
                    {
                        return this.localDeArmazenagem;
                    }

                    this.localDeArmazenagem = this.repositorio.LocaisDeArmazenagem.ConsultaLocal(this.idLocalDeArmazenagem);
                    if (this.localDeArmazenagem == null)
                    {
                        throw new Exception("Local de armazenagem de " + this.ItemDeEstoque.Nome + " não cadastrado!");
                    }

                    this.localDeArmazenagem.Repositorio = this.localDeArmazenagem.Repositorio ?? this.repositorio;
                    return this.localDeArmazenagem;
                }
            }

            /// <summary>
            /// The lot part comes from the loaded Lote, so building the key queries the lot when
            /// IdLote is set.
            /// </summary>
            public FichaDeEstoqueBO.Chave ChaveDeEstoque
            {
                get
                {
                    var chave = new FichaDeEstoqueBO.Chave();
                    chave.IdItemDeEstoque = this.IdItemDeEstoque;
                    chave.IdLocalDeArmazenagem = this.IdLocalDeArmazenagem;
                    chave.IdLote = this.Lote?.Id;
                    return chave;
                }
            }

            /// <summary>
            /// Returns null without querying when there is no lot id, which lets key comparisons
            /// treat "no lot" as null.
            /// </summary>
            public LoteDeEstoqueBO Lote
            {
                get
                {
                    if (this.lote != null)
                    {
                        return this.lote;
                    }

                    if (this.idLote == null)
                    {
                        return null;
                    }

                    this.lote = this.repositorio.LotesDeEstoque.ConsultaLote(idLote.Value);
                    this.lote.Repositorio = this.lote.Repositorio ?? this.repositorio;

                    return this.lote;
                }
            }
            #endregion

            /// <summary>
            /// Handler de mudanças das propriedades do beneficiamento
            /// </summary>
            public void BeneficiamentoChanged(object sender, PropertyChangedEventArgs e)
            {
                // Handles only the parent's Id and Repositorio notifications; all other names are
                // ignored. The sender is cast to BeneficiamentoBO, so the handler relies on being
                // attached to that class's event, as AdicionaProduto does.
                switch (e.PropertyName)
                {
                    case NomesDePropriedades.Id:
                        this.IdBeneficiamento = (sender as BeneficiamentoBO).Id;
                        break;

                    case NomesDePropriedades.Repositorio:
                        this.repositorio = (sender as BeneficiamentoBO).Repositorio;
                        break;

                    default:
                        break;
                }

                return;
            }
        }
        #endregion
    }
}
