/*
 * Models a sales order and its lines, and turns those lines into stock withdrawals and an
 * accounting entry. Lines enter through AdicionaItem, which links each one to the order's Id and
 * repository and subscribes it to the order's PropertyChanged so that later changes of Id or
 * Repositorio reach it; Atualiza rebuilds every line from a PedidoDeVendaDTO. BaixaEstoques must
 * run before ContabilizaBaixasDeEstoque, because it writes ValorDaBaixaDeEstoque on each line, and
 * the entry built afterwards credits and debits exactly those values. Lines without
 * IdLocalDeArmazenagem are skipped by both steps.
 */
namespace Domain.Vendas
{
   using DataTransfer.DTO;
   using Domain.Administracao;
   using Domain.ContabilidadeGerencial;
   using Domain.Estoques;
   using Domain.Evento;
   using Domain.PlanejamentoAgricola;
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Text;

   public class PedidoDeVendaBO : BasicBO
   {
      private int idEmpresa;
      private int idCliente;
      private DateTime dataDeEmissao;
      private string numeroDoPedido;

      public int IdEmpresa
      {
         get => idEmpresa; 
         set { if (idEmpresa == value) return; idEmpresa = value; ln("IdEmpresa"); }
      }

      public int IdCliente
      {
         get => idCliente; 
         set { if (idCliente == value) return; idCliente = value; ln("IdCliente"); } 
      }

      public DateTime DataDeEmissao
      {
         get => dataDeEmissao;
         set { if (DateTime.Equals(dataDeEmissao, value)) return; dataDeEmissao = value; ln("DataDeEmissao"); } 
      }

      public string NumeroDoPedido
      {
         get => numeroDoPedido; 
         set { if (string.Equals(numeroDoPedido, value, StringComparison.Ordinal)) return; numeroDoPedido = value; ln("NumeroDoPedido"); } 
      }

      /// <summary>
      /// Use AdicionaItem and RemoveItem rather than adding to or removing from this list directly,
      /// or the line's order link and event subscription are not kept in step with the list.
      /// </summary>
      public List<Item> Itens { get; } = new List<Item>();

      /// <summary>
      /// Recomputed on every read from the stored line values, not from PrecoUnitario times
      /// Quantidade; an order with no lines gives 0.
      /// </summary>
      public decimal ValorTotal 
         => this.Itens.Sum(i => i.Valor);

      /// <summary>
      /// Sets IdPedido to the current Id, which may still be unsaved; the subscription below is
      /// what later updates it when the order's Id changes.
      /// </summary>
      public void AdicionaItem(Item item)
      {
         this.Itens.Add(item);
         item.IdPedido = this.Id;
         item.Repositorio = this.repositorio;
         this.PropertyChanged += item.PedidoChanged;
      }

      public void AdicionaItens(IEnumerable<Item> itens)
      {
         foreach (var item in itens)
         {
            this.AdicionaItem(item);
         }
      }

      /// <summary>
      /// Removes the line from the list and detaches its handler, so it no longer follows the
      /// order's Id or repository; any exception here is swallowed.
      /// </summary>
      public void RemoveItem(Item item)
      {
         try
         {
            this.Itens.Remove(item);
            this.PropertyChanged -= item.PedidoChanged;
         }
         catch
         {
         }
      }

      public void RemoveItens(IEnumerable<Item> itens)
      {
         foreach (var item in itens)
         {
            this.RemoveItem(item);
         }
      }

      /// <summary>
      /// Replaces all lines rather than merging: existing lines are detached and removed, then one
      /// new Item is built per DTO line. InfoItemDeEstoque is read without a null check, while a
      /// missing lavoura or storage location just leaves the id null.
      /// </summary>
      public void Atualiza(PedidoDeVendaDTO pedidoDTO)
      {
         this.DataDeEmissao = pedidoDTO.DataDeEmissao;
         this.IdCliente = pedidoDTO.InfoCliente.Id;
         this.IdEmpresa = pedidoDTO.InfoEmpresa.Id;
         this.NumeroDoPedido = pedidoDTO.NumeroDoPedido;
         this.TimeStamp = pedidoDTO.TimeStamp;

         // ToList takes a copy first, because RemoveItem changes Itens and changing a List during
         // its own enumeration throws InvalidOperationException.
         this.RemoveItens(this.Itens.ToList());

         foreach (var itemDTO in pedidoDTO.Itens)
         {
            var item = new PedidoDeVendaBO.Item()
            {
               Id = itemDTO.Id,
               IdItemDeEstoque = itemDTO.InfoItemDeEstoque.Id,
               IdLavoura = itemDTO.InfoLavoura?.Id,
               IdLocalDeArmazenagem = itemDTO.InfoLocalDeArmazenagem?.Id,
               IdPedido = itemDTO.IdPedido,
               PrecoUnitario = itemDTO.PrecoUnitario,
               Quantidade = itemDTO.Quantidade,
               Valor = itemDTO.Valor
            };

            this.AdicionaItem(item);
         }
      }

      /// <summary>
      /// Adds one SAIDA movement per located line to the matching stock card, recalculates every
      /// card, then copies each movement's ValorMovimento back into the line. Returns the events
      /// produced by the recalculations.
      /// </summary>
      public List<EventoBO> BaixaEstoques(IEnumerable<FichaDeEstoqueBO> fichasDeEstoque)
      {
         var usuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao();
         // Cards are keyed by (location, item, lot); two cards with the same key make ToDictionary
         // throw an ArgumentException.
         var mf = fichasDeEstoque.ToDictionary(f => (f.IdLocalDeArmazenagem, f.IdItemDeEstoque, f.IdLote), f => f);
         
         foreach (var item in this.Itens.Where(i => i.IdLocalDeArmazenagem.HasValue))
         {
            var id = (item.IdLocalDeArmazenagem.Value, item.IdItemDeEstoque, item.IdLote);

            // A line whose location, item and lot match no supplied card stops the whole operation
            // before any card is recalculated.
            if (!mf.ContainsKey(id))
            {
               throw new Exception($"Ficha de estoque do produto {item.IdItemDeEstoque} no local {item.IdLocalDeArmazenagem} não encontrada!");
            }

            var ficha = mf[id];

            var novoItem = new FichaDeEstoqueBO.Item()
            {
               DataEHora = DateTime.Now,
               DataReferencia = this.DataDeEmissao,
               Historico = "PEDIDO DE VENDA " + (this.NumeroDoPedido ?? this.Id.ToString()),
               IdItemDeEstoque = item.IdItemDeEstoque,
               IdOrigem = item.Id,
               IdUnidadeDeMedida = ficha.ItemDeEstoque.IdUnidade,
               IdUnidadeDeVolume = ficha.ItemDeEstoque.IdUnidade,
               IdUsuario = usuario.Id,
               Multiplo = 1,
               Natureza = "SAIDA",
               NumeroDeVolumes = 1,
               NumeroDocumento = "Pedido " + (this.NumeroDoPedido ?? this.Id.ToString()),
               Origem = "Item de Pedido de Venda",
               QuantidadeMovimento = item.Quantidade,
               Repositorio = this.repositorio
            };

            ficha.Itens.Add(novoItem);
         }

         var sb = new StringBuilder();
         var eventos = new List<EventoBO>();
         
         // Every card is recalculated even after a failure; the messages are gathered so the
         // single exception thrown below lists all failing cards at once.
         foreach (var ficha in mf.Values)
         {
            try
            {
               var eventosDaFicha = ficha.Recalcula();

               if (eventosDaFicha.Any())
               {
                  eventos.AddRange(eventosDaFicha);
               }
            }
            catch (Exception ex)
            {
               sb.AppendLine(ex.Message);
            }
         }

         if (sb.Length > 0)
         {
            throw new Exception(sb.ToString());
         }

         // Runs only after all recalculations have succeeded, so each line reads ValorMovimento
         // from the movement it added in the first loop, found by Origem and the line's Id.
         foreach (var item in this.Itens.Where(i => i.IdLocalDeArmazenagem.HasValue))
         {
            var idFicha = (item.IdLocalDeArmazenagem.Value, item.IdItemDeEstoque, item.IdLote);
            var movimento = mf[idFicha].Itens.FirstOrDefault(i => i.Origem == "Item de Pedido de Venda" && i.IdOrigem == item.Id);
            
            if (movimento == null)
            {
               throw new Exception("Movimento de estoque não encontrado!");
            }

            item.ValorDaBaixaDeEstoque = movimento.ValorMovimento;
         }

         return eventos;
      }

      /// <summary>
      /// Builds one entry from the values written by BaixaEstoques: per located line a credit on
      /// the stock group's account and a debit of the same amount on a cost account tied to the
      /// line's business unit.
      /// </summary>
      public LancamentoContabilBO ContabilizaBaixasDeEstoque()
      {
         var contaDeCMV = this.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CMV");

         var lancamento = new LancamentoContabilBO()
         {
            DataReferencia = this.DataDeEmissao,
            Historico = $"BAIXAS DE ESTOQUE CONFORME PEDIDO DE VENDA NÚMERO {this.Id}",
            IdAnoAgricola = this.repositorio.AnosAgricolas.ConsultaAno(this.DataDeEmissao)?.Id ?? 0,
            IdEmpresa = this.IdEmpresa,
            IdOrigem = this.Id,
            NumeroDocumento = $"Pedido de Venda {this.Id}",
            Origem = "Pedido de Venda",
            Repositorio = this.repositorio,
            Valor = 0M
         };

         foreach (var item in this.Itens.Where(i => i.IdLocalDeArmazenagem.HasValue))
         {
            var partidaDoEstoque = new LancamentoContabilBO.Partida()
            {
               IdContaContabil = item.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
               ValorCredito = item.ValorDaBaixaDeEstoque
            };

            lancamento.AdicionaPartida(partidaDoEstoque);

            var partidaDeDespesa = new LancamentoContabilBO.Partida()
            {
               IdUnidadeDeNegocios = item.LocalDeArmazenagem.IdUnidadeDeNegocio 
                  ?? throw new Exception("Unidade de negócio de " + item.LocalDeArmazenagem.Nome + " não definida!"),

               IdContaContabil = (item.ItemDeEstoque.IdCultura != null ? item.ItemDeEstoque.Cultura.IdContaCmv : contaDeCMV.Id).GetValueOrDefault(),
               Quantidade = item.Quantidade,
               ValorDebito = item.ValorDaBaixaDeEstoque
            };

            lancamento.AdicionaPartida(partidaDeDespesa);
         }

         lancamento.ConsolidaPartidas();
         // Valor is the sum of debits after consolidation, with null debits counted as 0; it
         // starts at 0 and is only set here, before Valida checks the entry.
         lancamento.Valor = lancamento.Debitos.Sum(d => d.ValorDebito.GetValueOrDefault());
         
         lancamento.Valida();

         return lancamento;
      }

      /// <summary>
      /// One order line; its navigation properties load lazily through the shared repository and
      /// cache the result until the matching id changes.
      /// </summary>
      public class Item : BasicBO
      {
         private int idPedido;
         private int idItemDeEstoque;
         private int? idLocalDeArmazenagem;
         private int? idLavoura;
         private int? idLote;
         private decimal precoUnitario;
         private decimal quantidade;
         private decimal valor;
         private decimal valorDaBaixaDeEstoque;

         private ItemDeEstoqueBO itemDeEstoque;
         private LocalDeArmazenagemBO localDeArmazenagem;
         private LoteDeEstoqueBO lote;
         private LavouraBO lavoura;

         public int IdPedido 
         { 
            get => idPedido; 
            set { if (idPedido == value) return; idPedido = value; ln("IdPedido"); } 
         }

         public int IdItemDeEstoque 
         { 
            get => idItemDeEstoque; 
            // Clearing the cached object makes the next read of ItemDeEstoque fetch the new id
            // from the repository.
            set { if (idItemDeEstoque == value) return; idItemDeEstoque = value; ln("ItemDeEstoque"); ln("IdItemDeEstoque"); this.itemDeEstoque = null; } 
         }

         public int? IdLocalDeArmazenagem 
         { 
            get => idLocalDeArmazenagem; 
            set { if (idLocalDeArmazenagem == value) return; idLocalDeArmazenagem = value; ln("LocalDeArmazenagem"); ln("IdLocalDeArmazenagem"); this.localDeArmazenagem = null; } 
         }

         public int? IdLavoura 
         { 
            get => idLavoura; 
            set { if (idLavoura == value) return; idLavoura = value; ln("Lavoura"); ln("IdLavoura"); this.lavoura = null; } 
         }

         public int? IdLote 
         { 
            get => idLote; 
            set { if (idLote == value) return; idLote = value; ln("Lote"); ln("IdLote"); this.lote = null; } 
         }
         
         public decimal PrecoUnitario 
         { 
            get => precoUnitario; 
            set { if (decimal.Equals(precoUnitario, value)) return; precoUnitario = value; ln("PrecoUnitario"); } 
         }

         public decimal Quantidade 
         { 
            get => quantidade; 
            set { if (decimal.Equals(quantidade, value)) return; quantidade = value; ln("Quantidade"); } 
         }

         public decimal Valor 
         { 
            get => valor; 
            set { if (decimal.Equals(valor, value)) return; valor = value; ln("Valor"); } 
         }

         public decimal ValorDaBaixaDeEstoque
         {
            get => valorDaBaixaDeEstoque;
            set { if (decimal.Equals(valorDaBaixaDeEstoque, value)) return; valorDaBaixaDeEstoque = value; ln("ValorDaBaixaDeEstoque"); }
         }

         /// <summary>
         /// Fetches and caches the stock item on first read; an id with no record throws, so this
         /// never returns null.
         /// </summary>
         public ItemDeEstoqueBO ItemDeEstoque 
         { 
            get 
            { 
               if (this.itemDeEstoque != null) return this.itemDeEstoque;
               
               this.itemDeEstoque = this.repositorio.ItensDeEstoque.Consulta(this.idItemDeEstoque);
               
               if (this.itemDeEstoque == null)
               {
                  throw new Exception($"Item de estoque {this.idItemDeEstoque} não encontrado!");
               }
               
               // Keeps the loaded object's own repository when it has one and only otherwise hands
               // it this line's repository.
               itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;

               return this.itemDeEstoque; 
            } 
         }

         public LocalDeArmazenagemBO LocalDeArmazenagem 
         { 
            get 
            { 
               if (this.localDeArmazenagem != null) return this.localDeArmazenagem;

               // With no location id this returns null instead of querying.
               if (!this.idLocalDeArmazenagem.HasValue) return null;
 
               this.localDeArmazenagem = this.repositorio.LocaisDeArmazenagem.ConsultaLocal(this.idLocalDeArmazenagem.Value);
               
               if (this.localDeArmazenagem == null)
               {
                  throw new Exception($"Local de armazenagem {this.idLocalDeArmazenagem} não encontrado!");
               }

               localDeArmazenagem.Repositorio = localDeArmazenagem.Repositorio ?? repositorio;

               return this.localDeArmazenagem; 
            } 
         }

         public LoteDeEstoqueBO Lote 
         { 
            get 
            { 
               if (this.lote != null) return this.lote;

               // With no lot id this returns null; unlike the other getters, a lot id that finds
               // no record is not turned into an exception here.
               if (!this.idLote.HasValue) return null;

               this.lote = this.repositorio.LotesDeEstoque.ConsultaLote(this.idLote.Value);

               lote.Repositorio = lote.Repositorio ?? repositorio;

               return this.lote; 
            } 
         }

         public LavouraBO Lavoura 
         { 
            get 
            { 
               if (this.lavoura != null) return this.lavoura;

               if (!this.idLavoura.HasValue) return null;

               this.lavoura = this.repositorio.Lavouras.Consulta(this.idLavoura.Value);

               if (this.lavoura == null)
               {
                  throw new Exception($"Lavoura {this.idLavoura} não encontrada!");
               }

               lavoura.Repositorio = lavoura.Repositorio ?? repositorio;

               return this.lavoura; 
            } 
         }

         /// <summary>
         /// Handler for the order's PropertyChanged: on "Id" the line adopts the new order Id, and
         /// on "Repositorio" it adopts the order's repository; any other property name is ignored.
         /// </summary>
         public void PedidoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
         {
            switch (e.PropertyName)
            {
               case "Id":
                  this.IdPedido = (sender as PedidoDeVendaBO).Id; break;
               case "Repositorio":
                  this.repositorio = (sender as PedidoDeVendaBO).Repositorio; break;
            }
         }
      }
   }
}
