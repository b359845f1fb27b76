/*
 * Represents a monthly inventory of feed consumed at a farm, with one line per stock item, and
 * turns it into stock exits and an accounting entry. Atualiza rebuilds the header and the lines
 * from a DTO. One BaixaEstoques overload builds standalone exit movements priced from current
 * balances. The other appends exits to stock cards, recalculates the cards and copies each
 * computed value back into the line's Valor. Contabiliza debits cost accounts and credits the farm
 * stock account using those values, so it runs after the valuation step. Lines share the
 * inventory's repository through a PropertyChanged subscription.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Domain.Racoes
{
    public class InventarioDeRacoesEmGranjaBO : BasicBO
    {
        public int IdGranja
        {
            get { return this.idGranja; }
            set
            {
                if (idGranja == value) return;
                idGranja = value;
                Notifica(nameof(Granja));
                Notifica(nameof(IdGranja));
                // Dropping the cached farm makes the next read of Granja load the farm for the new
                // id.
                granja = null;
            }
        }

        public int IdLocalDeArmazenagem
        {
            get { return this.idLocalDeArmazenagem; }
            set
            {
                if (idLocalDeArmazenagem == value) return;
                idLocalDeArmazenagem = value;
                Notifica(nameof(LocalDeArmazenagem));
                Notifica(nameof(IdLocalDeArmazenagem));
                // Dropping the cached location makes the next read of LocalDeArmazenagem load the
                // new id.
                localDeArmazenagem = null;
            }
        }

        public int IdAnoAgricola
        {
            get { return this.idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value) return;
                idAnoAgricola = value;
                Notifica(nameof(IdAnoAgricola));
            }
        }

        public int Ano
        {
            get { return this.ano; }
            set
            {
                if (ano == value) return;
                ano = value;
                // DataInicial, DataFinal and DescricaoDoMesEAno are all computed from Ano and Mes,
                // so each is signalled when either of them changes.
                Notifica(nameof(DataInicial));
                Notifica(nameof(DataFinal));
                Notifica(nameof(DescricaoDoMesEAno));
                Notifica(nameof(Ano));
            }
        }

        public int Mes
        {
            get { return this.mes; }
            set
            {
                if (mes == value) return;
                mes = value;
                Notifica(nameof(DataInicial));
                Notifica(nameof(DataFinal));
                Notifica(nameof(DescricaoDoMesEAno));
                Notifica(nameof(Mes));
            }
        }

        public GranjaBO Granja
        {
            get
            {
                if (granja != null)
                    return granja;
                if (repositorio == null)
                    throw new Exception("Falha ao obter o repositório de granjas!");
                granja = repositorio.Granjas.ConsultaGranja(idGranja);
                if (granja == null)
                    throw new Exception($"Granja {idGranja} não encontrada!");
                granja.Repositorio = repositorio;
                return granja;
            }
        }

        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                if (localDeArmazenagem != null)
                    return localDeArmazenagem;
                if (repositorio == null)
                    throw new Exception("Falha ao obter o repositório de locais de armazenagem!");
                localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(this.idLocalDeArmazenagem);
                if (localDeArmazenagem == null)
                    throw new Exception($"Granja {idLocalDeArmazenagem} não encontrada!");
                localDeArmazenagem.Repositorio = repositorio;
                return localDeArmazenagem;
            }
        }

        public DateTime DataInicial
        {
            // Throws ArgumentOutOfRangeException while Mes is outside 1 to 12 or Ano is 0, for
            // example before both have been set.
            get { return new DateTime(Ano, Mes, 1); }
        }

        public DateTime DataFinal
        {
            get { return this.Mes.UltimoDiaDoMes(Ano); }
        }

        /// <summary>
        /// Lines added through AdicionaItem receive the repository, the inventory id and the event
        /// subscription; a direct Itens.Add skips all three.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();

        public List<int> IdsItensDeEstoque
        {
            get { return Itens.Select(i => i.IdItemDeEstoque).ToList(); }
        }

        public string DescricaoDoMesEAno
        {
            // Mes is padded to two digits and Ano to at least two: Mes 3 with Ano 2024 gives
            // "03/2024".
            get { return $"{Mes:00}/{Ano:##00}"; }
        }

        public void AdicionaItem(Item item)
        {
            // The line takes the current repository and Id now and subscribes to this inventory's
            // PropertyChanged, so a later Repositorio notice is copied into it by
            // InventarioChanged. IdInventario is a snapshot: a later change of Id is not passed on
            // to lines already added.
            item.Repositorio = repositorio;
            item.IdInventario = Id;
            this.PropertyChanged += item.InventarioChanged;
            this.Itens.Add(item);
        }

        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
            {
                AdicionaItem(item);
            }
        }

        public void RemoveItem(Item item)
        {
            // Unsubscribing stops the inventory's event from keeping removed lines alive. Removing
            // a line that is not present does nothing.
            this.PropertyChanged -= item.InventarioChanged;
            this.Itens.Remove(item);
        }

        public void RemoveItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
            {
                RemoveItem(item);
            }
        }

        public void Valida()
        {
            StringBuilder erros = new StringBuilder();
            // Rejects an inventory whose agricultural year is not active.
            var anoAgricola = repositorio.AnosAgricolas.ConsultaAno(IdAnoAgricola);
            if (!anoAgricola.Ativo)
                throw new Exception("Ano agrícola inativo!");
           
            if (erros.Length > 0)
                throw  new Exception(erros.ToString());
        }

        public void Atualiza(InventarioDeRacoesEmGranjaDTO inventarioDTO)
        {
            // Header fields are copied first, and then the lines are replaced wholesale. DTO lines
            // supply only Consumo and IdItemDeEstoque, so each rebuilt line starts with Valor at
            // zero until the card-based BaixaEstoques fills it.
            Ano = inventarioDTO.Ano;
            IdAnoAgricola = inventarioDTO.IdAnoAgricola;
            IdGranja = inventarioDTO.IdGranja;
            IdLocalDeArmazenagem = inventarioDTO.IdLocalDeArmazenagem;
            Mes = inventarioDTO.Mes;
            this.TimeStamp = inventarioDTO.TimeStamp;

            // ToList takes a copy because RemoveItem removes from Itens, and changing a List<T>
            // during its own foreach throws InvalidOperationException.
            this.RemoveItens(this.Itens.ToList());
            foreach (var itemDTO in inventarioDTO.Itens)
            {
                var item = new Item()
                {
                    Consumo = itemDTO.Consumo,
                    IdItemDeEstoque = itemDTO.IdItemDeEstoque,
                };
                AdicionaItem(item);
            }
        }

        public List<MovimentoDeEstoqueBO> BaixaEstoques()
        {
            List<MovimentoDeEstoqueBO> movimentos = new List<MovimentoDeEstoqueBO>();
            // A single query fetches the current balances of all line items at the inventory's
            // location. ToDictionary throws if two balances share the same IdItem.
            var saldos = repositorio
                .SaldosDeEstoque
                .ListaSaldosAtuais(IdLocalDeArmazenagem,IdsItensDeEstoque)
                .ToDictionary(i => i.IdItem);
            foreach (Item item in Itens)
            {
                // Lines with zero consumption produce no movement; negative consumption is not
                // skipped by this check.
                if (item.Consumo == 0)
                    continue;
                // An item with no balance row is priced from a newly constructed SaldoDeEstoqueBO.
                var saldo = saldos.ContainsKey(item.IdItemDeEstoque) ? saldos[item.IdItemDeEstoque] : new SaldoDeEstoqueBO();
                // When the consumption equals the whole balance quantity, the balance's Valor is
                // taken exactly, so no rounding remainder is left in stock. Otherwise the value is
                // consumption times average cost, rounded to two places: 150 kg at 1.2345 gives
                // 185.175, and Math.Round's default banker's rounding sends the tie to the even
                // cent, 185.18. DataReferencia is the month's last day, while DataEHora is the
                // moment of creation.
                MovimentoDeEstoqueBO movimento = new MovimentoDeEstoqueBO()
                {
                    CustoMedio = saldo.CustoMedio,
                    DataEHora = DateTime.Now,
                    DataReferencia = this.DataFinal,
                    Historico = $"Consumo de {item.Consumo:#,##0.##} kg de {item.ItemDeEstoque.Nome} em {Granja.Nome} no mês {DescricaoDoMesEAno}",
                    IdItem = item.IdItemDeEstoque,
                    IdLocal = this.IdLocalDeArmazenagem,
                    IdOrigem = this.Id,
                    IdUnidadeDeMedida = item.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = item.ItemDeEstoque.IdUnidade,
                    IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                    Multiplo = 1,
                    Natureza = "SAIDA",
                    NumeroDeVolumes = 1,
                    NumeroDocumento = $"Inventário {Id}",
                    Origem = "ConsumoDeRacao",
                    Quantidade = item.Consumo,
                    Valor = item.Consumo == saldo.Quantidade ? saldo.Valor : Math.Round(item.Consumo * saldo.CustoMedio,2),
                    Repositorio = repositorio
                };
                movimentos.Add(movimento);
            }

            // The movements are only built and returned; this method does not store them.
            return movimentos;
        }

        public List<Evento.EventoBO> BaixaEstoques(IEnumerable<FichaDeEstoqueBO> fichasDeEstoque)
        {
            var usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();
            // Cards are keyed by location and item using anonymous types, which compare by
            // property values. The lookups below build keys with the same property names and
            // types, so they match. A repeated location and item pair in the input makes
            // ToDictionary throw.
            var fichas = fichasDeEstoque.ToDictionary(f => new { f.IdLocalDeArmazenagem, f.IdItemDeEstoque });
            foreach (var item in Itens)
            {
                // Only positive consumption is posted. Each such line needs a card at the
                // inventory's location, or the method throws with the item and location names.
                if(item.Consumo <= 0)
                    continue;
                if (!fichas.ContainsKey(new {IdLocalDeArmazenagem, item.IdItemDeEstoque}))
                    throw new Exception("Ficha de estoque de "+ item.ItemDeEstoque.Nome + " em "+LocalDeArmazenagem.Nome+" não encontrada!");
                var ficha = fichas[new { IdLocalDeArmazenagem, item.IdItemDeEstoque }];
                var movimento = new FichaDeEstoqueBO.Item()
                {
                    DataEHora = DateTime.Now,
                    DataReferencia = DataFinal,
                    Historico = $"CONSUMO DE {item.Consumo:#,##0.##} KG DE {item.ItemDeEstoque.Nome} em {Granja.Nome.ToUpper()} no mês {DescricaoDoMesEAno}",
                    IdItemDeEstoque = item.IdItemDeEstoque,
                    IdOrigem = Id,
                    IdUnidadeDeMedida = ficha.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = ficha.ItemDeEstoque.IdUnidade,
                    IdUsuario = usuario.Id,
                    Multiplo = 1,
                    Natureza = "SAIDA",
                    NumeroDeVolumes = 1,
                    NumeroDocumento = $"Inventário {Id}",
                    Origem = "ConsumoDeRacao",
                    QuantidadeMovimento = item.Consumo,
                    Repositorio = repositorio
                };
                // The exit is appended without a value; its value is read back from the card after
                // Recalcula.
                ficha.Itens.Add(movimento);
            }

            var erros = new StringBuilder();
            var eventos = new List<Evento.EventoBO>();
            // Every card is recalculated even after an earlier one fails, and all messages are
            // gathered into a single exception. If that exception is thrown, the events from cards
            // that succeeded are not returned.
            foreach (var ficha in fichas.Values)
            {
                try
                {
                    var eventosFicha = ficha.Recalcula();
                    if (eventosFicha.Any())
                        eventos.AddRange(eventosFicha);
                }
                catch (Exception e)
                {
                    erros.AppendLine(e.Message);
                }
            }

            if (erros.Length > 0)
                throw  new Exception(erros.ToString());
            // Second pass, after recalculation: the line's value is read from the first card entry
            // whose origin is "ConsumoDeRacao" and whose IdOrigem is this inventory's Id. That
            // value becomes the Valor that Contabiliza posts.
            foreach (var item in Itens)
            {
                if(item.Consumo <=0)
                    continue;
                var movimento =fichas[new {IdLocalDeArmazenagem, item.IdItemDeEstoque}].Itens
                    .FirstOrDefault(i => i.Origem == "ConsumoDeRacao" && i.IdOrigem == Id);
                if(movimento == null)
                    throw  new Exception("Movimento de estoque não encontrado!");
                item.Valor = movimento.ValorMovimento;
            }

            return eventos;
        }

        public LancamentoContabilBO Contabiliza()
        {
            // Both the header Valor and the stock credit below sum Valor over every line,
            // including lines skipped for having no consumption.
            var lancamento = new LancamentoContabilBO()
            {
                DataReferencia = DataFinal,
                Historico = $"CONSUMO DE RAÇÕES E CONCENTRADOS EM {Granja.Nome.ToUpper()} NO MÊS {DescricaoDoMesEAno}",
                IdAnoAgricola = this.IdAnoAgricola,
                IdEmpresa = this.LocalDeArmazenagem.IdEmpresa,
                IdOrigem = this.Id,
                NumeroDocumento = $"Inventário {Id}",
                Origem = "ConsumoDeRacao",
                Repositorio = repositorio,
                Valor = Itens.Sum(i => i.Valor)
            };
            foreach (var item in Itens)
            {
                if (item.Consumo <= 0)
                    continue;
                // Each consumed line needs its stock group's cost account; if it is missing, the
                // method stops and names the group.
                if(!item.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.HasValue)
                    throw new Exception("Conta de custos do grupo "+item.ItemDeEstoque.GrupoDeEstoque.Nome + " não parametrizada!");
                // All debits go to the farm's main cost center and its business unit, so
                // CentroDeCustosPrincipal throws if the farm has no center with IdUnidade.
                var partida = new LancamentoContabilBO.Partida()
                {
                    IdCentroDeCustos = this.Granja.CentroDeCustosPrincipal.Id,
                    IdContaContabil = item.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.Value,
                    IdUnidadeDeNegocios = Granja.CentroDeCustosPrincipal.IdUnidade.Value,
                    Quantidade = item.Consumo,
                    ValorDebito = item.Valor
                };
                lancamento.AdicionaPartida(partida);
            }

            // The balancing credit goes to the account configured under this parameter key and
            // carries the total of the line values. For example, lines valued 120.00 and 80.50
            // give two debits and one credit of 200.50.
            var conta = repositorio.ContasContabeis.ConsultaContaParametrizada("RACOES_CONTA_ESTOQUE_GRANJA");
            if(conta == null)
                throw  new Exception("Conta contábil de estoque de rações nas granjas não parametrizada. Utilize a tela de parâmetros do sistema do menu de administração para definir!");
            var partidaEstoque = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = conta.Id,
                ValorCredito = Itens.Sum(c => c.Valor)
            };
            lancamento.AdicionaPartida(partidaEstoque);
            lancamento.ConsolidaPartidas();
            lancamento.Valida();
            // The entry is only built and returned; this method does not store it.
            return lancamento;
        }

        /// <summary>
        /// A line of the inventory: one stock item, the kilograms consumed, and the value set when
        /// stock is lowered.
        /// </summary>
        public class Item : BasicBO
        {
            public int IdInventario
            {
                get { return this.idInventario; }
                set
                {
                    if (idInventario == value) return;
                    idInventario = value;
                    Notifica(nameof(IdInventario));
                }
            }

            public int IdItemDeEstoque
            {
                get { return this.idItemDeEstoque; }
                set
                {
                    if (idItemDeEstoque == value) return;
                    idItemDeEstoque = value;
                    Notifica(nameof(ItemDeEstoque));
                    Notifica(nameof(IdItemDeEstoque));
                    // Dropping the cached stock item makes the next read load the new id.
                    itemDeEstoque = null;
                }
            }

            public decimal Consumo
            {
                get { return this.consumo; }
                set
                {
                    if (decimal.Equals(consumo, value)) return;
                    consumo = value;
                    Notifica(nameof(Consumo));
                }
            }

            public decimal Valor
            {
                get { return this.valor; }
                set
                {
                    if (decimal.Equals(valor, value)) return;
                    valor = value;
                    Notifica(nameof(Valor));
                }
            }

            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if(itemDeEstoque != null)
                        return itemDeEstoque;
                    if(repositorio == null)
                        throw new Exception("Falha ao obter o repositório de itens de estoque!");
                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItemDeEstoque);
                    if(itemDeEstoque == null)
                        throw new Exception($"Item de estoque {idItemDeEstoque} não encontrado!");
                    itemDeEstoque.Repositorio = repositorio;
                    return itemDeEstoque;
                }
            }

            public void InventarioChanged(object sender, PropertyChangedEventArgs e)
            {
                // Only a Repositorio notice is acted on. The line adopts the sender's repository,
                // so later lazy loads of ItemDeEstoque use the same repository as the inventory.
                if (e.PropertyName == nameof(Repositorio))
                    repositorio = (sender as InventarioDeRacoesEmGranjaBO).Repositorio;
            }

            private int idInventario;
            private int idItemDeEstoque;
            private ItemDeEstoqueBO itemDeEstoque;
            private decimal consumo;
            private decimal valor;
        }

        private int idGranja;
        private int idLocalDeArmazenagem;
        private GranjaBO granja;
        private LocalDeArmazenagemBO localDeArmazenagem;
        private int idAnoAgricola;
        private int ano;
        private int mes;
    }
}
