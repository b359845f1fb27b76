/*
 * Holds a day's feed production plan: a production date, a workflow id and an ordered list of
 * items, each naming a stock item, an optional order item and a quantity to produce. The plan owns
 * its items. Adding an item gives it the plan's repository and subscribes it to the plan's change
 * notifications, and removing it unsubscribes it. Through that subscription items follow later
 * changes to the plan's Id and Repositorio. Each item lazily loads its stock item and order from
 * the repository, and it splits its quantity into batches, or trims them, against the batch list
 * the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jr = Constants.VO.JsonResumoVO;
using Domain.Estoques;
using System.ComponentModel;
using DataTransfer.DTO;

namespace Domain.Racoes
{
    public class PlanoDiarioDeProducaoDeRacoesBO : BasicBO
    {
        public int IdWorkflow
        {
            get => idWorkflow;
            set
            {
                if (idWorkflow == value) return;
                idWorkflow = value;
                OnPropertyChanged(jr.IdWorkflow);
            }
        }
        public List<ItemBO> Itens { get; } = new List<ItemBO>();
        public DateTime DataDeProducao
        {
            get => dataDeProducao;
            set
            {
                if (DateTime.Equals(dataDeProducao, value)) return;
                dataDeProducao = value;
                OnPropertyChanged(jr.DataDeProducao);
            }
        }

        /// <summary>
        /// Subscribing here is what lets the item pick up the plan's Id and Repositorio when they
        /// change later; it does not set IdPlano now.
        /// </summary>
        public void AdicionaItem(ItemBO item)
        {
            Itens.Add(item);
            item.Repositorio = repositorio;
            PropertyChanged += item.PlanoChanged;
        }
        public void AdicionaItens(IEnumerable<ItemBO> itensAAdicionar)
        {
            foreach (var item in itensAAdicionar) AdicionaItem(item);
        }
        /// <summary>
        /// Unsubscribes before removing, so a removed item no longer follows the plan's changes.
        /// </summary>
        public void RemoveItem(ItemBO item)
        {
            PropertyChanged -= item.PlanoChanged;
            Itens.Remove(item);
        }
        public void RemoveItens()
        {
            // Iterates over a copy, because RemoveItem changes Itens and enumerating the live list
            // would throw.
            foreach (var item in Itens.ToList()) RemoveItem(item);
        }

        /// <summary>
        /// Replaces every item with a fresh ItemBO built from the DTO, so earlier ItemBO instances
        /// and their cached stock items and orders are dropped and unsubscribed.
        /// </summary>
        public void Atualiza(PlanoDiarioDeProducaoDeRacoesDTO planoDTO)
        {
            DataDeProducao = planoDTO.DataDeProducao;
            IdWorkflow = planoDTO.IdWorkflow;
            RemoveItens();
            foreach (var item in planoDTO.Itens)
            {
                var itemBO = new ItemBO
                {
                    Id = item.Id,
                    IdItemDeEstoque = item.ItemDeEstoque.Id,
                    IdItemDePedido = item.IdItemDePedido,
                    IdPlano = item.IdPlano,
                    QuantidadeAProduzir = item.QuantidadeAProduzir,
                    Sequencia = item.Sequencia
                };
                AdicionaItem(itemBO);
            }
        }

        public class ItemBO : BasicBO
        {
            private int idItemDeEstoque;
            private int? idItemDePedido;
            private ItemDeEstoqueBO itemDeEstoque;
            private PedidoDeRacaoBO pedido;
            int idPlano;
            int sequencia;
            decimal quantidadeAProduzir;
            decimal quantidadeProduzida;

            public int IdPlano { get => idPlano; set { if (idPlano == value) return; idPlano = value; OnPropertyChanged(jr.IdPlano); } }
            public int Sequencia { get => sequencia; set { if (sequencia == value) return; sequencia = value; OnPropertyChanged(jr.Sequencia); } }
            public int? IdItemDePedido
            {
                get => idItemDePedido;
                set
                {
                    if (Nullable.Equals(idItemDePedido, value)) return;
                    idItemDePedido = value;
                    // Clears the cached order so that the next read of Pedido reloads it for the
                    // new id.
                    pedido = null;
                    OnPropertyChanged(jr.Pedido);
                    OnPropertyChanged(jr.IdItemDePedido);
                }
            }
            public int IdItemDeEstoque
            {
                get => idItemDeEstoque;
                set
                {
                    if (idItemDeEstoque == value) return;
                    idItemDeEstoque = value;
                    // Clears the cached stock item so that ItemDeEstoque reloads it for the new
                    // id.
                    itemDeEstoque = null;
                    OnPropertyChanged(jr.ItemDeEstoque);
                    OnPropertyChanged(jr.IdItemDeEstoque);
                }
            }
            public decimal QuantidadeAProduzir { get => quantidadeAProduzir; set { if (decimal.Equals(quantidadeAProduzir, value)) return; quantidadeAProduzir = value; OnPropertyChanged(jr.QuantidadeAProduzir); } }
            public decimal QuantidadeProduzida { get => quantidadeProduzida; set { if (decimal.Equals(quantidadeProduzida, value)) return; quantidadeProduzida = value; OnPropertyChanged(jr.QuantidadeProduzida); } }


            public ItemDeEstoqueBO ItemDeEstoque
            {
                // Loads on first access and then caches. It throws if the repository has no such
                // item, and it fills in the loaded item's repository only when that item has none.
                get
                {
                    if (itemDeEstoque != null) return itemDeEstoque;
                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItemDeEstoque);
                    if (itemDeEstoque == null) throw new Exception($"Item de estoque {idItemDeEstoque} não encontrado!");
                    itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;
                    return itemDeEstoque;
                }
            }
            public PedidoDeRacaoBO Pedido
            {
                // Returns null without querying when there is no order item. Otherwise it loads
                // the order that contains the item, caches it, and throws if none is found.
                get
                {
                    if (pedido != null) return pedido;
                    if (idItemDePedido == null) return null;
                    pedido = repositorio.PedidosDeRacoes.ConsultaPedidoUsandoItem(idItemDePedido.Value);
                    if (pedido == null) throw new Exception($"Pedido do item {idItemDePedido} não encontrado!");
                    pedido.Repositorio = pedido.Repositorio ?? repositorio;
                    return pedido;
                }
            }

            /// <summary>
            /// Only Id and Repositorio notifications matter here; sender must be a
            /// PlanoDiarioDeProducaoDeRacoesBO, or the cast yields null and the access throws.
            /// </summary>
            public void PlanoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        IdPlano = (sender as PlanoDiarioDeProducaoDeRacoesBO).Id;
                        break;
                    case nameof(Repositorio):
                        repositorio = (sender as PlanoDiarioDeProducaoDeRacoesBO).Repositorio;
                        break;
                }
            }

            /// <summary>
            /// Adds batches to bateladasDoItem until their quantities sum to QuantidadeAProduzir,
            /// each capped at the current formula's total ingredient quantity. For example, with a
            /// target of 2500, a formula total of 1000 and an empty list, it adds 1000, 1000 and
            /// then 500.
            /// </summary>
            public void AcrescentaBateladas(List<BateladaDeRacaoBO> bateladasDoItem, DateTime dataDeProducao)
            {
                var formula = repositorio.FormulasDeRacoes.ConsultaFormulaVigente(IdItemDeEstoque);
                if (formula == null) throw new Exception("Não há uma fórmula ativa para produção de " + ItemDeEstoque.Nome + "!");
                formula.Repositorio = formula.Repositorio ?? repositorio;
                var quantidadeForma = QuantidadeAProduzir - bateladasDoItem.Sum(i => i.QuantidadeAProduzir);
                // Without this check, a formula total of zero or less would add batches that never
                // reduce the remainder, and the loop would not end.
                if (quantidadeForma > 0 && formula.QuantidadeTotalDeIngredientes <= 0) throw new Exception("A fórmula ativa de " + ItemDeEstoque.Nome + " não possui quantidade de ingredientes!");
                while (quantidadeForma > 0)
                {
                    var batelada = new BateladaDeRacaoBO
                    {
                        DataDeProducao = dataDeProducao,
                        IdItemDeEstoque = IdItemDeEstoque,
                        IdItemDePlanoDeProducao = Id,
                        QuantidadeAProduzir = quantidadeForma > formula.QuantidadeTotalDeIngredientes ? formula.QuantidadeTotalDeIngredientes : quantidadeForma,
                        Repositorio = repositorio
                    };
                    // The batch is added before its ingredients and destination are generated, and
                    // the remainder is then recomputed from the whole list.
                    bateladasDoItem.Add(batelada);
                    batelada.GeraIngredientes();
                    batelada.GeraDestino(IdItemDePedido);
                    quantidadeForma = QuantidadeAProduzir - bateladasDoItem.Sum(i => i.QuantidadeAProduzir);
                }
            }
            /// <summary>
            /// Trims the batch list while its sum exceeds QuantidadeAProduzir, always working on
            /// the unproduced batch with the highest NumeroDaBatelada. For example, with a target
            /// of 800 and unproduced batches 1 = 1000 and 2 = 500, the excess is 700. Batch 2 is
            /// removed, which leaves an excess of 200, and batch 1 is then cut to 800.
            /// </summary>
            public void RemoveBateladas(List<BateladaDeRacaoBO> bateladasDoItem)
            {
                var quantidadeFormas = QuantidadeAProduzir - bateladasDoItem.Sum(i => i.QuantidadeAProduzir);
                while (quantidadeFormas < 0)
                {
                    var batelada = bateladasDoItem
                        .Where(b => b.QuantidadeProduzida == 0)
                        .OrderByDescending(b => b.NumeroDaBatelada)
                        .FirstOrDefault();
                    // Batches with any quantity produced are never touched, so the method throws
                    // once only those remain.
                    if (batelada == null) throw new Exception("Não há bateladas de " + ItemDeEstoque.Nome + " que possam ser removidas!");
                    // quantidadeFormas is negative here, so adding it shrinks the batch. A batch
                    // exactly equal to the excess is removed rather than reduced to zero.
                    if (batelada.QuantidadeAProduzir > Math.Abs(quantidadeFormas)) batelada.QuantidadeAProduzir += quantidadeFormas;
                    else bateladasDoItem.Remove(batelada);
                    quantidadeFormas = QuantidadeAProduzir - bateladasDoItem.Sum(i => i.QuantidadeAProduzir);
                }
            }
        }

        /// <summary>
        /// Backing fields for IdWorkflow and DataDeProducao.
        /// </summary>
        int idWorkflow;
        DateTime dataDeProducao;
    }
}
