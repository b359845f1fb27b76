/*
 * Records how much feed a livestock location consumed on a reference date: head counts per animal
 * category, plus items that each give the per-head consumption of one stock item taken from one
 * storage location. Atualiza rebuilds the item list from a DTO, reusing existing items matched by
 * stock item and storage location and dropping lines whose total is zero. BaixaEstoques appends an
 * exit movement to each item's stock card, recalculates the cards and copies each resulting
 * movement value into the item's Valor. Contabiliza reads those values to build a balanced
 * accounting entry, so it depends on BaixaEstoques having run first. An item computes its total
 * from its owner's head counts and reports zero while it has no owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Evento;

namespace Domain.Pecuaria
{
    public class ConsumoDeRacoesDaPecuariaBO : BasicBO
    {
        public override int Id
        {
            get { return base.Id; }
        }

        /// <summary>
        /// Hides the base property so that a new repository also reaches every item already in
        /// Itens. Items added later get one through IncluiItem. LocalDePecuaria is notified because
        /// its lookup goes through the repository.
        /// </summary>
        public new Domain.interfaces.IRepositorio Repositorio
        {
            get { return base.Repositorio; }
            set
            {
                // The equality guard stops the same repository from being pushed to every item
                // again and stops repeated change notifications.
                if (Equals(Repositorio, value)) return;

                base.Repositorio = value;
                foreach (var item in Itens)
                    item.Repositorio = base.Repositorio;

                OnPropertyChanged(p => p.LocalDePecuaria);
                OnPropertyChanged(p => p.Repositorio);
            }
        }
        #region Relacionamentos

        /// <summary>
        /// Only IncluiItem adds entries and only Atualiza clears them. The list reference is fixed
        /// but its contents change.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();

        #endregion
        #region Campos

        /// <summary>
        /// The id is the source of truth and localDePecuaria is a lazy cache of it. The setter
        /// clears the cache so the next read loads the location again.
        /// </summary>
        private int idLocalDePecuaria;
        private LocalDePecuariaBO localDePecuaria;
        private DateTime data;
        /// <summary>
        /// The seven head counts are the multipliers that Item.ConsumoTotal applies to each item's
        /// per-head rates.
        /// </summary>
        private int numeroDeBezerros;
        private int numeroDeBezerras;
        private int numeroDeNovilhos;
        private int numeroDeNovilhas;
        private int numeroDeBois;
        private int numeroDeVacas;
        private int numeroDeTouros;

        #endregion
        #region Propriedades
        public DateTime DataDeReferencia
        {
            get { return data; }
            set
            {
                if (DateTime.Equals(data, value)) return;
                data = value;
                OnPropertyChanged(p => p.DataDeReferencia);
            }
        }

        public int IdLocalDePecuaria
        {
            get { return idLocalDePecuaria; }
            set
            {
                if (idLocalDePecuaria == value) return;
                idLocalDePecuaria = value;
                OnPropertyChanged(p => p.LocalDePecuaria);
                OnPropertyChanged(p => p.IdLocalDePecuaria);
                // Dropping the cached location makes LocalDePecuaria query the repository again
                // for the new id.
                localDePecuaria = null;
            }
        }

        public int NumeroDeBezerros
        {
            get { return numeroDeBezerros; }
            set
            {
                if (numeroDeBezerros == value) return;
                numeroDeBezerros = value;
                OnPropertyChanged(p => p.NumeroDeBezerros);
            }
        }

        public int NumeroDeBezerras
        {
            get { return numeroDeBezerras; }
            set
            {
                if (numeroDeBezerras == value) return;
                numeroDeBezerras = value;
                OnPropertyChanged(p => p.NumeroDeBezerras);
            }
        }

        public int NumeroDeNovilhos
        {
            get { return numeroDeNovilhos; }
            set
            {
                if (numeroDeNovilhos == value) return;
                numeroDeNovilhos = value;
                OnPropertyChanged(p => p.NumeroDeNovilhos);
            }
        }

        public int NumeroDeNovilhas
        {
            get { return numeroDeNovilhas; }
            set
            {
                if (numeroDeNovilhas == value) return;
                numeroDeNovilhas = value;
                OnPropertyChanged(p => p.NumeroDeNovilhas);
            }
        }

        public int NumeroDeBois
        {
            get { return numeroDeBois; }
            set
            {
                if (numeroDeBois == value) return;
                numeroDeBois = value;
                OnPropertyChanged(p => p.NumeroDeBois);
            }
        }

        public int NumeroDeVacas
        {
            get { return numeroDeVacas; }
            set
            {
                if (numeroDeVacas == value) return;
                numeroDeVacas = value;
                OnPropertyChanged(p => p.NumeroDeVacas);
            }
        }

        public int NumeroDeTouros
        {
            get { return numeroDeTouros; }
            set
            {
                if (numeroDeTouros == value) return;
                numeroDeTouros = value;
                OnPropertyChanged(p => p.NumeroDeTouros);
            }
        }


        /// <summary>
        /// Loads the location through the repositorio field on first access and caches it. It
        /// throws when no location has the id, so a missing location fails fast instead of
        /// returning null. The loaded object is given this record's repository.
        /// </summary>
        public LocalDePecuariaBO LocalDePecuaria
        {
            get
            {
                if (localDePecuaria != null)
                    return localDePecuaria;
                localDePecuaria = repositorio.LocaisDePecuaria.Consulta(idLocalDePecuaria);
                if (localDePecuaria == null)
                    throw new Exception(string.Format("Local de pecuária {0} não encontrado!", idLocalDePecuaria));
                localDePecuaria.Repositorio = Repositorio;
                return localDePecuaria;
            }
        }

        #endregion
        #region Metodos

        /// <summary>
        /// Links the item to this record by setting the current Id, the repository and the owner.
        /// Setting the owner is what lets the item's ConsumoTotal become non-zero. Duplicate items
        /// are not checked for.
        /// </summary>
        public void IncluiItem(Item item)
        {
            Itens.Add(item);
            item.IdConsumoDeRacoes = Id;
            item.Repositorio = repositorio;
            item.owner = this;
        }

        /// <summary>
        /// The header fields are copied before the items so the head counts are already in place
        /// when item totals are evaluated.
        /// </summary>
        public void Atualiza(ConsumoDeRacoesDaPecuariaDTO consumoDTO)
        {
            DataDeReferencia = consumoDTO.DataDeReferencia;
            IdLocalDePecuaria = consumoDTO.IdLocalDePecuaria;
            NumeroDeBezerros = consumoDTO.NumeroDeBezerros;
            NumeroDeBezerras = consumoDTO.NumeroDeBezerras;
            NumeroDeNovilhos = consumoDTO.NumeroDeNovilhos;
            NumeroDeNovilhas = consumoDTO.NumeroDeNovilhas;
            NumeroDeBois = consumoDTO.NumeroDeBois;
            NumeroDeVacas = consumoDTO.NumeroDeVacas;
            NumeroDeTouros = consumoDTO.NumeroDeTouros;

            // Anonymous-type keys compare by value on both ids. ToDictionary throws if two
            // existing items share the same stock item and storage location.
            var itensExistentes = Itens.ToDictionary(i => new { i.IdItemDeEstoque, i.IdLocalDeArmazenagem });
            // Clearing the list drops every item that the DTO no longer carries. Matching items
            // come back from the dictionary.
            Itens.Clear();

            foreach (var itemDTO in consumoDTO.Itens)
                {
                // Lines whose DTO total is zero are skipped. An existing item on such a line is
                // removed instead of being kept with no consumption.
                if(itemDTO.ConsumoTotal == 0)
                    continue;

                // A reused instance keeps its Valor and its cached lookups. The ids written next
                // are equal to the key, so those setters change nothing and do not clear the
                // caches.
                var item = itensExistentes.ContainsKey(new { itemDTO.IdItemDeEstoque, itemDTO.IdLocalDeArmazenagem }) ? itensExistentes[new { itemDTO.IdItemDeEstoque, itemDTO.IdLocalDeArmazenagem }] : new Item();
                item.IdItemDeEstoque = itemDTO.IdItemDeEstoque;
                item.IdLocalDeArmazenagem = itemDTO.IdLocalDeArmazenagem;
                item.ConsumoPorBezerro = itemDTO.ConsumoPorBezerro;
                item.ConsumoPorBezerra = itemDTO.ConsumoPorBezerra;
                item.ConsumoPorNovilho = itemDTO.ConsumoPorNovilho;
                item.ConsumoPorNovilha = itemDTO.ConsumoPorNovilha;
                item.ConsumoPorBoi = itemDTO.ConsumoPorBoi;
                item.ConsumoPorVaca = itemDTO.ConsumoPorVaca;
                item.ConsumoPorTouro = itemDTO.ConsumoPorTouro;
                IncluiItem(item);
            }
        }
        
        /// <summary>
        /// Posts one exit per item on the matching stock card, recalculates the cards and returns
        /// the events they produce. The caller must supply a card for every item's storage location
        /// and stock item pair.
        /// </summary>
        public List<EventoBO> BaixaEstoques(IEnumerable<FichaDeEstoqueBO> fichasDeEstoque)
        {
            var usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();
            // Cards are keyed by storage location and stock item, in that member order. The
            // lookups below must build the key with the same names and order, or it becomes a
            // different anonymous type. Duplicate cards throw here.
            var fichas = fichasDeEstoque.ToDictionary(f => new { f.IdLocalDeArmazenagem, f.IdItemDeEstoque });

            foreach (Item item in Itens)
            {
                // Building this message reads ItemDeEstoque and LocalDeArmazenagem, and either can
                // throw its own not-found exception first.
                if (!fichas.ContainsKey(new { item.IdLocalDeArmazenagem, item.IdItemDeEstoque }))
                    throw new Exception("Ficha de estoque de " + item.ItemDeEstoque.Nome + " em " + item.LocalDeArmazenagem.Nome + " não encontrada!");
                FichaDeEstoqueBO ficha = fichas[new { item.IdLocalDeArmazenagem, item.IdItemDeEstoque }];
                // The exit quantity is the whole ConsumoTotal, recorded as one volume with a
                // multiple of 1 in the stock item's unit. For example, a total of 120 gives
                // QuantidadeMovimento 120 and a history that starts with "CONSUMO DE 120 KG DE".
                // DataEHora is the time of posting and DataReferencia is the record's date.
                var itemFicha = new FichaDeEstoqueBO.Item
                {
                    DataEHora = DateTime.Now,
                    DataReferencia = DataDeReferencia,
                    Historico = string.Format("CONSUMO DE {0} KG DE {1} EM {2}", item.ConsumoTotal, item.ItemDeEstoque.Nome, LocalDePecuaria.Nome),
                    IdItemDeEstoque = item.IdItemDeEstoque,
                    IdOrigem = Id,
                    IdUnidadeDeMedida = ficha.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = ficha.ItemDeEstoque.IdUnidade,
                    IdUsuario = usuario.Id,
                    Multiplo = 1,
                    Natureza = "SAIDA",
                    NumeroDeVolumes = 1,
                    NumeroDocumento = Id.ToString(),
                    Origem = "Consumo de rações da pecuária",
                    QuantidadeMovimento = item.ConsumoTotal,
                    Repositorio = repositorio
                };
                ficha.Itens.Add(itemFicha);
            }

            var sb = new StringBuilder();
            var eventos = new List<EventoBO>();
            // Every supplied card is recalculated, including cards that no item touched. Failures
            // are collected so that one exception reports every card that failed.
            foreach (FichaDeEstoqueBO ficha in fichas.Values)
            {
                try
                {
                    var eventosDaFicha = ficha.Recalcula();
                    if (eventosDaFicha.Any())
                        eventos.AddRange(eventosDaFicha);
                }
                catch (Exception e)
                {
                    sb.AppendLine(e.Message);
                }
            }
            // When any card fails, the events from the cards that succeeded are not returned and
            // no item Valor is set.
            if (sb.Length > 0)
                throw new Exception(sb.ToString());

            // This step must run after Recalcula, because ValorMovimento is read from the card
            // entry that the recalculation priced.
            foreach (Item item in Itens)
            {
                // Takes the first entry on the card that has this origin and this record's Id.
                FichaDeEstoqueBO.Item movimentoFicha = fichas[new { item.IdLocalDeArmazenagem, item.IdItemDeEstoque }].Itens.FirstOrDefault(i => i.Origem == "Consumo de rações da pecuária" && i.IdOrigem == Id);
                if (movimentoFicha == null)
                    throw new Exception("Movimento de estoque não encontrado!");
                item.Valor = movimentoFicha.ValorMovimento;
            }

            return eventos;
        }

        /// <summary>
        /// Builds the accounting entry from the item values that BaixaEstoques wrote. Itens.First
        /// throws when there are no items, and the company is taken from the first item's storage
        /// location.
        /// </summary>
        public LancamentoContabilBO Contabiliza()
        {
            // The reference date must fall in a registered agricultural year that is still active.
            // Otherwise the method throws before any partida is built.
            var anoAgricola = repositorio.AnosAgricolas.ConsultaAno(DataDeReferencia);
            if (anoAgricola == null)
                throw new Exception(string.Format("Ano que contém {0:dd/MM/yyyy} não cadastrado!", DataDeReferencia));
            anoAgricola.Repositorio = repositorio;
            if (!anoAgricola.Ativo)
                throw new Exception("O ano " + anoAgricola.AnoFormatado + " está encerrado!");

            // The totals add up all items. For example, totals of 120 and 80 with values 300 and
            // 200 give QuantidadeTotal 200 and Valor 500.
            var lancamento = new LancamentoContabilBO
            {
                Repositorio = repositorio,
                DataReferencia = DataDeReferencia,
                Historico = string.Format("CONSUMO DE {0} KG DE RAÇÕES E CONCENTRADOS EM {1}", Itens.Sum(i => i.ConsumoTotal), LocalDePecuaria.Nome),
                IdAnoAgricola = anoAgricola.Id,
                IdEmpresa = Itens.First().LocalDeArmazenagem.IdEmpresa,
                IdOrigem = Id,
                NumeroDocumento = Id.ToString(),
                Origem = "Consumo de rações da pecuária",
                QuantidadeTotal = Itens.Sum(i => i.ConsumoTotal),
                Valor = Itens.Sum(i => i.Valor)
            };
            // Debit side: each item's value goes to the cost account of its stock group, on the
            // livestock location's cost center and business unit. A group without a cost account
            // aborts the whole entry.
            foreach (var item in Itens)
            {
                if (!item.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.HasValue)
                    throw new Exception("Conta de custo não definida para o grupo de estoque " + item.ItemDeEstoque.GrupoDeEstoque.Nome + "!");
                var partidaCusto = new LancamentoContabilBO.Partida
                {
                    Historico = item.ItemDeEstoque.Nome,
                    IdCentroDeCustos = LocalDePecuaria.CentroDeCusto.Id,
                    IdContaContabil = item.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.Value,
                    IdUnidadeDeNegocios = LocalDePecuaria.CentroDeCusto.IdUnidade,
                    Quantidade = item.ConsumoTotal,
                    ValorDebito = item.Valor
                };
                lancamento.AdicionaPartida(partidaCusto);
            }
            // Credit side: the same value per item goes to the stock group's own account, without
            // a cost center. Debits and credits therefore match, for example 500 on each side.
            foreach (var item in Itens)
            {
                var partidaEstoque = new LancamentoContabilBO.Partida
                {
                    Historico = item.ItemDeEstoque.Nome,
                    IdContaContabil = item.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    Quantidade = item.ConsumoTotal,
                    ValorCredito = item.Valor
                };
                lancamento.AdicionaPartida(partidaEstoque);
            }
            // Partidas are consolidated before validation, so Valida checks the consolidated set.
            lancamento.ConsolidaPartidas();
            lancamento.Valida();

            return lancamento;
        }
        
        #endregion

        /// <summary>
        /// One consumption line: per-head rates of one stock item drawn from one storage location.
        /// It holds lazily loaded references to that item and that location, and the Valor set by
        /// BaixaEstoques.
        /// </summary>
        public class Item : BasicBO
        {
            private ConsumoDeRacoesDaPecuariaBO dono;
            private int idConsumo;
            private int idLocalDeArmazenagem;
            private int idItemDeEstoque;
            private decimal bezerro;
            private decimal bezerra;
            private decimal novilho;
            private decimal novilha;
            private decimal boi;
            private decimal vaca;
            private decimal touro;
            private LocalDeArmazenagemBO localDeArmazenagem;
            private ItemDeEstoqueBO itemDeEstoque;
            private decimal valor;

            /// <summary>
            /// Each category's product is rounded to a whole number on its own before summing.
            /// Math.Round on decimal rounds halves to even, so 2.5 kg times 1 head gives 2 and 3.5
            /// times 1 gives 4. Casting a decimal beyond the int range throws OverflowException.
            /// </summary>
            public int ConsumoTotal
            {
                get
                {
                    if (owner == null) return 0;
                    int totalBezerros = (int)Math.Round(ConsumoPorBezerro * owner.NumeroDeBezerros, 0);
                    int totalBezerras = (int)Math.Round(ConsumoPorBezerra * owner.NumeroDeBezerras, 0);
                    int totalNovilhos = (int)Math.Round(ConsumoPorNovilho * owner.NumeroDeNovilhos, 0);
                    int totalNovilhas = (int)Math.Round(ConsumoPorNovilha * owner.NumeroDeNovilhas, 0);
                    int totalBois = (int)Math.Round(ConsumoPorBoi * owner.NumeroDeBois, 0);
                    int totalVacas = (int)Math.Round(ConsumoPorVaca * owner.NumeroDeVacas, 0);
                    int totalTouros = (int)Math.Round(ConsumoPorTouro * owner.NumeroDeTouros, 0);
                    return totalBezerros + totalBezerras + totalNovilhos + totalNovilhas + totalBois + totalVacas + totalTouros;
                }
            }

            /// <summary>
            /// ConsumoTotal is notified as well because the total is computed from the owner's head
            /// counts.
            /// </summary>
            protected internal ConsumoDeRacoesDaPecuariaBO owner
            {
                get { return this.dono; }
                set {
                    if (Equals(this.dono, value)) return;
                    this.dono = value;
                    OnPropertyChanged(p => p.ConsumoTotal);
                    OnPropertyChanged(p => p.owner);
                }
            }

            public int IdConsumoDeRacoes
            {
                get { return idConsumo; }
                set
                {
                    if (idConsumo == value) return;
                    idConsumo = value;
                    OnPropertyChanged(p => p.IdConsumoDeRacoes);
                }
            }

            public int IdLocalDeArmazenagem
            {
                get { return idLocalDeArmazenagem; }
                set
                {
                    if (idLocalDeArmazenagem == value) return;
                    idLocalDeArmazenagem = value;
                    OnPropertyChanged(p => p.LocalDeArmazenagem);
                    OnPropertyChanged(p => p.IdLocalDeArmazenagem);
                    // Clears the cached location so LocalDeArmazenagem loads it again for the new
                    // id.
                    localDeArmazenagem = null;
                }
            }

            public int IdItemDeEstoque {
                get { return idItemDeEstoque; }
                set
                {
                    if (idItemDeEstoque == value) return;
                    idItemDeEstoque = value;
                    OnPropertyChanged(p => p.ItemDeEstoque);
                    OnPropertyChanged(p => p.IdItemDeEstoque);
                    // Clears the cached stock item so ItemDeEstoque loads it again for the new id.
                    itemDeEstoque = null;
                }
            }

            /// <summary>
            /// Each rate setter also notifies ConsumoTotal, since the total is derived from the
            /// rates.
            /// </summary>
            public decimal ConsumoPorBezerro
            {
                get { return bezerro; }
                set
                {
                    if (decimal.Equals(bezerro, value)) return;
                    bezerro = value;
                    OnPropertyChanged(p => p.ConsumoTotal);
                    OnPropertyChanged(p => p.ConsumoPorBezerro);
                }
            }

            public decimal ConsumoPorBezerra
            {
                get { return bezerra; }
                set
                {
                    if (decimal.Equals(bezerra, value)) return;
                    bezerra = value;
                    OnPropertyChanged(p => p.ConsumoTotal);
                    OnPropertyChanged(p => p.ConsumoPorBezerra);
                }
            }

            public decimal ConsumoPorNovilho
            {
                get { return novilho; }
                set
                {
                    if (decimal.Equals(novilho, value)) return;
                    novilho = value;
                    OnPropertyChanged(p => p.ConsumoTotal);
                    OnPropertyChanged(p => p.ConsumoPorNovilho);
                }
            }

            public decimal ConsumoPorNovilha
            {
                get { return novilha; }
                set
                {
                    if (decimal.Equals(novilha, value)) return;
                    novilha = value;
                    OnPropertyChanged(p => p.ConsumoTotal);
                    OnPropertyChanged(p => p.ConsumoPorNovilha);
                }
            }

            public decimal ConsumoPorBoi
            {
                get { return boi; }
                set
                {
                    if (decimal.Equals(boi, value)) return;
                    boi = value;
                    OnPropertyChanged(p => p.ConsumoTotal);
                    OnPropertyChanged(p => p.ConsumoPorBoi);
                }
            }

            public decimal ConsumoPorVaca
            {
                get { return vaca; }
                set
                {
                    if (decimal.Equals(vaca, value)) return;
                    vaca = value;
                    OnPropertyChanged(p => p.ConsumoTotal);
                    OnPropertyChanged(p => p.ConsumoPorVaca);
                }
            }

            public decimal ConsumoPorTouro
            {
                get { return touro; }
                set
                {
                    if (decimal.Equals(touro, value)) return;
                    touro = value;
                    OnPropertyChanged(p => p.ConsumoTotal);
                    OnPropertyChanged(p => p.ConsumoPorTouro);
                }
            }

            /// <summary>
            /// Stays unset until BaixaEstoques copies the priced movement value into it.
            /// Contabiliza reads it for both the debit and the credit.
            /// </summary>
            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (decimal.Equals(valor, value)) return;
                    valor = value;
                    OnPropertyChanged(p => p.Valor);
                }
            }

            /// <summary>
            /// Loaded on first access and cached. It throws when the id matches no storage
            /// location.
            /// </summary>
            public LocalDeArmazenagemBO LocalDeArmazenagem
            {
                get
                {
                    if (localDeArmazenagem != null) return localDeArmazenagem;
                    {
                        localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(idLocalDeArmazenagem);
                        if (localDeArmazenagem == null)
                            throw new Exception(string.Format("Local de armazenagem {0} não encontrado!", idLocalDeArmazenagem));
                        return localDeArmazenagem;
                    }
                }
            }

            /// <summary>
            /// Loaded on first access and cached. The loaded item receives this item's repository
            /// so its own lookups, such as GrupoDeEstoque, can work.
            /// </summary>
            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (itemDeEstoque != null) return itemDeEstoque;
                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItemDeEstoque);
                    if (itemDeEstoque == null)
                        throw new Exception(string.Format("Item de estoque {0} não encontrado!", IdItemDeEstoque));
                    itemDeEstoque.Repositorio = Repositorio;
                    return itemDeEstoque;
                }
            }

            /// <summary>
            /// Builds a stock exit priced at the current average cost of the location and item
            /// balance. It needs owner to be set and a balance to exist. For example, CustoMedio
            /// 2.50 with a ConsumoTotal of 120 gives Valor 300.
            /// </summary>
            protected internal MovimentoDeEstoqueBO criaMovimentoDeEstoque(int idUsuario)
            {
                var movimento = new MovimentoDeEstoqueBO();
                var saldoDeEstoque = repositorio.SaldosDeEstoque.ConsultaSaldoAtual(IdLocalDeArmazenagem, IdItemDeEstoque);
                movimento.CustoMedio = saldoDeEstoque.CustoMedio;
                movimento.DataEHora = DateTime.Now;
                movimento.DataReferencia = owner.DataDeReferencia;
                movimento.Historico = string.Format("CONSUMO DE {0} KG DE {1} EM {2}",
                    ConsumoTotal,
                    ItemDeEstoque.Nome,
                    owner.LocalDePecuaria.Nome);
                movimento.IdItem = IdItemDeEstoque;
                movimento.IdLocal = IdLocalDeArmazenagem;
                movimento.IdOrigem = owner.Id;
                movimento.IdUnidadeDeMedida = ItemDeEstoque.IdUnidade;
                movimento.IdUnidadeDeVolume = ItemDeEstoque.IdUnidade;
                movimento.IdUsuario = idUsuario;
                movimento.Multiplo = 1;
                movimento.Natureza = "SAIDA";
                // Here the number of volumes equals the consumed quantity, while the card entry
                // built in BaixaEstoques uses 1.
                movimento.NumeroDeVolumes = ConsumoTotal;
                movimento.NumeroDocumento = owner.Id.ToString();
                movimento.Origem = "Consumo de rações da pecuária";
                movimento.Quantidade = ConsumoTotal;
                movimento.Valor = saldoDeEstoque.CustoMedio * ConsumoTotal;

                return movimento;
            }
        }
    }
}
