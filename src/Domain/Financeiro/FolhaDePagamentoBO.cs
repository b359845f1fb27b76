/*
 * Holds one folha as an in-memory aggregate: header fields that raise PropertyChanged only on a
 * real change, and five child lists (Proventos, Descontos, Tributos, Itens, Compromissos) that
 * children join through the Adiciona methods. Joining subscribes the child to the folha's
 * PropertyChanged, so the child copies the folha's Id and repositorio whenever those names are
 * raised. Atualiza merges a FolhaDePagamentoDTO into the aggregate and reuses children by Id.
 * GeraOuAtualizaContasAPagar sums Compromissos into ContaAPagarBO records, DesvinculaContasAPagar
 * subtracts them back out, and Contabiliza turns the Itens into one LancamentoContabilBO. Related
 * records are loaded lazily from the repositorio, cached, and dropped when the id they depend on
 * changes.
 */
using DataTransfer.DTO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Financeiro
{
    /// <summary>
    /// Every header setter follows one pattern: it returns early when the new value is equal, and
    /// otherwise stores it and raises PropertyChanged. Assigning the same value, as Atualiza does
    /// for unchanged fields, therefore notifies no one, neither bindings nor the children's
    /// FolhaChanged handlers.
    /// </summary>
    public class FolhaDePagamentoBO : BasicBO
    {
        private int idCentroDeCusto;
        /// <summary>
        /// Cache behind the CentroDeCusto property. Null means not loaded yet, and the
        /// IdCentroDeCusto setter resets it to null.
        /// </summary>
        private Domain.ContabilidadeGerencial.CentroDeCustoBO centroDeCusto;
        private int idEmpresa;
        private int idAnoAgricola;
        private string categoria;
        private DateTime dataDeReferencia;
        private DateTime dataDeLancamento;
        private string historico;
        private bool contemProventos;
        private decimal valorTotalLiquido;
        private string matriculaCEI;
        private int? idFuncionario;
        private int? idImovel;
        private bool isConferida;

        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) { return; }
                idEmpresa = value;
                RaisePropertyChanged(Properties.IdEmpresa);
            }
        }
        public int IdCentroDeCusto
        {
            get { return idCentroDeCusto; }
            set
            {
                if (idCentroDeCusto == value) { return; }
                idCentroDeCusto = value;
                // CentroDeCusto is raised as well because its value depends on this id. The cache
                // is cleared after the events, so the next read of CentroDeCusto reloads from the
                // repositorio using the new id.
                RaisePropertyChanged(Properties.CentroDeCusto);
                RaisePropertyChanged(Properties.IdCentroDeCusto);
                centroDeCusto = null;
            }
        }
        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value) { return; }
                idAnoAgricola = value;
                RaisePropertyChanged(Properties.IdAnoAgricola);
            }
        }
        public string Categoria
        {
            get { return categoria; }
            set
            {
                // The comparison is ordinal, so a change of letter case alone, such as "mensal" to
                // "Mensal", counts as a change and raises the event.
                if (string.Equals(categoria, value, StringComparison.Ordinal)) { return; }
                categoria = value;
                RaisePropertyChanged(Properties.Categoria);
            }
        }
        public DateTime DataDeReferencia
        {
            get { return dataDeReferencia; }
            set
            {
                if (DateTime.Equals(dataDeReferencia, value)) { return; }
                dataDeReferencia = value;
                RaisePropertyChanged(Properties.DataDeReferencia);
            }
        }
        public DateTime DataDeLancamento
        {
            get { return dataDeLancamento; }
            set
            {
                if (DateTime.Equals(dataDeLancamento, value)) { return; }
                dataDeLancamento = value;
                RaisePropertyChanged(Properties.DataDeLancamento);
            }
        }
        public string Historico
        {
            get { return historico; }
            set
            {
                if (string.Equals(historico, value, StringComparison.Ordinal)) { return; }
                historico = value;
                RaisePropertyChanged(Properties.Historico);
            }
        }
        public bool ContemProventos
        {
            get { return contemProventos; }
            set
            {
                if (contemProventos == value) { return; }
                contemProventos = value;
                RaisePropertyChanged(Properties.ContemProventos);
            }
        }
        public decimal ValorTotalLiquido
        {
            get { return valorTotalLiquido; }
            set
            {
                if (decimal.Equals(valorTotalLiquido, value)) { return; }
                valorTotalLiquido = value;
                RaisePropertyChanged(Properties.ValorTotalLiquido);
            }
        }
        public string MatriculaCEI
        {
            get { return matriculaCEI; }
            set
            {
                if (string.Equals(matriculaCEI, value, StringComparison.Ordinal)) { return; }
                matriculaCEI = value;
                RaisePropertyChanged(Properties.MatriculaCEI);
            }
        }
        public int? IdFuncionario
        {
            get { return idFuncionario; }
            set
            {
                // Nullable.Equals treats two nulls as equal, so null to null raises nothing, while
                // null to 5 raises the event.
                if (Nullable.Equals(idFuncionario, value)) { return; }
                idFuncionario = value;
                RaisePropertyChanged(Properties.IdFuncionario);
            }
        }
        public int? IdImovel
        {
            get { return idImovel; }
            set
            {
                if (idImovel == value) { return; }
                idImovel = value;
                RaisePropertyChanged(Properties.IdImovel);
            }
        }
        public bool IsConferida
        {
            get { return isConferida; }
            set
            {
                if (isConferida == value) { return; }
                isConferida = value;
                RaisePropertyChanged(Properties.IsConferida);
            }
        }
        public Domain.ContabilidadeGerencial.CentroDeCustoBO CentroDeCusto
        {
            get
            {
                // Returns the cached instance when there is one. Otherwise it loads by
                // idCentroDeCusto, throws when the repositorio finds nothing, and gives the loaded
                // object this folha's repositorio before caching it. The first read requires
                // repositorio to be set.
                if (centroDeCusto != null) { return centroDeCusto; }
                centroDeCusto = repositorio.CentrosDeCustos.Consulta(idCentroDeCusto);
                if (centroDeCusto == null) { throw new Exception($"Centro de custo {idCentroDeCusto}não encontrado!"); }
                centroDeCusto.Repositorio = repositorio;
                return centroDeCusto;
            }
        }
        public List<int> IdsContasContabeis
        {
            get
            {
                // Returns the IdContaContabil of every item with a positive id, in item order and
                // with repeats kept. Items whose id is 0 or negative are skipped.
                if (Itens != null)
                {
                    return
                    (
                        from
                            i in Itens
                        where
                            i.IdContaContabil > 0
                        select
                            i.IdContaContabil
                    ).ToList();
                }
                else
                {
                    return new List<int>();
                }
            }
        }
        /// <summary>
        /// The five child lists are get-only and created here, so they are never null. Adding
        /// straight to a list skips the IdFolha, repositorio and subscription wiring that the
        /// Adiciona methods do.
        /// </summary>
        public List<Provento> Proventos { get; } = new List<Provento>();
        public List<Desconto> Descontos { get; } = new List<Desconto>();
        public List<Tributo> Tributos { get; } = new List<Tributo>();
        public List<Item> Itens { get; } = new List<Item>();
        public List<Compromisso> Compromissos { get; } = new List<Compromisso>();
        private readonly List<Item> itensExcluidos = new List<Item>();
        public DateTime MenorDataVencimento
        {
            get
            {
                // With no Compromissos, the earliest due date falls back to today. Otherwise every
                // compromisso must have a Vencimento, because reading Value on a null one throws
                // InvalidOperationException.
                if (!Compromissos.Any()) { return DateTime.Today; }
                return Compromissos.Min(c => c.Vencimento.Value);
            }
        }

        /// <summary>
        /// Appends the child, stamps it with this folha's current Id and repositorio, and
        /// subscribes its FolhaChanged to this folha's PropertyChanged. If Id later changes, for
        /// example from 0 to 42, the child's IdFolha follows as soon as the folha raises "Id". The
        /// other four singular Adiciona methods do the same for their own lists.
        /// </summary>
        public void AdicionaProvento(Provento provento)
        {
            Proventos.Add(provento);
            provento.IdFolha = Id;
            provento.Repositorio = repositorio;
            PropertyChanged += provento.FolhaChanged;
        }
        public void AdicionaDesconto(Desconto desconto)
        {
            Descontos.Add(desconto);
            desconto.IdFolha = Id;
            desconto.Repositorio = repositorio;
            PropertyChanged += desconto.FolhaChanged;
        }
        public void AdicionaTributo(Tributo tributo)
        {
            Tributos.Add(tributo);
            tributo.IdFolha = Id;
            tributo.Repositorio = repositorio;
            PropertyChanged += tributo.FolhaChanged;
        }
        public void AdicionaItem(Item item)
        {
            Itens.Add(item);
            item.IdFolha = Id;
            item.Repositorio = repositorio;
            PropertyChanged += item.FolhaChanged;
        }
        public void AdicionaCompromisso(Compromisso compromisso)
        {
            Compromissos.Add(compromisso);
            compromisso.IdFolha = Id;
            compromisso.Repositorio = repositorio;
            PropertyChanged += compromisso.FolhaChanged;
        }

        /// <summary>
        /// Adds in enumeration order through AdicionaProvento, so each provento gets the same
        /// wiring. The other plural Adiciona methods below follow the same pattern.
        /// </summary>
        public void AdicionaProventos(IEnumerable<Provento> proventos)
        {
            foreach (var provento in proventos)
            {
                AdicionaProvento(provento);
            }
        }

        public void AdicionaDescontos(IEnumerable<Desconto> descontos)
        {
            foreach (var desconto in descontos)
            {
                AdicionaDesconto(desconto);
            }
        }

        public void AdicionaTributos(IEnumerable<Tributo> tributos)
        {
            foreach (var tributo in tributos)
            {
                AdicionaTributo(tributo);
            }
        }

        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
            {
                AdicionaItem(item);
            }
        }

        public void AdicionaCompromissos(IEnumerable<Compromisso> compromissos)
        {
            foreach (var compromisso in compromissos)
            {
                AdicionaCompromisso(compromisso);
            }

        }

        /// <summary>
        /// Copies the header fields from the DTO, including TimeStamp, and then rebuilds each child
        /// list from the DTO's lists. Only the fields that differ raise events.
        /// </summary>
        public void Atualiza(FolhaDePagamentoDTO folhaDTO)
        {
            Categoria = folhaDTO.Categoria;
            ContemProventos = folhaDTO.ContemProventos;
            DataDeLancamento = folhaDTO.DataDeLancamento;
            DataDeReferencia = folhaDTO.DataDeReferencia;
            Historico = folhaDTO.Historico;
            IdAnoAgricola = folhaDTO.IdAnoAgricola;
            IdCentroDeCusto = folhaDTO.IdCentroDeCusto;
            IdEmpresa = folhaDTO.IdEmpresa;
            IdFuncionario = folhaDTO.IdFuncionario;
            IdImovel = folhaDTO.IdImovel;
            MatriculaCEI = folhaDTO.MatriculaCEI;
            TimeStamp = folhaDTO.TimeStamp;
            ValorTotalLiquido = folhaDTO.ValorTotalLiquido;

            // The same rebuild pattern is used for all five lists. It indexes the current children
            // by Id, clears the list, and then, for each DTO entry, reuses the child with the same
            // positive Id or creates a new one, copies the values and re-adds it. Example: with
            // current Ids {5, 7} and DTO Ids {5, 0}, child 5 is updated in place, a new child is
            // made for 0, and child 7 is dropped. ToDictionary requires the current children to
            // have distinct Ids.
            var proventos = Proventos.ToDictionary(p => p.Id);
            Proventos.Clear();
            foreach(var provDto in folhaDTO.Proventos)
            {
                Provento provento = provDto.Id > 0 && proventos.ContainsKey(provDto.Id) ? proventos[provDto.Id] : new Provento();
                provento.IdEvento = provDto.IdEvento;
                // The IdFolha copied from the DTO is overwritten right after by AdicionaProvento
                // with this folha's Id.
                provento.IdFolha = provDto.IdFolha;
                provento.Valor = provDto.Valor;
                AdicionaProvento(provento);
            }

            var descontos = Descontos.ToDictionary(d => d.Id);
            Descontos.Clear();
            foreach (var descDto in folhaDTO.Descontos)
            {
                Desconto desconto = descDto.Id > 0 && descontos.ContainsKey(descDto.Id) ? descontos[descDto.Id] : new Desconto();
                desconto.IdEvento = descDto.IdEvento;
                desconto.IdFolha = descDto.IdFolha;
                desconto.Valor = descDto.Valor;
                AdicionaDesconto(desconto);
            }

            var tributos = Tributos.ToDictionary(t => t.Id);
            Tributos.Clear();
            foreach (var tribDto in folhaDTO.Tributos)
            {
                Tributo tributo = tribDto.Id > 0 && tributos.ContainsKey(tribDto.Id) ? tributos[tribDto.Id] : new Tributo();
                tributo.IdEvento = tribDto.IdEvento;
                tributo.IdFolha = tribDto.IdFolha;
                tributo.Valor = tribDto.Valor;
                AdicionaTributo(tributo);
            }

            var itens = Itens.ToDictionary(i => i.Id);
            Itens.Clear();
            foreach (var itemDto in folhaDTO.Itens)
            {
                // Items are reused by the same Id rule. Setting IdContaContabil on a reused item
                // clears its cached ContaContabil only when the id actually differs.
                Item item = itemDto.Id > 0 && itens.ContainsKey(itemDto.Id) ? itens[itemDto.Id] : new Item();
                item.IdContaContabil = itemDto.IdContaContabil;
                item.IdFolha = itemDto.IdFolha;
                item.Natureza = itemDto.Natureza;
                item.Valor = itemDto.Valor;
                AdicionaItem(item);
            }

            var compromissos = Compromissos.ToDictionary(c => c.Id);
            Compromissos.Clear();
            foreach (var compDto in folhaDTO.Compromissos)
            {
                // The DTO does not touch IdContaAPagar, so a reused compromisso keeps its link to
                // a ContaAPagarBO, while a new one starts unlinked. A changed IdContaContabil
                // clears the cached Parametro, and a changed IdFornecedor clears both Fornecedor
                // and Parametro.
                Compromisso compromisso = compDto.Id > 0 && compromissos.ContainsKey(compDto.Id) ? compromissos[compDto.Id] : new Compromisso();
                compromisso.IdContaContabil = compDto.IdContaContabil;
                compromisso.IdFolha = compDto.IdFolha;
                compromisso.IdFornecedor = compDto.IdFornecedor;
                compromisso.Valor = compDto.Valor;
                compromisso.Vencimento = compDto.Vencimento;
                AdicionaCompromisso(compromisso);
            }

        }

        /// <summary>
        /// Reverses allocation for the given ContaAPagarBO records. Each compromisso linked to one
        /// of them has its Valor subtracted from both the conta's ValorPrincipal and Valor, and its
        /// link is cleared. Example: a conta with Valor 500 that holds a compromisso of 200 ends at
        /// 300. Compromissos linked to contas absent from the argument keep their link, and Ids in
        /// the argument must be distinct for ToDictionary.
        /// </summary>
        public void DesvinculaContasAPagar(IEnumerable<ContaAPagarBO> contasAPagar)
        {
            var contas = contasAPagar.ToDictionary(c => c.Id);
            foreach (var compromisso in Compromissos.Where(c => c.IdContaAPagar.HasValue))
            {
                if (contas.ContainsKey(compromisso.IdContaAPagar.Value))
                {
                    ContaAPagarBO contaAPagar = contas[compromisso.IdContaAPagar.Value];
                    contaAPagar.ValorPrincipal -= compromisso.Valor;
                    contaAPagar.Valor -= compromisso.Valor;
                    compromisso.IdContaAPagar = null;
                }
            }
        }

        public List<ContaAPagarBO> GeraOuAtualizaContasAPagar(List<ContaAPagarBO> contasAPagarCompativeis)
        {
            List<ContaAPagarBO> contas = new List<ContaAPagarBO>();
            // The system parameter decides whether contas are also matched and stamped with the
            // IdUnidadeMae of the CentroDeCusto's UnidadeDeNegocio. When the parameter is off,
            // CentroDeCusto is not even loaded. When it is off, or there is no UnidadeDeNegocio,
            // idUnidadeMae is null and the unit plays no part in matching.
            var agruparPorUnidade = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("CLASSIFICAR_TITULOS_POR_UNIDADE_DE_NEGOCIO");
            var idUnidadeMae = agruparPorUnidade ? CentroDeCusto.UnidadeDeNegocio?.IdUnidadeMae : null;
            // Each compromisso goes to the first matching conta found in three tiers: a
            // caller-supplied compatible conta, then a conta already used in this run, then a
            // newly created one. A matched candidate is moved into the result, so later
            // compromissos find it in the second tier and no conta appears twice. Example: two
            // compromissos of 100 and 50 for the same fornecedor and due date, with no candidates,
            // give one new conta whose Valor is 150.
            foreach (var compromisso in Compromissos)
            {
                ContaAPagarBO conta = buscar(contasAPagarCompativeis, compromisso);
                if (conta != null)
                {
                    alocar(compromisso, conta);
                    // This mutates the caller's list. Candidates still in it afterwards were
                    // matched by no compromisso.
                    contasAPagarCompativeis.Remove(conta);
                    contas.Add(conta);
                }
                else
                {
                    conta = buscar(contas, compromisso);
                    if (conta != null)
                    {
                        alocar(compromisso, conta);
                    }
                    else
                    {
                        // Reading Fornecedor loads it from the repositorio and throws when that
                        // fornecedor does not exist.
                        conta = criar(compromisso, compromisso.Fornecedor.FormaDeCobranca);
                        alocar(compromisso, conta);
                        contas.Add(conta);
                    }
                }
            }
            return contas;

            // A conta matches when the fornecedor and due date are equal. When the compromisso's
            // Parametro groups by CEI, NumeroDocumento must also equal MatriculaCEI, with both
            // null counting as equal. When idUnidadeMae is set, the conta's unit must equal it.
            // Parametro is read only for candidates that pass the first two checks, and it throws
            // if the account has no parametrization.
            ContaAPagarBO buscar(IEnumerable<ContaAPagarBO> baseDeBusca, Compromisso compromisso)
            {
                return baseDeBusca.Where
                (
                    c => c.IdFornecedor == compromisso.IdFornecedor &&
                    c.DataVencimento == compromisso.Vencimento.Value &&
                    (!compromisso.Parametro.IsAgruparPorCEI || ((c.NumeroDocumento == null && MatriculaCEI == null || c.NumeroDocumento == MatriculaCEI))) &&
                    (!idUnidadeMae.HasValue || c.IdUnidadeDeNegocio == idUnidadeMae)
                )
                .FirstOrDefault();
            }

            // A new conta takes its emission date from DataDeLancamento and both its due and
            // cash-flow dates from the compromisso. It carries MatriculaCEI as NumeroDocumento
            // only when grouping by CEI, and it gets a fresh Uid. ValorPrincipal and Valor are not
            // set here; alocar adds to them. Categoria.ToUpper requires Categoria to be non-null.
            ContaAPagarBO criar(Compromisso compromisso, string formaDeCobranca)
            {
                return new ContaAPagarBO()
                {
                    DataEmissao = DataDeLancamento,
                    DataFluxoDeCaixa = compromisso.Vencimento.Value,
                    DataVencimento = compromisso.Vencimento.Value,
                    IdAnoAgricola = IdAnoAgricola,
                    IdEmpresa = IdEmpresa,
                    IdFornecedor = compromisso.IdFornecedor,
                    IdMoeda = 1,
                    IdUnidadeDeNegocio = idUnidadeMae,
                    Origem = "Folha Pgto",
                    Tipo = "Titulo",
                    NumeroDocumento = compromisso.Parametro.IsAgruparPorCEI ? MatriculaCEI : null,
                    FormaDeCobranca = formaDeCobranca,
                    Observacoes = Categoria.ToUpper(),
                    Repositorio = repositorio,
                    Uid = Guid.NewGuid()
                };
            }

            // Links the compromisso to the conta's current Id, overwrites the conta's header from
            // this folha, and adds the compromisso's value to both totals, so a reused conta
            // accumulates on top of what it already held. The subscription lets the compromisso
            // pick up the conta's Id whenever the conta raises "Id" after allocation.
            void alocar(Compromisso compromisso, ContaAPagarBO contaAPagar)
            {
                compromisso.IdContaAPagar = contaAPagar.Id;
                contaAPagar.DataEmissao = DataDeLancamento;
                contaAPagar.DataVencimento = compromisso.Vencimento.Value;
                contaAPagar.IdFornecedor = compromisso.IdFornecedor;
                contaAPagar.IdUnidadeDeNegocio = idUnidadeMae;
                contaAPagar.Observacoes = Categoria.ToUpper();
                contaAPagar.PropertyChanged += compromisso.ContaAPagarChanged;
                contaAPagar.ValorPrincipal += compromisso.Valor;
                contaAPagar.Valor += compromisso.Valor;
            }
        }

        /// <summary>
        /// Builds one LancamentoContabilBO with one Partida per Item, sets its Valor to the sum of
        /// the debit items, and calls Valida before returning it. Example: a debit item of 300 on
        /// account A and a credit item of 300 on account B give a lancamento of 300 with two
        /// partidas.
        /// </summary>
        public Domain.ContabilidadeGerencial.LancamentoContabilBO Contabiliza()
        {
            // Either parametrized account may come back null, and the checks below then skip
            // funcionario tagging for it.
            var contaAdiantamento = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_A_FUNCIONARIOS");
            var contaEmprestimo = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_EMPRESTIMOS_A_FUNCIONARIOS");
            // Maps each ledger account used by Compromissos to the first compromisso on that
            // account. When several compromissos share an account, only the first one's fornecedor
            // tags that account's partidas.
            var itensExpandidos =
                Compromissos
                .GroupBy(c => c.IdContaContabil)
                .ToDictionary(g => g.Key, g => g.First());
            Domain.ContabilidadeGerencial.LancamentoContabilBO lancamento = new Domain.ContabilidadeGerencial.LancamentoContabilBO
            {
                DataReferencia = DataDeLancamento,
                Historico = Historico,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = IdEmpresa,
                IdOrigem = Id,
                Origem = "Folha Pgto",
                Repositorio = repositorio,
                Valor = Itens.Where(i => i.IsDebito).Sum(i => i.Valor)
            };
            foreach (var item in Itens)
            {
                // A partida carries a debit or a credit depending on Natureza. An item whose
                // Natureza is neither "DEBITO" nor "CREDITO" yields a partida with both values
                // null. The cost centre and unit are filled only when the item's ContaContabil
                // requires them; this loads the account, and the unit case also loads
                // CentroDeCusto.
                Domain.ContabilidadeGerencial.LancamentoContabilBO.Partida partida = new Domain.ContabilidadeGerencial.LancamentoContabilBO.Partida
                {
                    IdContaContabil = item.IdContaContabil,
                    ValorDebito = item.IsDebito ? (decimal?)item.Valor : null,
                    ValorCredito = item.IsCredito ? (decimal?)item.Valor : null,
                    IdImovelRural = IdImovel,
                    IdCentroDeCustos = item.ContaContabil.ExigeCentroDeCustos ? (int?)IdCentroDeCusto : null,
                    IdUnidadeDeNegocios = item.ContaContabil.ExigeUnidadeDeNegocios ? CentroDeCusto.IdUnidade : null
                };

                // Counterparty precedence works as follows. A fornecedor from a compromisso on the
                // same account wins. Next comes IdFuncionario, for the two parametrized accounts.
                // Otherwise the value is 0. Example: a compromisso with fornecedor 9 on account B
                // tags every partida on B with 9.
                if (itensExpandidos.ContainsKey(partida.IdContaContabil))
                {
                    partida.IdClienteFornecedor = itensExpandidos[partida.IdContaContabil].IdFornecedor;
                }
                else if (contaAdiantamento != null && partida.IdContaContabil == contaAdiantamento.Id && IdFuncionario != null)
                {
                    partida.IdClienteFornecedor = IdFuncionario;
                }
                else if (contaEmprestimo != null && partida.IdContaContabil == contaEmprestimo.Id && IdFuncionario != null)
                {
                    partida.IdClienteFornecedor = IdFuncionario;
                }
                else
                {
                    partida.IdClienteFornecedor = 0;
                }

                lancamento.AdicionaPartida(partida);

            }

            lancamento.Valida();

            return lancamento;
        }

        public FolhaDePagamentoBO()
        {
        }

        #region Classes
        /// <summary>
        /// Provento, Desconto and Tributo share the same shape: folha id, event id and value, each
        /// with change-only notification. Their FolhaChanged handlers keep IdFolha and repositorio
        /// in step with the owning folha.
        /// </summary>
        public class Provento : BasicBO
        {
            private int idFolha;
            private int idEvento;
            private decimal valor;
            public int IdFolha
            {
                get { return idFolha; }
                set
                {
                    if (idFolha == value) { return; }
                    idFolha = value;
                    RaisePropertyChanged(Properties.IdFolha);
                }
            }
            public int IdEvento
            {
                get { return idEvento; }
                set
                {
                    if (idEvento == value) { return; }
                    idEvento = value;
                    RaisePropertyChanged(Properties.IdEvento);
                }
            }
            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (decimal.Equals(valor, value)) { return; }
                    valor = value;
                    RaisePropertyChanged(Properties.Valor);
                }
            }

            /// <summary>
            /// Reacts only to the property names "Id" and "Repositorio" and ignores every other
            /// folha change. The sender must be a FolhaDePagamentoBO, because otherwise the cast
            /// yields null and the read that follows throws.
            /// </summary>
            public void FolhaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                    IdFolha = (sender as FolhaDePagamentoBO).Id;
                    break;
                    case "Repositorio":
                    repositorio = (sender as FolhaDePagamentoBO).Repositorio;
                    break;
                }
            }
        }
        public class Desconto : BasicBO
        {
            private int idFolha;
            private int idEvento;
            private decimal valor;
            public int IdFolha
            {
                get { return idFolha; }
                set
                {
                    if (idFolha == value) { return; }
                    idFolha = value;
                    RaisePropertyChanged(Properties.IdFolha);
                }
            }
            public int IdEvento
            {
                get { return idEvento; }
                set
                {
                    if (idEvento == value) { return; }
                    idEvento = value;
                    RaisePropertyChanged(Properties.IdEvento);
                }
            }
            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (decimal.Equals(valor, value)) { return; }
                    valor = value;
                    RaisePropertyChanged(Properties.Valor);
                }
            }

            public void FolhaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                    IdFolha = (sender as FolhaDePagamentoBO).Id;
                    break;
                    case "Repositorio":
                    repositorio = (sender as FolhaDePagamentoBO).Repositorio;
                    break;
                }
            }
        }
        public class Tributo : BasicBO
        {
            private int idFolha;
            private int idEvento;
            private decimal valor;
            public int IdFolha
            {
                get { return idFolha; }
                set
                {
                    if (idFolha == value) { return; }
                    idFolha = value;
                    RaisePropertyChanged(Properties.IdFolha);
                }
            }
            public int IdEvento
            {
                get { return idEvento; }
                set
                {
                    if (idEvento == value) { return; }
                    idEvento = value;
                    RaisePropertyChanged(Properties.IdEvento);
                }
            }
            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (decimal.Equals(valor, value)) { return; }
                    valor = value;
                    RaisePropertyChanged(Properties.Valor);
                }
            }

            public void FolhaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                    IdFolha = (sender as FolhaDePagamentoBO).Id;
                    break;
                    case "Repositorio":
                    repositorio = (sender as FolhaDePagamentoBO).Repositorio;
                    break;
                }
            }
        }
        /// <summary>
        /// Item is one ledger line of the folha, made of a conta contábil, a Natureza and a value.
        /// Contabiliza turns each Item into one partida.
        /// </summary>
        public class Item : BasicBO
        {
            private int idFolha;
            private int idContaContabil;
            private Domain.ContabilidadeGerencial.ContaContabilBO contaContabil;
            private string natureza;
            private decimal valor;
            public int IdFolha
            {
                get { return idFolha; }
                set
                {
                    if (idFolha == value) { return; }
                    idFolha = value;
                    RaisePropertyChanged(Properties.IdFolha);
                }
            }
            public int IdContaContabil
            {
                get { return idContaContabil; }
                set
                {
                    if (idContaContabil == value) { return; }
                    idContaContabil = value;
                    // ContaContabil is raised because it depends on this id. The cached account is
                    // then dropped so that the next read reloads it.
                    RaisePropertyChanged(Properties.ContaContabil);
                    RaisePropertyChanged(Properties.IdContaContabil);
                    contaContabil = null;
                }
            }
            public string Natureza
            {
                get { return natureza; }
                set
                {
                    if (string.Equals(natureza, value, StringComparison.Ordinal)) { return; }
                    natureza = value;
                    // IsDebito and IsCredito are derived from Natureza, so their change events are
                    // raised together with it.
                    RaisePropertyChanged(Properties.IsDebito);
                    RaisePropertyChanged(Properties.IsCredito);
                    RaisePropertyChanged(Properties.Natureza);
                }
            }
            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (decimal.Equals(valor, value)) { return; }
                    valor = value;
                    RaisePropertyChanged(Properties.Valor);
                }
            }
            /// <summary>
            /// The comparison is exact and case-sensitive, so "debito" leaves both flags false.
            /// </summary>
            public bool IsDebito { get { return Natureza == "DEBITO"; } }
            public bool IsCredito { get { return Natureza == "CREDITO"; } }
            public Domain.ContabilidadeGerencial.ContaContabilBO ContaContabil
            {
                get
                {
                    // Loads by idContaContabil on first read, throws when the account is not
                    // found, and passes on the repositorio. The cache lasts until IdContaContabil
                    // changes.
                    if (contaContabil != null) { return contaContabil; }
                    contaContabil = repositorio.ContasContabeis.ConsultaConta(idContaContabil);
                    if (contaContabil == null) { throw new Exception($"Conta contábil {idContaContabil} não encontrada!"); }
                    contaContabil.Repositorio = repositorio;
                    return contaContabil;
                }
            }

            public void FolhaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                    IdFolha = (sender as FolhaDePagamentoBO).Id;
                    break;
                    case "Repositorio":
                    repositorio = (sender as FolhaDePagamentoBO).Repositorio;
                    break;
                }
            }
        }
        /// <summary>
        /// Compromisso is a value owed to a fornecedor, with a due date and a ledger account.
        /// IdContaAPagar links it to the ContaAPagarBO it was summed into and stays null while it
        /// is unallocated.
        /// </summary>
        public class Compromisso : BasicBO
        {
            private int idFolha;
            private int idContaContabil;
            private int idFornecedor;
            private int? idContaAPagar;
            private DateTime? vencimento;
            private decimal valor;

            private ParametroDeFolhaDePagamentoBO parametro;
            private ClienteFornecedorBO fornecedor;

            public int IdFolha
            {
                get { return idFolha; }
                set
                {
                    if (idFolha == value) { return; }
                    idFolha = value;
                    RaisePropertyChanged(Properties.IdFolha);
                }
            }
            public int IdContaContabil
            {
                get { return idContaContabil; }
                set
                {
                    if (idContaContabil == value) { return; }
                    // Parametro is looked up by this account id, so its cache is cleared along
                    // with the change of id.
                    parametro = null;
                    idContaContabil = value;
                    RaisePropertyChanged(Properties.Parametro);
                    RaisePropertyChanged(Properties.IdContaContabil);
                }
            }
            public int IdFornecedor
            {
                get { return idFornecedor; }
                set
                {
                    if (idFornecedor == value) { return; }
                    // Changing the fornecedor drops both cached lookups, Fornecedor and Parametro.
                    fornecedor = null;
                    parametro = null;
                    idFornecedor = value;
                    RaisePropertyChanged(Properties.Fornecedor);
                    RaisePropertyChanged(Properties.IdFornecedor);
                }
            }
            public int? IdContaAPagar
            {
                get { return idContaAPagar; }
                set
                {
                    if (Nullable.Equals(idContaAPagar, value)) { return; }
                    idContaAPagar = value;
                    RaisePropertyChanged(Properties.IdContaAPagar);
                }
            }
            public DateTime? Vencimento
            {
                get { return vencimento; }
                set
                {
                    if (Nullable.Equals(vencimento, value)) { return; }
                    vencimento = value;
                    RaisePropertyChanged(Properties.Vencimento);
                }
            }
            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (decimal.Equals(valor, value)) { return; }
                    valor = value;
                    RaisePropertyChanged(Properties.Valor);
                }
            }

            public ClienteFornecedorBO Fornecedor
            {
                get
                {
                    if (fornecedor != null) { return fornecedor; }
                    fornecedor = repositorio.ClientesFornecedores.Consulta(idFornecedor);
                    if (fornecedor == null) { throw new Exception($"Fornecedor {idFornecedor} não encontrado!"); }
                    // Keeps any repositorio the fornecedor already has and fills one in only when
                    // it is missing.
                    fornecedor.Repositorio = fornecedor.Repositorio ?? repositorio;
                    return fornecedor;
                }
            }
            public ParametroDeFolhaDePagamentoBO Parametro
            {
                get
                {
                    if (parametro != null) { return parametro; }
                    // Unlike the other lazy lookups, a missing repositorio is reported here with
                    // its own message rather than through a null dereference.
                    if (repositorio == null) { throw new Exception("Repositório não inicializado!"); }
                    parametro = repositorio.ParametrosDeFolhaDePagamento.ConsultaParametroDeContaContabil(idContaContabil);
                    if (parametro == null) { throw new Exception("Parametrização da conta contábil não encontrada!"); }
                    parametro.Repositorio = repositorio;
                    return parametro;
                }
            }

            public void FolhaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                    IdFolha = (sender as FolhaDePagamentoBO).Id;
                    break;
                    case "Repositorio":
                    repositorio = (sender as FolhaDePagamentoBO).Repositorio;
                    break;
                }
            }

            /// <summary>
            /// Follows the allocated conta's Id, so a compromisso linked while the conta had one Id
            /// updates IdContaAPagar when the conta raises "Id".
            /// </summary>
            public void ContaAPagarChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "Id") { IdContaAPagar = (sender as ContaAPagarBO).Id; }
            }
        }


        #endregion Classes
    }
}
