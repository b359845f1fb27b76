/*
 * Holds a tax amount for one company and competence month, split into items that each point to an
 * e-Social revenue code and can be apportioned across cost centers, and turns it into an
 * accounting entry. Atualiza rebuilds the whole tree from a DTO, and Contabiliza reads the tree to
 * fill a LancamentoContabilBO with one debit per apportionment (or per item without
 * apportionments) plus a single credit. Parent, item and apportionment are linked through
 * PropertyChanged subscriptions made in the Adiciona methods, so the parent's Id and Repositorio
 * flow down to its children. Related records (agricultural year, revenue code, cost center) are
 * loaded lazily from the repository and cached until the id or date they depend on changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Financeiro
{
    public class TributoSobreFolhaBO : BasicBO
    {

        private DateTime dataDeLancamento;
        private int idEmpresa;
        private int anoDeCompetencia;
        private int mesDeCompetencia;
        private DateTime dataDeVencimento;
        private decimal valor;
        /// <summary>
        /// Each setter here and in the nested classes returns early when the value is unchanged, so
        /// ln is reached only on a real change.
        /// </summary>
        public int IdEmpresa
        {
            get => idEmpresa;
            set
            {
                if (idEmpresa == value)
                {
                    return;
                }
                idEmpresa = value;
                ln("IdEmpresa");
            }
        }
        public int AnoDeCompetencia
        {
            get => anoDeCompetencia;
            set
            {
                if (anoDeCompetencia == value)
                {
                    return;
                }
                anoDeCompetencia = value;
                ln("AnoDeCompetencia");
            }
        }
        public int MesDeCompetencia
        {
            get => mesDeCompetencia;
            set
            {
                if (mesDeCompetencia == value)
                {
                    return;
                }
                mesDeCompetencia = value;
                ln("MesDeCompetencia");
            }
        }
        public DateTime DataDeLancamento
        {
            get => dataDeLancamento;
            set
            {
                if (dataDeLancamento.Equals(value))
                {
                    return;
                }
                dataDeLancamento = value;
                ln("AnoAgricola");
                ln("DataDeLancamento");
                // Clearing the cached year makes the next AnoAgricola read query the repository
                // again with the new date; without it the year found for the old date would keep
                // being returned.
                anoAgricola = null;
            }
        }
        public DateTime DataDeVencimento
        {
            get => dataDeVencimento;
            set
            {
                if (dataDeVencimento.Equals(value))
                {
                    return;
                }
                dataDeVencimento = value;
                ln("DataDeVencimento");
            }
        }
        public decimal Valor
        {
            get => valor;
            set
            {
                if (valor.Equals(value))
                {
                    return;
                }
                valor = value;
                ln("Valor");
            }
        }

        /// <summary>
        /// Change this list through AdicionaItem and RemoveItem rather than directly, so that each
        /// item gets the repository and its PropertyChanged subscription is added and removed along
        /// with it.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();
        /// <summary>
        /// Collects every cost center id used by any apportionment of any item, with each id
        /// appearing once; for apportionments on centers 5, 7 and 5 the result holds 5 and 7, and
        /// with no items or no apportionments it is empty.
        /// </summary>
        public List<int> IdsCentrosDeCustos
        {
            get
            {
                // The dictionary serves only as a set, with each id stored as both key and value,
                // so repeated ids are skipped.
                Dictionary<int, int> idsCustos = new Dictionary<int, int>();

                foreach(var item in Itens)
                {
                    foreach(var rateio in item.Rateios)
                    {
                        if (!idsCustos.ContainsKey(rateio.IdCentroDeCustos))
                        {
                            idsCustos.Add(rateio.IdCentroDeCustos, rateio.IdCentroDeCustos);
                        }
                    }
                }

                return idsCustos.Values.ToList();
            }
        }

        private ContabilidadeGerencial.AnoAgricolaBO anoAgricola;
        public ContabilidadeGerencial.AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (anoAgricola != null)
                {
                    return anoAgricola;
                }

                // The lookup runs only when nothing is cached, and a missing year throws instead
                // of caching null, so a failed read is retried on the next access.
                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(DataDeLancamento);
                if (anoAgricola == null)
                {
                    throw new Exception("Ano não encontrado!");
                }
                // A repository already set on the loaded year is kept; only a null one is replaced
                // with this object's repository.
                anoAgricola.Repositorio = anoAgricola.Repositorio ?? repositorio;
                return anoAgricola;
            }
        }

        /// <summary>
        /// Besides adding the item, this hands it the current repository and subscribes it to this
        /// object's PropertyChanged, so later Id or Repositorio changes reach it through
        /// TributoChanged; adding the same item twice adds it and subscribes it twice.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            Itens.Add(item);
            item.Repositorio = repositorio;
            PropertyChanged += item.TributoChanged;
        }

        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
            {
                AdicionaItem(item);
            }
        }

        /// <summary>
        /// The handler is detached before the item leaves the list, and only one occurrence of the
        /// item and one subscription are removed per call.
        /// </summary>
        public void RemoveItem(Item item)
        {
            PropertyChanged -= item.TributoChanged;
            Itens.Remove(item);
        }

        public void RemoveItens()
        {
            // Iterating over a copy is needed because RemoveItem changes Itens, and changing a
            // List while enumerating it directly throws.
            foreach (var item in Itens.ToList())
            {
                RemoveItem(item);
            }
        }

        /// <summary>
        /// One line of the tax, tied to an e-Social revenue code, whose value may be apportioned
        /// among cost centers through Rateios.
        /// </summary>
        public class Item : BasicBO
        {
            private int idTributoSobreFolha;
            public int IdTributoSobreFolha
            {
                get => idTributoSobreFolha;
                set
                {
                    if (idTributoSobreFolha == value)
                    {
                        return;
                    }
                    idTributoSobreFolha = value;
                    ln("IdTributoSobreFolha");
                }
            }
            private int idReceitaESocial;
            public int IdReceitaESocial
            {
                get => idReceitaESocial;
                set
                {
                    if (idReceitaESocial == value)
                    {
                        return;
                    }
                    idReceitaESocial = value;
                    ln("ReceitaESocial");
                    ln("IdReceitaESocial");
                    // Dropping the cached revenue record makes ReceitaESocial load the record for
                    // the new id on its next read.
                    receitaESocial = null;
                }
            }
            private decimal valor;
            public decimal Valor
            {
                get => valor;
                set
                {
                    if (valor.Equals(value))
                    {
                        return;
                    }
                    valor = value;
                    ln("Valor");
                }
            }

            private ReceitaESocialBO receitaESocial;
            public ReceitaESocialBO ReceitaESocial
            {
                get
                {
                    if (receitaESocial != null)
                    {
                        return receitaESocial;
                    }

                    // Loaded on first access and cached; a missing code throws and leaves nothing
                    // cached, and a repository already on the record is kept.
                    receitaESocial = repositorio.ReceitasESocial.ConsultaReceita(idReceitaESocial);
                    if (receitaESocial == null)
                    {
                        throw new Exception("Código de receita do e-Social não encontrado!");
                    }
                    receitaESocial.Repositorio = receitaESocial.Repositorio ?? repositorio;
                    return receitaESocial;
                }
            }

            public List<Domain.Financeiro.TributoSobreFolhaBO.Rateio> Rateios { get; } = new List<Rateio>();

            /// <summary>
            /// The apportionment takes this item's current Id as its item id, overwriting any value
            /// it had, and is subscribed so that later Id or Repositorio changes on this item are
            /// copied to it.
            /// </summary>
            public void AdicionaRateio(Rateio rateio)
            {
                Rateios.Add(rateio);
                rateio.IdItemDeTributoSobreFolha = Id;
                rateio.Repositorio = repositorio;
                PropertyChanged += rateio.ItemDeTributoChanged;
            }

            public void AdicionaRateios(IEnumerable<Rateio> rateios)
            {
                foreach (var rateio in rateios)
                {
                    AdicionaRateio(rateio);
                }
            }

            public void RemoveRateio(Rateio rateio)
            {
                PropertyChanged -= rateio.ItemDeTributoChanged;
                Rateios.Remove(rateio);
            }

            public void RemoveRateios()
            {
                // A copy is enumerated because RemoveRateio changes Rateios during the loop.
                foreach (var rateio in Rateios.ToList())
                {
                    RemoveRateio(rateio);
                }
            }

            /// <summary>
            /// Reacts only to the "Id" and "Repositorio" names from the parent; the sender must be
            /// a TributoSobreFolhaBO, since any other sender makes the cast yield null and the
            /// property access throw.
            /// </summary>
            public void TributoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdTributoSobreFolha = (sender as TributoSobreFolhaBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as TributoSobreFolhaBO).Repositorio;
                        break;
                }
            }

        }

        /// <summary>
        /// Share of an item's value assigned to one cost center; Contabiliza turns each one into a
        /// debit carrying that center and its business unit.
        /// </summary>
        public class Rateio : BasicBO
        {
            private int idTributoSobreFolha;
            public int IdTributoSobreFolha
            {
                get => idTributoSobreFolha;
                set
                {
                    if (idTributoSobreFolha == value)
                    {
                        return;
                    }
                    idTributoSobreFolha=value;
                    ln("IdTributoSobreFolha");
                }
            }
            private int idItemDeTributoSobreFolha;
            public int IdItemDeTributoSobreFolha
            {
                get => idItemDeTributoSobreFolha;
                set
                {
                    if (idItemDeTributoSobreFolha == value)
                    {
                        return;
                    }
                    idItemDeTributoSobreFolha=value;
                    ln("IdItemDeTributoSobreFolha");
                }
            }
            private int idCentroDeCustos;
            public int IdCentroDeCustos
            {
                get => idCentroDeCustos;
                set
                {
                    if (idCentroDeCustos == value)
                    {
                        return;
                    }
                    idCentroDeCustos = value;
                    ln("CentroDeCustos");
                    ln("IdCentroDeCustos");
                    // Clearing the cache makes CentroDeCustos query the repository for the new id
                    // on its next read.
                    centroDeCustos = null;
                }
            }
            private decimal valor;
            public decimal Valor
            {
                get => valor;
                set
                {
                    if (valor.Equals(value))
                    {
                        return;
                    }
                    valor=value;
                    ln("Valor");
                }
            }

            private ContabilidadeGerencial.CentroDeCustoBO centroDeCustos;
            public ContabilidadeGerencial.CentroDeCustoBO CentroDeCustos
            {
                get
                {
                    if (centroDeCustos != null)
                    {
                        return centroDeCustos;
                    }

                    // Lazy lookup with the same rules as the other related records: cached after
                    // success, an exception naming the id when none is found, and an existing
                    // repository on the result kept.
                    centroDeCustos = repositorio.CentrosDeCustos.Consulta(idCentroDeCustos);
                    if (centroDeCustos == null)
                    {
                        throw new Exception($"Centro de custos {idCentroDeCustos} não encontrado!");
                    }
                    centroDeCustos.Repositorio = centroDeCustos.Repositorio ?? repositorio;
                    return centroDeCustos;
                }
            }

            /// <summary>
            /// Mirrors Item.TributoChanged one level down; the sender must be an Item, or the cast
            /// gives null and the access throws.
            /// </summary>
            public void ItemDeTributoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdItemDeTributoSobreFolha = (sender as TributoSobreFolhaBO.Item).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as TributoSobreFolhaBO.Item).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Overwrites the header fields from the DTO and rebuilds all items and apportionments from
        /// scratch, detaching the old items' subscriptions first.
        /// </summary>
        public void Atualiza(DataTransfer.DTO.TributoSobreFolhaDTO tributoDTO)
        {
            AnoDeCompetencia = tributoDTO.AnoDeCompetencia;
            DataDeLancamento = tributoDTO.DataDeLancamento;
            DataDeVencimento = tributoDTO.DataDeVencimento;
            IdEmpresa = tributoDTO.IdEmpresa;
            MesDeCompetencia = tributoDTO.MesDeCompetencia;
            Valor = tributoDTO.Valor;
            TimeStamp = tributoDTO.TimeStamp;
            
            RemoveItens();
            foreach(var itemDTO in tributoDTO.Itens)
            {
                // The item gets this object's Id as it is now; if Id changes later, TributoChanged
                // updates it through the subscription made in AdicionaItem.
                var item = new Item
                {
                    Id = itemDTO.Id,
                    IdReceitaESocial = itemDTO.IdReceitaESocial,
                    IdTributoSobreFolha = Id,
                    Valor = itemDTO.Valor
                };
                AdicionaItem(item);

                item.RemoveRateios();
                foreach(var rateioDTO in itemDTO.Rateios)
                {
                    var rateio = new Rateio
                    {
                        Id = rateioDTO.Id,
                        IdCentroDeCustos = rateioDTO.IdCentroDeCustos,
                        IdItemDeTributoSobreFolha = rateioDTO.IdItemDeTributoSobreFolha,
                        Valor = rateioDTO.Valor
                    };
                    // AdicionaRateio sets the apportionment's item id to item.Id, so the
                    // IdItemDeTributoSobreFolha copied from the DTO is replaced by the id of the
                    // item it is added to.
                    item.AdicionaRateio(rateio);
                }
            }
        }

        /// <summary>
        /// Fills the given entry from this tax: header fields first, then its old partidas removed,
        /// then debits from the items, then one credit for the total; an exception partway leaves
        /// the entry with its header set and only the partidas added before it.
        /// </summary>
        public void Contabiliza(ContabilidadeGerencial.LancamentoContabilBO lancamento)
        {
            // Both repository pools are prepared before the loop below reads ReceitaESocial and
            // CentroDeCustos, and the cost center one receives the ids gathered by
            // IdsCentrosDeCustos.
            repositorio.ReceitasESocial.CriaPool();
            repositorio.CentrosDeCustos.CriaPool(IdsCentrosDeCustos);

            lancamento.DataReferencia = DataDeLancamento;
            // The month is padded to two digits, so month 3 appears as "03" and month 11 as "11",
            // followed by the year.
            lancamento.Historico = $"IRRF/INSS SOBRE FOLHA DE PAGAMENTO REF. {MesDeCompetencia:00}/{AnoDeCompetencia}";
            // Reading AnoAgricola may query the repository and throws when no year matches
            // DataDeLancamento.
            lancamento.IdAnoAgricola = AnoAgricola.Id;
            lancamento.IdEmpresa = IdEmpresa;
            lancamento.IdOrigem = Id;
            lancamento.Origem = "Tributo Sobre Folha";
            lancamento.Valor = Valor;

            lancamento.RemovePartidas();

            foreach (var item in Itens)
            {
                // Every item's revenue code must have a debit account, otherwise the whole posting
                // stops at the first item that lacks one.
                if (!item.ReceitaESocial.IdContaDebito.HasValue)
                {
                    throw new Exception($"Código de receita {item.ReceitaESocial.Codigo} sem parametrização de conta contábil!");
                }

                // With apportionments, each one becomes its own debit carrying its cost center and
                // business unit; items with rateios of 60 and 40 give two debits of 60 and 40, and
                // the item's own Valor is not used.
                if (item.Rateios.Any())
                {
                    foreach( var rateio in item.Rateios)
                    {
                        var partidaDebito = new ContabilidadeGerencial.LancamentoContabilBO.Partida
                        {
                            IdContaContabil = item.ReceitaESocial.IdContaDebito.Value,
                            IdCentroDeCustos = rateio.IdCentroDeCustos,
                            IdUnidadeDeNegocios = rateio.CentroDeCustos.IdUnidade,
                            ValorDebito = rateio.Valor
                        };
                        lancamento.AdicionaPartida(partidaDebito);
                    }
                }
                else
                {
                    // Without apportionments a single debit of item.Valor is posted with no cost
                    // center or business unit.
                    var partidaDebito = new ContabilidadeGerencial.LancamentoContabilBO.Partida
                    {
                        IdContaContabil = item.ReceitaESocial.IdContaDebito.Value,
                        ValorDebito = item.Valor
                    };
                    lancamento.AdicionaPartida(partidaDebito);
                }
            }

            var idFornecedor = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("ID_FORNECEDOR_TRIBUTO_SOBRE_FOLHA");
            // A zero supplier id from the system parameter is rejected before any credit is built.
            if (idFornecedor==0)
            {
                throw new Exception($"Código de fornecedor não parametrizado para esta operação!");
            }

            var contaCredito = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_PROVISAO_TRIBUTOS_SOBRE_FOLHA");

            if (contaCredito == null)
            {
                throw new Exception($"Conta contábil para provisão do tributo não parametrizada!");
            }
            
            // The credit is a single partida for the tax's own Valor, not a sum of the debits
            // posted above, attached to the parameterized supplier and provision account.
            var partidaCredito = new ContabilidadeGerencial.LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = idFornecedor,
                IdContaContabil = contaCredito.Id,
                ValorCredito = Valor
            };
            lancamento.AdicionaPartida(partidaCredito);

            lancamento.ConsolidaPartidas();
        }
    }
}
