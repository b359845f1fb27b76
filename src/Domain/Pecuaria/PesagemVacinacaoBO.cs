/*
 * Holds one weighing and vaccination event: a date, a livestock location, an optional storage
 * location, animal lines (Item) and the stock inputs used (Insumo), where each line's SubItem
 * entries give the quantity of each input for that animal. Atualiza rebuilds this state from a
 * DTO, reusing saved children by Id and pairing sub-items with inputs by position. The Gera
 * methods then derive other records from it: a weighing movement, transfer movement pairs, and
 * stock exits for consumed inputs, which ContabilizaConsumo turns into an accounting entry. The
 * repository set here is handed to the children and used for every lazy lookup, so it must be set
 * before any lookup or Gera call.
 */
using Constants.VO;
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Pecuaria
{
    /// <summary>
    /// Change-notifying business object; each property setter returns early when the value is
    /// unchanged, so notifications fire only on real changes.
    /// </summary>
    public class PesagemVacinacaoBO : BasicBO
    {
        /// <summary>
        /// Raw key that LocalDePecuaria loads from; the setter drops the cached object so the next
        /// read reloads it.
        /// </summary>
        private int idLocalDePecuaria;
        /// <summary>
        /// Null means no storage location; GeraBaixasDeEstoqueDeInsumos throws in that case and
        /// LocalDeArmazenagem returns null.
        /// </summary>
        private int? idLocalDeArmazenagem;

        /// <summary>
        /// Lazily loaded caches; both are reset to null whenever their matching Id property
        /// changes.
        /// </summary>
        private LocalDePecuariaBO localDePecuaria;
        private LocalDeArmazenagemBO localDeArmazenagem;

        private DateTime pf; public DateTime DataRealizacao {
            get => pf;
            set { if (DateTime.Equals(pf, value)) return; pf = value; notify(nameof(DataRealizacao)); } }

        /// <summary>
        /// Pushes the new repository into every line already in Itens, and each Item passes it on
        /// to its sub-items; lines added later get it from AdicionaItem instead.
        /// </summary>
        public Domain.interfaces.IRepositorio Repositorio {
            get => repositorio;
            set {
                if (Equals(repositorio, value)) return;
                repositorio = value;
                foreach (var item in Itens) item.Repositorio = value;
                notify(nameof(Repositorio));
            }
        }
        /// <summary>
        /// Notifies LocalDePecuaria as well as the Id, because the object view is stale once the
        /// key changes; clearing the cache makes the next read fetch the new location.
        /// </summary>
        public int IdLocalDePecuaria
        {
            get => idLocalDePecuaria;
            set
            {
                if (idLocalDePecuaria == value) return;
                idLocalDePecuaria = value;
                notify(nameof(LocalDePecuaria));
                notify(nameof(IdLocalDePecuaria));
                localDePecuaria = null;
            }
        }
        public int? IdLocalDeArmazenagem {
            get => idLocalDeArmazenagem;
            set {
                if (idLocalDeArmazenagem == value) return;
                idLocalDeArmazenagem = value;
                notify(nameof(LocalDeArmazenagem));
                notify(nameof(IdLocalDeArmazenagem));
                localDeArmazenagem = null;
            }
        }

        /// <summary>
        /// Loads on first read and caches the result; a lookup that returns null throws instead of
        /// caching null, so the next read tries again.
        /// </summary>
        public LocalDePecuariaBO LocalDePecuaria
        {
            get
            {
                if(localDePecuaria != null) return localDePecuaria;

                localDePecuaria = repositorio.LocaisDePecuaria.Consulta(idLocalDePecuaria);
                if (localDePecuaria == null) throw new Exception("Local de pecuária não encontrado!");
                localDePecuaria.Repositorio = repositorio;
                return localDePecuaria;
            }
        }

        /// <summary>
        /// Returns null, without a lookup, when no storage Id is set; a set Id that the repository
        /// does not find throws.
        /// </summary>
        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                if (localDeArmazenagem != null) return localDeArmazenagem;
                if (idLocalDeArmazenagem == null) return null;

                localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(idLocalDeArmazenagem.Value);
                if(localDeArmazenagem == null) throw new Exception("Local de armazenagem não encontrado!");
                localDeArmazenagem.Repositorio = repositorio;
                return localDeArmazenagem;
            }
        }

        /// <summary>
        /// Read-only reference, but the list itself is mutable; the Adiciona methods are what stamp
        /// the parent Id and repository on entries.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();
        public List<Insumo> Insumos { get; } = new List<Insumo>();
        /// <summary>
        /// Lines that stay at this location and carry a positive weight; a line with Peso 0 or a
        /// destination is left out. Builds a new list on each read.
        /// </summary>
        public List<Item> ItensDePesagem
        {
            get
            {
                return Itens.Where(i => i.IdLocalDeDestino == null && i.Peso > 0).ToList();
            }
        }
        /// <summary>
        /// Any line with a destination counts, whatever its weight, so one line can be both a
        /// transfer and, through calculaConsumos, a consumer of inputs.
        /// </summary>
        public List<Item> ItensDeTransferencia
        {
            get
            {
                return Itens.Where(i => i.IdLocalDeDestino != null).ToList();
            }
        }
        /// <summary>
        /// Lines with a non-empty bull name; null and "" are both excluded.
        /// </summary>
        public List<Item> ItensDeCobertura
        {
            get
            {
                return Itens.Where(i => !String.IsNullOrEmpty(i.NomeDoTouro)).ToList();
            }
        }

        /// <summary>
        /// Stamps the current Id, so an input added while this object still has Id 0 carries 0 as
        /// its parent.
        /// </summary>
        public void AdicionaInsumo(Insumo insumo)
        {
            insumo.IdPesagemVacinacao = this.Id;
            insumo.Repositorio = repositorio;
            Insumos.Add(insumo);
        }
        public void AdicionaInsumos(IEnumerable<Insumo> insumos)
        {
            foreach (var insumo in insumos) AdicionaInsumo(insumo);
        }
        public void AdicionaItem(Item item)
        {
            item.IdPesagemVacinacao = this.Id;
            item.Repositorio = repositorio;
            Itens.Add(item);
        }
        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens) AdicionaItem(item);
        }

        /// <summary>
        /// Copies the header, then rebuilds Insumos and Itens in DTO order, and finally rebuilds
        /// every line's sub-items by position against the new Insumos list.
        /// </summary>
        public void Atualiza(PesagemVacinacaoDTO dto)
        {
            DataRealizacao = dto.DataRealizacao;
            IdLocalDeArmazenagem = dto.IdLocalDeArmazenagem;
            IdLocalDePecuaria = dto.IdLocalDePecuaria;

            TimeStamp = dto.TimeStamp;

            // Indexes the saved inputs (Id not 0) so DTO entries with a matching Id update that
            // same object; two saved inputs with the same Id would make ToDictionary throw.
            var insumos = Insumos.Where(i => i.Id != 0).ToDictionary(i => i.Id);

            Insumos.Clear();

            foreach (var insumo in dto.Insumos)
            {
                // A DTO entry with Id 0 or with an Id not held here gets a new Insumo; saved
                // inputs missing from the DTO are dropped by the Clear above.
                var x = insumos.ContainsKey(insumo.Id) ? insumos[insumo.Id] : new Insumo();

                x.IdItemDeEstoque = insumo.IdItemDeEstoque;

                AdicionaInsumo(x);
            }

            // Same keyed reuse for animal lines, so a saved line keeps its Id and TimeStamp while
            // its fields are overwritten from the DTO.
            var itens = Itens.Where(i => i.Id != 0).ToDictionary(i => i.Id);

            Itens.Clear();

            foreach (var item in dto.Itens)
            {
                var x = itens.ContainsKey(item.Id) ? itens[item.Id] : new Item();
                
                x.CodigoAnimal = item.CodigoAnimal;
                x.CodigoAntigo = item.CodigoAntigo;
                x.IdAnimal = item.IdAnimal;
                x.IdLocalDeDestino = item.IdLocalDeDestino;
                x.Peso = item.Peso;
                x.NomeDoTouro = item.NomeDoTouro;

                AdicionaItem(x);
            }

            // Depends on Itens having just been rebuilt in the same order as dto.Itens, so index i
            // is the same line on both sides.
            for(var i = 0; i < dto.Itens.Count; i++)
            {
                var itemdto = dto.Itens[i];
                var item = Itens[i];
                
                // Sub-items are always rebuilt from scratch; only Quantidade comes from the DTO,
                // and the ids come from the current input and line.
                item.SubItens.Clear();

                // Sub-item j must belong to input j: each DTO line needs at least Insumos.Count
                // sub-items in the same order as dto.Insumos, or the index read fails.
                for(var j = 0; j < Insumos.Count; j++)
                {
                    var insumo = Insumos[j];
                    var subitemdto = itemdto.SubItens[j];

                    var subitem = new SubItem
                    {
                        IdInsumoDePesagemVacinacao = insumo.Id,
                        IdItemDePesagemVacinacao = item.Id,
                        Quantidade = subitemdto.Quantidade
                    };

                    item.AdicionaSubItem(subitem);
                }
            }
        }

        /// <summary>
        /// Returns null when no line qualifies; otherwise makes one Pesagem movement at the
        /// livestock location with one entry per animal and its weight.
        /// </summary>
        public MovimentoDeRebanhoBO GeraMovimentoDePesagem()
        {
            var itensdepesagem = this.ItensDePesagem;

            if (!itensdepesagem.Any()) return null;

            var mov = new MovimentoDeRebanhoBO
            {
                Data = DataRealizacao,
                IdLocal = IdLocalDePecuaria,
                IdPesagemVacinacao = Id,
                IdTipoDeMovimento = TipoDeMovimentoDeRebanhoVO.Pesagem.Id,
                NumeroDocumento = String.Format("Pesagem/vacinação {0}", Id),
                Repositorio = this.repositorio,
                UnidadeDoPreco = "Cabeça"
            };

            foreach (var item in itensdepesagem)
            {
                var i = new MovimentoDeRebanhoBO.Item
                {
                    IdAnimal = item.IdAnimal,
                    Peso = item.Peso,
                    Repositorio = repositorio
                };

                mov.AdicionaItem(i);
            }

            return mov;
        }

        /// <summary>
        /// Groups lines by destination and makes one transfer per destination: an exit movement at
        /// this location and an entry movement at the destination with the same animals and
        /// weights. For example, lines going to 5, 5 and 7 give two transfers, the first with two
        /// animals in each movement. Returns null, not an empty list, when no line has a
        /// destination.
        /// </summary>
        public List<TransferenciaDeAnimaisBO> GeraTransferenciasDeAnimais()
        {
            var itenstransferencia = ItensDeTransferencia;

            if (!itenstransferencia.Any()) return null;

            // Value is safe here because ItensDeTransferencia keeps only lines with a destination.
            var itensPorLocalDeDestino = itenstransferencia.ToLookup(i => i.IdLocalDeDestino.Value);

            var transferencias = new List<TransferenciaDeAnimaisBO>();

            foreach (var itensDoLocal in itensPorLocalDeDestino)
            {
                var transf = new TransferenciaDeAnimaisBO
                {
                    IdPesagemVacinacao = Id,
                    Repositorio = repositorio
                };

                transferencias.Add(transf);

                transf.MovimentoDeOrigem = new MovimentoDeRebanhoBO
                {
                    Data = DataRealizacao,
                    IdLocal = IdLocalDePecuaria,
                    IdPesagemVacinacao = Id,
                    IdTipoDeMovimento = TipoDeMovimentoDeRebanhoVO.SaidaPorTransferencia.Id,
                    NumeroDocumento = String.Format("Pesagem/vacinação {0}", Id),
                    Repositorio = this.repositorio,
                    UnidadeDoPreco = "Cabeça"
                };

                foreach (var item in itensDoLocal)
                {
                    var i = new MovimentoDeRebanhoBO.Item
                    {
                        IdAnimal = item.IdAnimal,
                        Peso = item.Peso,
                        Repositorio = repositorio
                    };

                    transf.MovimentoDeOrigem.AdicionaItem(i);
                }

                transf.MovimentoDeDestino = new MovimentoDeRebanhoBO
                {
                    Data = DataRealizacao,
                    IdLocal = itensDoLocal.Key,
                    IdPesagemVacinacao = Id,
                    IdTipoDeMovimento = TipoDeMovimentoDeRebanhoVO.EntradaPorTransferencia.Id,
                    NumeroDocumento = String.Format("Pesagem/vacinação {0}", Id),
                    Repositorio = this.repositorio,
                    UnidadeDoPreco = "Cabeça"
                };
                
                foreach (var item in itensDoLocal)
                {
                    var i = new MovimentoDeRebanhoBO.Item
                    {
                        IdAnimal = item.IdAnimal,
                        Peso = item.Peso,
                        Repositorio = repositorio
                    };

                    transf.MovimentoDeDestino.AdicionaItem(i);
                }
            }

            return transferencias;
        }
        
        /// <summary>
        /// Makes one stock exit at the storage location for each positive consumption group, valued
        /// at the current average cost read from that location's balance.
        /// </summary>
        public List<MovimentoDeEstoqueBO> GeraBaixasDeEstoqueDeInsumos(int idUsuario)
        {
            if (!IdLocalDeArmazenagem.HasValue)
                throw new Exception("Local de armazenagem não informado!");

            // Zero and negative totals are skipped, so an input given to nobody makes no movement.
            var consumos = calculaConsumos().Where(c => c.Quantidade > 0);

            var itensdeestoque = consumos.Select(c => c.IdItemDeEstoque);

            // Balances are read in one call for all consumed stock items and indexed by item; an
            // item with no balance falls back to a default SaldoDeEstoqueDTO below.
            var saldosatuais = repositorio.SaldosDeEstoque.ListaSaldosAtuaisDoLocal(IdLocalDeArmazenagem.Value, itensdeestoque).ToDictionary(s => s.IdItem);

            var movimentos = new List<MovimentoDeEstoqueBO>();

            foreach (var consumo in consumos)
            {
                var saldoatual = saldosatuais.ContainsKey(consumo.IdItemDeEstoque) ? saldosatuais[consumo.IdItemDeEstoque] : new SaldoDeEstoqueDTO();

                // DataEHora is the moment of creation while DataReferencia is the event date; the
                // history prints the quantity with at most one decimal digit and no leading zero,
                // so 0.4 shows as ".4".
                var mov = new MovimentoDeEstoqueBO
                {
                    CustoMedio = saldoatual.CustoMedio,
                    DataEHora = DateTime.Now,
                    DataReferencia = DataRealizacao,
                    Historico = String.Format("CONSUMO DE {0:#.#} {1} DE {2} EM {3}",
                        consumo.Quantidade,
                        consumo.ItemDeEstoque.Unidade.Abreviatura,
                        consumo.ItemDeEstoque.Nome,
                        consumo.LocalDeDestino.Nome
                    ),
                    IdItem = consumo.IdItemDeEstoque,
                    IdLocal = IdLocalDeArmazenagem.Value,
                    IdOrigem = Id,
                    IdUnidadeDeMedida = consumo.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = consumo.ItemDeEstoque.IdUnidade,
                    IdUsuario = idUsuario,
                    LocalDePecuaria = consumo.LocalDeDestino,
                    Multiplo = 1,
                    Natureza = "SAIDA",
                    NumeroDeVolumes = consumo.Quantidade,
                    NumeroDocumento = Id.ToString(),
                    Origem = "Pesagem/vacinação",
                    Quantidade = consumo.Quantidade,
                    Repositorio = repositorio,
                    Valor = Math.Round(saldoatual.CustoMedio * consumo.Quantidade, 2)
                };

                movimentos.Add(mov);
            }

            return movimentos;
        }

        /// <summary>
        /// Returns null for a null or empty list; otherwise needs an active agricultural year
        /// covering DataRealizacao and takes the company from the storage location, so
        /// IdLocalDeArmazenagem has to be set.
        /// </summary>
        public LancamentoContabilBO ContabilizaConsumo(IEnumerable<MovimentoDeEstoqueBO> movimentosDeEstoque)
        {
            if (movimentosDeEstoque == null || !movimentosDeEstoque.Any()) return null;

            var anoAgricola = repositorio.AnosAgricolas.ConsultaAno(DataRealizacao);

            if (anoAgricola == null) throw new Exception("Ano agrícola não encontrado!");

            anoAgricola.Repositorio = repositorio;

            // A year that exists but is closed still blocks posting, with its formatted year in
            // the message.
            if (!anoAgricola.Ativo) throw new Exception("O ano agrícola " + anoAgricola.AnoFormatado + " está encerrado!");

            var lancamento = new LancamentoContabilBO
            {
                Repositorio = repositorio,
                DataReferencia = DataRealizacao,
                Historico = "CONSUMO DE VACINAS E MEDICAMENTOS EM " + LocalDePecuaria.Nome,
                IdAnoAgricola = anoAgricola.Id,
                IdEmpresa = LocalDeArmazenagem.IdEmpresa,
                IdOrigem = Id,
                NumeroDocumento = Id.ToString(),
                Origem = "Pesagem/vacinação",
                Valor = movimentosDeEstoque.Sum(m => m.Valor)
            };

            // One debit per movement to its stock group's cost account, at the cost centre of the
            // location the animals went to; a group without a cost account stops the whole entry
            // before any credit is added.
            foreach (var mov in movimentosDeEstoque)
            {
                if (mov.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa == null)
                    throw new Exception("Conta de custo não definida para o grupo de estoque " + mov.ItemDeEstoque.GrupoDeEstoque.Nome + "!");

                var d = new LancamentoContabilBO.Partida
                {
                    Historico = mov.ItemDeEstoque.Nome,
                    IdCentroDeCustos = mov.LocalDePecuaria.CentroDeCusto.Id,
                    IdContaContabil = (int)mov.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa,
                    IdUnidadeDeNegocios = mov.LocalDePecuaria.CentroDeCusto.IdUnidade,
                    Quantidade = mov.Quantidade,
                    ValorDebito = mov.Valor
                };

                lancamento.AdicionaPartida(d);
            }

            // One credit per movement to the group's stock account for the same value, so total
            // debits equal total credits and equal the header Valor.
            foreach (var mov in movimentosDeEstoque)
            {
                var c = new LancamentoContabilBO.Partida
                {
                    Historico = mov.ItemDeEstoque.Nome,
                    IdContaContabil = mov.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    Quantidade = mov.Quantidade,
                    ValorCredito = mov.Valor
                };

                lancamento.AdicionaPartida(c);
            }

            // Consolidation runs before Valida, so validation checks the entry as it will be
            // returned.
            lancamento.ConsolidaPartidas();
            lancamento.Valida();

            return lancamento;
        }


        /// <summary>
        /// Sums sub-item quantities by stock item and by the location where the animal ends up: its
        /// destination, or this event's livestock location when it has none. For example, two
        /// animals staying at 3 with 2 each of stock item 10 and one sent to 8 with 1 give (10, 3)
        /// = 4 and (10, 8) = 1.
        /// </summary>
        private List<Consumo> calculaConsumos()
        {
            // Pega todos os subitens das pesagens (os quais contém o consumo de cada insumo por animal)
            var subitens = new List<SubItem>();

            // Takes sub-items from the lines themselves; the joins below then match them back by
            // Id, so a sub-item whose ids match no line or input drops out.
            foreach (var item in Itens)
                subitens.AddRange(item.SubItens);

            // Agrupa por cada insumo, para cada local de destino
            var consumos = (from subitem in subitens
                            join item in Itens on subitem.IdItemDePesagemVacinacao equals item.Id
                            join insumo in Insumos on subitem.IdInsumoDePesagemVacinacao equals insumo.Id
                            group subitem by new { insumo.IdItemDeEstoque, IdLocalDeDestino = (item.IdLocalDeDestino == null ? IdLocalDePecuaria : item.IdLocalDeDestino.Value) } into grupo
                            select new Consumo
                            {
                                // Two inputs that point at the same stock item fall into one
                                // group, so their quantities are added together.
                                IdItemDeEstoque = grupo.Key.IdItemDeEstoque,
                                IdLocalDeDestino = grupo.Key.IdLocalDeDestino,
                                Repositorio = repositorio,
                                Quantidade = grupo.Sum(s => s.Quantidade)
                            }).ToList();

            return consumos;
        }

        /// <summary>
        /// Classe auxiliar para calculo do consumo de cada item por local de destino
        /// </summary>
        class Consumo : BasicBO
        {
            /// <summary>
            /// Caches filled on first read of ItemDeEstoque and LocalDeDestino, each loaded through
            /// the shared repository.
            /// </summary>
            private Estoques.ItemDeEstoqueBO itemDeEstoque; 
            private LocalDePecuariaBO localDeDestino;

            private int pi; public int IdItemDeEstoque { get => pi; set { if (pi == value) return; pi = value; notify(nameof(ItemDeEstoque)); notify(nameof(IdItemDeEstoque)); } }
            private int pj; public int IdLocalDeDestino { get => pj; set { if (pj == value) return; pj = value; notify(nameof(LocalDeDestino)); notify(nameof(IdLocalDeDestino)); } }
            private decimal pk; public decimal Quantidade { get => pk; set { if (decimal.Equals(pk, value)) return; pk = value; notify(nameof(Quantidade)); } }

            /// <summary>
            /// Loads the stock item on first read; a missing item throws with its Id in the
            /// message.
            /// </summary>
            public Estoques.ItemDeEstoqueBO ItemDeEstoque {
                get
                {
                    if (itemDeEstoque != null) return itemDeEstoque;

                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(IdItemDeEstoque);

                    if (itemDeEstoque == null) throw new Exception(String.Format("Item de estoque {0} não encontrado!", IdItemDeEstoque));

                    itemDeEstoque.Repositorio = repositorio;

                    return itemDeEstoque;
                }
            }
            /// <summary>
            /// Loads the destination location, which GeraBaixasDeEstoqueDeInsumos copies into each
            /// stock movement and ContabilizaConsumo uses for the cost centre.
            /// </summary>
            public LocalDePecuariaBO LocalDeDestino {
                get
                {
                    if (localDeDestino != null) return localDeDestino;

                    localDeDestino = repositorio.LocaisDePecuaria.Consulta(IdLocalDeDestino);

                    if (localDeDestino == null) throw new Exception(String.Format("Local de destino {0} não encontrado!", IdLocalDeDestino));

                    localDeDestino.Repositorio = repositorio;

                    return localDeDestino;
                }
            }
        }

        /// <summary>
        /// One stock input applied in the event; sub-items point to it through its Id.
        /// </summary>
        public class Insumo : BasicBO
        {
            private int pl; public int IdPesagemVacinacao { get => pl; set { if (pl == value) return; pl = value; notify(nameof(IdPesagemVacinacao)); } }
            private int pm; public int IdItemDeEstoque { get => pm; set { if (pm == value) return; pm = value; notify(nameof(IdItemDeEstoque)); } }
        }

        /// <summary>
        /// One animal line: a null destination means the animal stays and is weighed, a destination
        /// makes it a transfer, and a bull name marks it for ItensDeCobertura.
        /// </summary>
        public class Item : BasicBO
        {
            private int pn; public int IdPesagemVacinacao { get => pn; set { if (pn == value) return; pn = value; notify(nameof(IdPesagemVacinacao)); } }
            private int po; public int IdAnimal { get => po; set { if (po == value) return; po = value; notify(nameof(IdAnimal)); } }
            private int? pp; public int? IdLocalDeDestino { get => pp; set { if (pp == value) return; pp = value; notify(nameof(IdLocalDeDestino)); } }
            private decimal pq; public decimal Peso { get => pq; set { if (decimal.Equals(pq, value)) return; pq = value; notify(nameof(Peso)); } }
            private string pr;  public string CodigoAnimal { get => pr; set { if (String.Equals(pr, value)) return; pr = value; notify(nameof(CodigoAnimal)); } }
            private string ps;  public string CodigoAntigo { get => ps; set { if (String.Equals(ps, value)) return; ps = value; notify(nameof(CodigoAntigo)); } }
            private string pt;  public string NomeDoTouro { get => pt; set { if (String.Equals(pt, value)) return; pt = value; notify(nameof(NomeDoTouro)); } }

            /// <summary>
            /// Keeps every sub-item on the same repository as its line whenever the line's
            /// repository changes.
            /// </summary>
            public IRepositorio Repositorio
            {
                get => repositorio;
                set
                {
                    if (Equals(repositorio, value)) return;
                    repositorio = value;
                    foreach (var subitem in SubItens) subitem.Repositorio = value;
                    notify(nameof(Repositorio));
                }
            }

            public List<SubItem> SubItens { get; } = new List<SubItem>();

            /// <summary>
            /// Stamps this line's current Id, overwriting whatever the caller put in
            /// IdItemDePesagemVacinacao.
            /// </summary>
            public void AdicionaSubItem(SubItem subitem)
            {
                subitem.IdItemDePesagemVacinacao = Id;
                subitem.Repositorio = repositorio;
                SubItens.Add(subitem);
            }
            public void AdicionaSubItens(IEnumerable<SubItem> subitens)
            {
                foreach (var subitem in subitens) AdicionaSubItem(subitem);
            }
            /// <summary>
            /// List.Remove drops the first equal entry and does nothing if the sub-item is absent.
            /// </summary>
            public void RemoveSubItem(SubItem subitem)
            {
                SubItens.Remove(subitem);
            }
            public void RemoveSubItens(IEnumerable<SubItem> subitens)
            {
                foreach (var subitem in subitens) RemoveSubItem(subitem);
            }
        }

        /// <summary>
        /// Quantity of one input given in one animal line, linked to both by their ids.
        /// </summary>
        public class SubItem : BasicBO
        {
            private int pu; public int IdPesagemVacinacao { get => pu; set { if (pu == value) return; pu = value; notify(nameof(IdPesagemVacinacao)); } }
            private int pv; public int IdItemDePesagemVacinacao { get => pv; set { if (pv == value) return; pv = value; notify(nameof(IdItemDePesagemVacinacao)); } }
            private int pw; public int IdInsumoDePesagemVacinacao { get => pw; set { if (pw == value) return; pw = value; notify(nameof(IdInsumoDePesagemVacinacao)); } }
            private decimal px; public decimal Quantidade { get => px; set { if (decimal.Equals(px, value)) return; px = value; notify(nameof(Quantidade)); } }
            
            /// <summary>
            /// Manter sincronizados Id, IdItemDePesagemVacinacao, IdInsumoDePesagemVacinacao E TimeStamp em EntityChanged, sempre.
            /// </summary>
            public void EntityChanged(object sender, PropertyChangedEventArgs e)
            {
                // Copies the named property from sender by reflection, so sender needs a readable
                // property of that name and type; other property names are ignored. The explicit
                // notify after each setter means a changed value is announced twice and an
                // unchanged one once.
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        Id = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender);
                        notify(nameof(Id));
                        break;
                    case nameof(IdItemDePesagemVacinacao):
                        IdItemDePesagemVacinacao = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender);
                        notify(nameof(IdItemDePesagemVacinacao));
                        break;
                    case nameof(IdInsumoDePesagemVacinacao):
                        IdInsumoDePesagemVacinacao = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender);
                        notify(nameof(IdInsumoDePesagemVacinacao));
                        break;
                    case nameof(TimeStamp):
                        TimeStamp = (byte[])sender.GetType().GetProperty(e.PropertyName).GetValue(sender);
                        notify(nameof(TimeStamp));
                        break;
                }
            }
        }
    }
}
