/*
 * Models one feed production batch: its recipe ingredients, the order items it is destined for,
 * and the stock and accounting records its production generates. GeraIngredientes fills the
 * ingredient list from the current formula of the produced item. RegistraProducao or
 * AtualizaQuantidadeProduzida then sets the produced quantity. GeraBaixasDeEstoqueDosIngredientes,
 * GeraEntradaDeEstoqueDeProduto and GeraLancamentoContabil turn that quantity into stock outputs,
 * a stock input and a journal entry, in that order, since the entry takes the movements as
 * arguments. Child ingredients and destinations stay attached through the PropertyChanged event,
 * which passes the batch's Id and Repositorio on to them.
 */
using DataTransfer.DTO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;

namespace Domain.Racoes
{
    public class BateladaDeRacaoBO : BasicBO
    {
        /// <summary>
        /// Backing id for the produced stock item; changing it through the property discards the
        /// cached itemDeEstoque.
        /// </summary>
        private int idItemDeEstoque;

        /// <summary>
        /// Lazily loaded cache of the produced stock item, filled on first read of ItemDeEstoque.
        /// </summary>
        private ItemDeEstoqueBO itemDeEstoque;

        /// <summary>
        /// Production date; the accounting year, the stock movement reference date and every
        /// history text depend on it.
        /// </summary>
        private DateTime? dataDeProducao;

        /// <summary>
        /// Holds the last accounting year looked up; the AnoAgricola getter overwrites it on every
        /// read.
        /// </summary>
        private AnoAgricolaBO anoAgricola;

        #region Propriedades

        public int NumeroDaBatelada { get; set; }

        public DateTime? DataDeProducao
        {
            get { return dataDeProducao; }
            set
            {
                // Nullable.Equals treats two nulls as equal, so assigning the same date, or null
                // over null, keeps the cached year.
                if (Nullable.Equals(dataDeProducao, value))
                    return;

                dataDeProducao = value;
                // The accounting year is derived from the date, so a new date invalidates it.
                anoAgricola = null;
            }
        }

        public int IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set
            {
                if (idItemDeEstoque == value)
                    return;

                idItemDeEstoque = value;
                // Dropping the cache forces the next ItemDeEstoque read to query the repository
                // for the new id.
                itemDeEstoque = null;
            }
        }

        public int IdItemDePlanoDeProducao { get; set; }

        public bool IsAvulsa { get; set; }

        public string Observacoes { get; set; }

        public decimal QuantidadeAProduzir { get; set; }

        public decimal QuantidadeProduzida { get; set; }

        public int? IdLocalDeArmazenagem { get; set; }

        public int? IdUsuario { get; set; }

        public DateTime? DataEHoraProducao { get; set; }

        /// <summary>
        /// Summed on each read from the destination list; it is 0 when there are no destinations.
        /// </summary>
        public decimal QuantidadeDestinada => Destinos.Sum(d => d.Quantidade);

        

        #endregion

        #region Propriedades derivadas

        /// <summary>
        /// Loads the produced item from the repository once and reuses it until IdItemDeEstoque
        /// changes; throws if the id has no item.
        /// </summary>
        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                if (itemDeEstoque != null)
                    return itemDeEstoque;

                itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItemDeEstoque);

                if (itemDeEstoque == null)
                    throw new Exception($"Item de estoque {idItemDeEstoque} não encontrado!");

                // Keeps a repository the loaded item already has and only supplies the batch's
                // when it has none.
                itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;

                return itemDeEstoque;
            }
        }

        /// <summary>
        /// Queries the repository on every read rather than reusing the field, so a date change is
        /// always reflected; throws when the date is unset or falls in no accounting year.
        /// </summary>
        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (dataDeProducao == null)
                    throw new Exception("Data de produção não definida!");

                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(dataDeProducao.Value);

                if (anoAgricola == null)
                    throw new Exception("Ano agrícola relativo à data de produção não encontrado!");

                anoAgricola.Repositorio = repositorio;

                return anoAgricola;
            }
        }

        #endregion

        #region Métodos para manipulação de coleções

        /// <summary>
        /// Stamps the ingredient with this batch's Id and repository, then subscribes it so later
        /// changes to either reach it through BateladaChanged.
        /// </summary>
        public void AdicionaIngrediente(Ingrediente ingrediente)
        {
            ingrediente.IdBatelada = Id;
            ingrediente.Repositorio = repositorio;

            Ingredientes.Add(ingrediente);

            // Each call adds another subscription, so adding the same ingredient twice makes it
            // receive each notification twice.
            PropertyChanged += new PropertyChangedEventHandler(ingrediente.BateladaChanged);
        }

        public void AdicionaDestino(Destino destino)
        {
            destino.IdBatelada = Id;
            destino.Repositorio = repositorio;

            Destinos.Add(destino);

            PropertyChanged += new PropertyChangedEventHandler(destino.BateladaChanged);
        }

        public void AdicionaIngredientes(IEnumerable<Ingrediente> ingredientes)
        {
            foreach (var ingrediente in ingredientes)
                AdicionaIngrediente(ingrediente);
        }

        public void AdicionaDestinos(IEnumerable<Destino> destinos)
        {
            foreach (var destino in destinos)
                AdicionaDestino(destino);
        }

        public void RemoveDestino(Destino destino)
        {
            // Removal works with a fresh delegate because delegates compare equal when they have
            // the same target and method.
            PropertyChanged -= new PropertyChangedEventHandler(destino.BateladaChanged);

            Destinos.Remove(destino);
        }

        public void RemoveIngrediente(Ingrediente ingrediente)
        {
            PropertyChanged -= new PropertyChangedEventHandler(ingrediente.BateladaChanged);

            Ingredientes.Remove(ingrediente);
        }

        public void RemoveDestinos()
        {
            // Iterates over a copy because RemoveDestino changes Destinos, and enumerating the
            // live list while it changes would throw.
            foreach (var destino in Destinos.ToList())
                RemoveDestino(destino);
        }

        public void RemoveIngredientes()
        {
            foreach (var ingrediente in Ingredientes.ToList())
                RemoveIngrediente(ingrediente);
        }

        #endregion

        #region Métodos de procedimentos

        /// <summary>
        /// Copies every scalar field from the DTO, then replaces all destinations with new objects
        /// built from the DTO; ingredients are left as they are.
        /// </summary>
        public void Atualiza(BateladaDeRacaoDTO bateladaDTO)
        {
            // Going through the property setters here means the cached item and year are dropped
            // only when the id or date actually changes.
            DataDeProducao = bateladaDTO.DataDeProducao;
            DataEHoraProducao = bateladaDTO.DataEHoraProducao;
            IdItemDeEstoque = bateladaDTO.IdItemDeEstoque;
            IdItemDePlanoDeProducao = bateladaDTO.IdItemDePlanoDeProducao;
            IdLocalDeArmazenagem = bateladaDTO.IdLocalDeArmazenagem;
            IdUsuario = bateladaDTO.IdUsuario;
            IsAvulsa = bateladaDTO.IsAvulsa;
            NumeroDaBatelada = bateladaDTO.NumeroDaBatelada;
            Observacoes = bateladaDTO.Observacoes;
            QuantidadeAProduzir = bateladaDTO.QuantidadeAProduzir;
            QuantidadeProduzida = bateladaDTO.QuantidadeProduzida;
            TimeStamp = bateladaDTO.TimeStamp;

            // Unsubscribes and clears the old destinations first, so they no longer follow the
            // batch's Id or repository.
            RemoveDestinos();
            
            foreach(var destinoDTO in bateladaDTO.Destinos)
            {
                var destino = new Destino
                {
                    Id = destinoDTO.Id,
                    IdBatelada = destinoDTO.IdBatelada,
                    IdItemDePedido = destinoDTO.IdItemDePedido,
                    Quantidade = destinoDTO.Quantidade
                };

                AdicionaDestino(destino);
            }
        }

        /// <summary>
        /// Rebuilds the ingredient list from the formula currently in force for the produced item.
        /// It reuses the existing Ingrediente object for each product still in the formula,
        /// overwrites its quantity, and drops ingredients whose product left the formula.
        /// </summary>
        public void GeraIngredientes()
        {
            FormulaDeRacaoBO formula;

            formula = repositorio.FormulasDeRacoes.ConsultaFormulaVigente(IdItemDeEstoque);

            if(formula == null)
                throw new Exception("Não há uma fórmula ativa para produção de " + ItemDeEstoque.Nome + "!");

            formula.Repositorio = formula.Repositorio ?? repositorio;

            // Snapshot taken before clearing so existing objects keep their Id and other state;
            // ToDictionary throws if two ingredients share an IdProduto.
            var ingredientesDaBatelada = Ingredientes.ToDictionary(i => i.IdProduto);

            RemoveIngredientes();

            foreach (var itemDaFormula in formula.Itens)
            {
                var ingrediente = ingredientesDaBatelada.ContainsKey(itemDaFormula.IdProduto)
                    ? ingredientesDaBatelada[itemDaFormula.IdProduto]
                    : new Ingrediente();

                ingrediente.IdProduto = itemDaFormula.IdProduto;
                ingrediente.Quantidade = itemDaFormula.Quantidade;

                AdicionaIngrediente(ingrediente);
            }
        }

        /// <summary>
        /// A null order item means there is no destination, so nothing is added; otherwise the
        /// whole planned quantity goes to that item.
        /// </summary>
        public void GeraDestino(int? idItemDePedido)
        {
            if (idItemDePedido == null)
                return;

            var destino = new Destino
            {
                IdItemDePedido = idItemDePedido.Value,
                Quantidade = QuantidadeAProduzir
            };

            AdicionaDestino(destino);
        }

        /// <summary>
        /// Guards against registering production twice: with 1000 planned and 0 produced, this sets
        /// 1000; a second call finds 1000 &gt;= 1000 and throws.
        /// </summary>
        public void AtualizaQuantidadeProduzida()
        {
            if (QuantidadeProduzida >= QuantidadeAProduzir)
                throw new Exception($"Produção já registrada para a batelada {NumeroDaBatelada}!");

            QuantidadeProduzida = QuantidadeAProduzir;
        }

        /// <summary>
        /// Unlike AtualizaQuantidadeProduzida, this does not check for an earlier registration
        /// before marking the full planned quantity as produced.
        /// </summary>
        public void RegistraProducao(RegistroDeProducaoDeBateladaDeRacaoDTO registroDTO)
        {
            DataEHoraProducao = registroDTO.DataEHora;
            IdLocalDeArmazenagem = registroDTO.IdLocalDeArmazenagem;
            IdUsuario = registroDTO.IdUsuario;
            QuantidadeProduzida = QuantidadeAProduzir;
        }

        /// <summary>
        /// Returns the batch to its unproduced state by clearing everything RegistraProducao set.
        /// </summary>
        public void LimpaRegistroDaProducao()
        {
            DataEHoraProducao = null;
            IdLocalDeArmazenagem = null;
            IdUsuario = null;
            QuantidadeProduzida = 0;
        }

        /// <summary>
        /// Splits QuantidadeProduzida among the ingredients in proportion to their formula
        /// quantities and builds one output movement per consumed balance. The objects in
        /// saldosEmEstoque are decremented as lots are consumed. The movements are only returned,
        /// not stored.
        /// </summary>
        public List<MovimentoDeEstoqueBO> GeraBaixasDeEstoqueDosIngredientes(int idUsuario, int idLocalDeArmazenagem,
            List<SaldoDeEstoqueBO> saldosEmEstoque)
        {
            // A lookup returns an empty sequence for a product with no balance, so a missing
            // product leads to the insufficient stock exception rather than a key error.
            var saldos = saldosEmEstoque.ToLookup(s => s.IdItem);
            var totalDosIngredientes = Ingredientes.Sum(i => i.Quantidade);

            // Função de geração de movimento
            MovimentoDeEstoqueBO geraMovimento(Ingrediente ingrediente, SaldoDeEstoqueBO estoque, decimal quantidade)
                => new MovimentoDeEstoqueBO
                {
                    IdItem = ingrediente.IdProduto,
                    IdLocal = idLocalDeArmazenagem,
                    IdUsuario = idUsuario,
                    DataEHora = DateTime.Now,
                    Natureza = "SAIDA",
                    NumeroDocumento = $"Batelada {NumeroDaBatelada}",
                    DataReferencia = DataDeProducao.Value,
                    NumeroDeVolumes = 1,
                    Quantidade = quantidade,
                    Valor = (quantidade == estoque.Quantidade ? estoque.Valor : Math.Round(quantidade * estoque.CustoMedio, 2)),
                    CustoMedio = estoque.CustoMedio,
                    Historico = $"Produção de {QuantidadeProduzida} Kg de {ItemDeEstoque.Nome} em {DataDeProducao:dd/MM/yyyy}",
                    Origem = "ProducaoDeRacao",
                    IdLote = estoque.IdLote,
                    IdOrigem = Id,
                    IdUnidadeDeVolume = ingrediente.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeMedida = (ingrediente.ItemDeEstoque.Unidade.IdUnidadeBasica ?? ingrediente.ItemDeEstoque.IdUnidade),
                    Multiplo = ingrediente.ItemDeEstoque.Unidade.Multiplo,
                    Repositorio = repositorio
                };

            // Prevents division by zero in the proportional split below.
            if (totalDosIngredientes == 0)
                throw new Exception("A quantidade total de ingredientes da fórmula está zerada!");

            var movsIngredientes = new List<MovimentoDeEstoqueBO>(); 

            foreach (var ingrediente in Ingredientes)
            {
                // Example: ingredients of 600 and 400 give a total of 1000; producing 500 consumes
                // round(500 * 0.6, 2) = 300 and round(500 * 0.4, 2) = 200.
                var quantidade = Math.Round(QuantidadeProduzida * (ingrediente.Quantidade / totalDosIngredientes), 2);

                // Ingrediente é controlado por lote?
                if (ingrediente.ItemDeEstoque.ControlarEstoquePorLote)
                {
                    // Monta a coleção ordenada pela data de vencimento dos lotes
                    var lotes = saldos[ingrediente.IdProduto].Where(i => i.IdLote != null)
                                                             .OrderBy(l => l.Lote.DataDeValidade)
                                                             .ToList();

                    // Coleção dos movimentos gerados por esse ingrediente
                    var movsDesteIngrediente = new List<MovimentoDeEstoqueBO>();

                    // Aloca o consumo desse ingrediente nos lotes com base na data de vencimento
                    while (quantidade > 0)
                    {
                        // Takes the earliest-expiring lot that still has quantity; the loop below
                        // decrements lots, so each pass moves on once a lot is used up.
                        var estoque = lotes.FirstOrDefault(s => s.Quantidade > 0);

                        if (estoque == null)
                            throw new Exception("Estoque insuficiente de " + ingrediente.ItemDeEstoque.Nome);

                        // Example: needing 300 with lot A at 120 and lot B at 500 gives 120 from
                        // A, then 180 from B.
                        var quantidadeConsumida = (estoque.Quantidade > quantidade) ? quantidade : estoque.Quantidade;
                        // When a lot is fully consumed, its movement takes the lot's whole
                        // remaining value instead of quantity times average cost, so rounding
                        // leftovers do not stay on an empty lot.
                        var movimento = geraMovimento(ingrediente, estoque, quantidadeConsumida);

                        movsDesteIngrediente.Add(movimento);
                        movsIngredientes.Add(movimento);

                        quantidade -= quantidadeConsumida;
                        // Updating the shared balance stops later passes, and later ingredients of
                        // the same product, from consuming the same quantity again.
                        estoque.Quantidade -= quantidadeConsumida;
                        estoque.Valor -= movimento.Valor;
                    }

                    // Calcula o custo e quantidade totais deste ingrediente (todos os lotes)
                    decimal valorTotalDosMovimentos = movsDesteIngrediente.Sum(b => b.Valor);
                    decimal qtdTotalDosMovimentos = movsDesteIngrediente.Sum(b => b.Quantidade);

                    // Weighted average over all lots used, rounded to 6 places; a quantity that
                    // rounds to 0 skips the loop and sets the cost to 0.
                    ingrediente.CustoMedio = qtdTotalDosMovimentos == 0
                        ? 0
                        : Math.Round(valorTotalDosMovimentos / qtdTotalDosMovimentos, 6);
                }
                else
                {
                    // Items not tracked by lot use only the first balance for the product, and
                    // must cover the whole quantity from it.
                    var estoque = saldos[ingrediente.IdProduto].FirstOrDefault();

                    // Estoque suficiente ?
                    if (estoque == null || estoque.Quantidade < quantidade)
                        throw new Exception("Estoque insuficiente de " + ingrediente.ItemDeEstoque.Nome);

                    // This balance is not reduced here, unlike the lot balances above.
                    var movimento = geraMovimento(ingrediente, estoque, quantidade);

                    movsIngredientes.Add(movimento);
                    // For an untracked item the ingredient cost is simply the balance's average
                    // cost.
                    ingrediente.CustoMedio = movimento.CustoMedio;
                }
            }

            return movsIngredientes;
        }

        /// <summary>
        /// Builds the stock input for the produced item at a value the caller supplies, normally
        /// the sum of the ingredient outputs; DataDeProducao.Value throws if the date is unset.
        /// </summary>
        public MovimentoDeEstoqueBO GeraEntradaDeEstoqueDeProduto(int idUsuario, int idLocalDeArmazenagem, decimal valor)
        {
            // Object initializer assignments run in textual order, so reading ItemDeEstoque in
            // Historico loads the itemDeEstoque field before the later lines read that field
            // directly.
            var movimento = new MovimentoDeEstoqueBO
            {
                IdItem = idItemDeEstoque,
                IdLocal = idLocalDeArmazenagem,
                IdUsuario = idUsuario,
                DataEHora = DateTime.Now,
                Natureza = "ENTRADA",
                DataReferencia = DataDeProducao.Value,
                NumeroDocumento = $"Batelada {NumeroDaBatelada}",
                Quantidade = QuantidadeProduzida,
                NumeroDeVolumes = 1,
                Valor = valor,
                CustoMedio = (QuantidadeProduzida > 0 ? Math.Round(valor / QuantidadeProduzida, 4) : 0),
                Historico =
                $"Produção de {QuantidadeProduzida:#,##0.####} Kg de {ItemDeEstoque.Nome} em {DataDeProducao.Value:dd/MM/yyyy}",
                Origem = "ProducaoDeRacao",
                IdOrigem = Id,
                IdUnidadeDeVolume = ItemDeEstoque.IdUnidade,
                IdUnidadeDeMedida = itemDeEstoque.Unidade.IdUnidadeBasica ?? itemDeEstoque.IdUnidade,
                Multiplo = itemDeEstoque.Unidade.Multiplo,
                Repositorio = repositorio
            };

            return movimento;
        }

        /// <summary>
        /// Builds one journal entry that debits the produced item's stock group account with the
        /// input value and credits each consumed item's group account with its output value.
        /// AnoAgricola throws if the date is unset or matches no accounting year.
        /// </summary>
        public LancamentoContabilBO GeraLancamentoContabil(int idEmpresa, IEnumerable<MovimentoDeEstoqueBO> baixasDeEstoque,
            MovimentoDeEstoqueBO entradaDeEstoque)
        {
            // Gera o lançamento cabeçalho
            var lancamento = new LancamentoContabilBO
            {
                IdEmpresa = idEmpresa,
                IdAnoAgricola = AnoAgricola.Id,
                DataReferencia = DataDeProducao,
                Historico = $"Produção de {QuantidadeAProduzir:#,##0.####} Kg de {ItemDeEstoque.Nome} em {DataDeProducao:dd/MM/yyyy}",
                Valor = entradaDeEstoque.Valor,
                NumeroDocumento = $"Batelada {NumeroDaBatelada}",
                Origem = "BateladaDeRacao",
                IdOrigem = Id,
                Repositorio = repositorio
            };

            // Gera a partida correspondente à entrada de estoque
            var partidaDoDebito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                ValorDebito = entradaDeEstoque.Valor,
                Quantidade = QuantidadeProduzida
            };

            // The debit is added before the credits; consolidation and validation run only once
            // every entry line is present.
            lancamento.AdicionaPartida(partidaDoDebito);

            // Gera a partida para cada item de estoque gasto com a produção
            foreach (var baixa in baixasDeEstoque)
            {
                // One credit per output movement; several lots of the same item give several
                // credits to the same account before ConsolidaPartidas.
                var partidaDoCredito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = baixa.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    ValorCredito = baixa.Valor,
                    Quantidade = baixa.Quantidade
                };

                lancamento.AdicionaPartida(partidaDoCredito);
            }

            lancamento.ConsolidaPartidas();
            lancamento.Valida();

            return lancamento;
        }

        #endregion

        public List<Ingrediente> Ingredientes { get; } = new List<Ingrediente>();

        public List<Destino> Destinos { get; } = new List<Destino>();

        #region SubBO Ingrediente

        /// <summary>
        /// One product and quantity from the batch's formula, with the average cost filled in when
        /// stock outputs are generated.
        /// </summary>
        public class Ingrediente : BasicBO
        {
            private int idProduto;

            private ItemDeEstoqueBO itemDeEstoque;

            public int IdBatelada { get; set; }

            public int IdProduto
            {
                get { return idProduto; }
                set
                {
                    if (idProduto == value)
                        return;

                    idProduto = value;

                    // A new product invalidates the cached stock item, which is then loaded again
                    // on the next read.
                    itemDeEstoque = null;
                }
            }

            public decimal Quantidade { get; set; }

            public decimal CustoMedio { get; set; }

            /// <summary>
            /// Lazy load with the same rules as the batch's ItemDeEstoque; throws when the product
            /// id has no stock item.
            /// </summary>
            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (itemDeEstoque != null)
                        return itemDeEstoque;

                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idProduto);

                    if (itemDeEstoque == null)
                        throw new Exception($"Item de estoque {idProduto} não encontrado!");

                    itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;

                    return itemDeEstoque;
                }
            }

            /// <summary>
            /// Handler added by AdicionaIngrediente; it copies the batch's new Id or repository and
            /// ignores every other property name.
            /// </summary>
            public void BateladaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        // The cast with as gives null when the sender is not a batch, and the
                        // member access would then throw.
                        IdBatelada = (sender as BateladaDeRacaoBO).Id;
                        break;

                    case nameof(Repositorio):
                        repositorio = (sender as BateladaDeRacaoBO).Repositorio;
                        break;
                }
            }
        }

        #endregion SubBO Ingrediente

        #region SubBO Destino

        /// <summary>
        /// Links the batch to an order item with the quantity meant for it; these quantities add up
        /// to QuantidadeDestinada.
        /// </summary>
        public class Destino : BasicBO
        {
            public int IdBatelada { get; set; }

            public int IdItemDePedido { get; set; }
            
            public decimal Quantidade
            {
                get; set;
            }

            /// <summary>
            /// Same propagation as in Ingrediente, keeping IdBatelada and the repository in step
            /// with the owning batch.
            /// </summary>
            public void BateladaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        IdBatelada = (sender as BateladaDeRacaoBO).Id;
                        break;

                    case nameof(Repositorio):
                        repositorio = (sender as BateladaDeRacaoBO).Repositorio;
                        break;
                }
            }
        }

        #endregion SubBO Destino
    }
}
