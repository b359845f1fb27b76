/*
 * Models a sales invoice (fatura) that bills outgoing invoices (NF), grain loads, debit notes or
 * service receipts, each tracked as an Item with an origin type and id. Related records (notes,
 * client, standard invoice, delivery confirmations, ledger entry) load lazily through the shared
 * repository and are cached in private fields; setters of the matching ids clear those caches.
 * Atualiza copies a FaturaDTO in, rebuilding items, discounts and installments (Duplicatas) and
 * linking installments to note numbers and business units. ContabilizaFaturaDeNotasFiscaisDeSaida
 * builds an unsaved ledger entry. Child objects follow later changes of the invoice's Id and
 * repository through PropertyChanged handlers attached when they are added.
 */
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.Graos;
using Domain.Servicos;
using Constants.VO;
using DataTransfer.DTO;
using Infra.TypeExtension;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using Domain.Vendas;

namespace Domain.Vendas
{
	/// <summary>
	/// Also acts as its own IEqualityComparer, so invoices can be compared by Id in sets and
	/// Distinct calls.
	/// </summary>
	public class FaturaBO : BasicBO, IEqualityComparer<FaturaBO>
	{
        public int? IdAnoAgricola { get; set; }

        public int IdEmpresa { get; set; }

        public int? IdImovelRural { get; set; }

        public int? IdUnidadeDeNegocio { get; set; }

        /// <summary>
        /// Backing field for IdCliente; the setter also drops the cached Cliente so the next read
        /// loads the client for the new id.
        /// </summary>
        private int idCliente;
        public int IdCliente {
            get
            {
                return this.idCliente;
            }
            set
            {
                this.idCliente = value;
                this.cliente = null;
            }
        }

        /// <summary>
        /// Changing the id clears the cached FaturaPadrao, so the standard invoice is read again on
        /// next access.
        /// </summary>
        private int? idFaturaPadrao;
        public int? IdFaturaPadrao {
            get
            {
                return this.idFaturaPadrao;
            }
            set
            {
                this.idFaturaPadrao = value;
                this.faturaPadrao = null;
            }
        }

        public DateTime DataDeEmissao { get; set; }

        public decimal ValorTotalBruto { get; set; }

        public decimal ValorLiquidoDosItens { get; set; }

        public decimal ValorTotalLiquido { get; set; }

        public decimal ValorDescontoComercial { get; set; }

        public decimal ValorDescontoCalculado { get; set; }

        /// <summary>
        /// Value copied from the DTO; no calculation in this class reads it.
        /// </summary>
        public decimal BaseDeCalculoDosDescontos { get; set; }

        public string Observacoes { get; set; }

        public string TipoDeFatura { get; set; }

        public decimal ValorDoFrete { get; set; }

        public decimal ValorDevolucoes { get; set; }

        /// <summary>
        /// Origin ids of items whose TipoDeOrigem is exactly "NF DE SAÍDA", with duplicates
        /// removed; recomputed from Itens on every read, so it reflects the current item list.
        /// </summary>
        public List<int> IdsNotasFiscais
        {
            get
            {
                return this.Itens.Where(i => i.TipoDeOrigem == "NF DE SAÍDA").Select(i => i.IdOrigem).Distinct().ToList();
            }
        }

        /// <summary>
        /// Same as IdsNotasFiscais but for items of origin "CARGA DE GRÃOS"; these ids are passed
        /// to the Romaneios repository.
        /// </summary>
        public List<int> IdsRomaneios
        {
            get
            {
                return this.Itens.Where(i => i.TipoDeOrigem == "CARGA DE GRÃOS").Select(i => i.IdOrigem).Distinct().ToList();
            }
        }

        /// <summary>
        /// True as soon as one item has origin "NOTA DE DÉBITO"; false for an empty item list.
        /// </summary>
        public bool ContemNotasDeDebito()
        {
            if (this.Itens == null)
                return false;
            foreach (FaturaBO.Item item in this.Itens)
            {
                if (item.TipoDeOrigem == "NOTA DE DÉBITO")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same scan as ContemNotasDeDebito, for origin "RECIBO DE SERVIÇOS".
        /// </summary>
        public bool ContemRecibosDeServicos()
        {
            if (this.Itens == null)
                return false;
            foreach (FaturaBO.Item item in this.Itens)
            {
                if (item.TipoDeOrigem == "RECIBO DE SERVIÇOS")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each read rebuilds the id list, so these flags cost a pass over Itens.
        /// </summary>
        public bool IsContemNotasFiscais => this.IdsNotasFiscais.Any();

        public bool IsContemRomaneios => this.IdsRomaneios.Any();

        /// <summary>
        /// Unlike IdsNotasFiscais, ids are not deduplicated here.
        /// </summary>
        public List<int> IdsNotasDeDebito()
        {
            return this.Itens == null ? new List<int>() : this.Itens.Where(i => i.TipoDeOrigem == "NOTA DE DÉBITO").Select(i => i.IdOrigem).ToList();
        }

        /// <summary>
        /// Text used as the Observacoes of each installment. Observacoes wins when it has non-blank
        /// text; otherwise a summary of the outgoing-note items is built, by product discrimination
        /// first and by stock item as fallback.
        /// </summary>
        public string DescricaoDosProdutos
        {
            get
            {
                // Groups note items by stock item id (items without one are skipped) and writes
                // one "quantity unit DE name" entry per group, upper-cased, joined with ", " and
                // truncated to 150 characters.
                string geraDescricaoUsandoOsItensDeEstoque()
                {
                    List<NotaFiscalDeSaidaBO.Item> itensDasNotasFiscaisDeSaida = this.ItensDasNotasFiscaisDeSaida;
                    if (itensDasNotasFiscaisDeSaida == null || !itensDasNotasFiscaisDeSaida.Any())
                        return null;
                    List<string> descricoes = new List<string>();
                    foreach (IGrouping<int?, NotaFiscalDeSaidaBO.Item> grupo in itensDasNotasFiscaisDeSaida.Where(i => i.IdItem.HasValue).ToLookup(i => i.IdItem))
                    {
                        // Unit and name come from the first item of the group, so items of the
                        // same stock item with different units are still summed together.
                        decimal sum = grupo.Sum(p => p.Quantidade);
                        string abreviatura = grupo.First().UnidadeDeMedida.Abreviatura;
                        string nome = grupo.First().ItemDeEstoque.Nome;
                        // For example two items of stock item 7 with 1000 and 500.25 of unit "kg"
                        // produce "1,500.25 KG DE ..." (separators follow the current culture).
                        descricoes.Add(string.Format("{0:#,###.####} {1} DE {2}", (object)sum, (object)abreviatura, (object)nome).ToUpper());
                    }
                    return MyString.FromList(descricoes, ", ").Truncate(150);
                }

                // Groups note items by their trimmed, upper-cased Especificacoes text instead of
                // by stock item id.
                string geraDescricaoUsandoAsDiscriminacoesDosProdutos()
                {
                    List<NotaFiscalDeSaidaBO.Item> itensDasNotasFiscaisDeSaida = this.ItensDasNotasFiscaisDeSaida;
                    if (itensDasNotasFiscaisDeSaida == null || !itensDasNotasFiscaisDeSaida.Any())
                        return null;
                    Dictionary<string, FaturaBO.Produto> produtos = new Dictionary<string, FaturaBO.Produto>();
                    foreach (NotaFiscalDeSaidaBO.Item item in itensDasNotasFiscaisDeSaida)
                    {
                        FaturaBO.Produto produto;
                        // The key folds case and surrounding spaces, so " Milho " and "MILHO" add
                        // up into one product.
                        string key = item.Especificacoes.Trim().ToUpper();
                        if (produtos.ContainsKey(key))
                        {
                            produto = produtos[key];
                        }
                        else
                        {
                            produto = new FaturaBO.Produto()
                            {
                                Discriminacao = key,
                                Unidade = item.UnidadeDeMedida.Abreviatura.ToUpper()
                            };
                            produtos.Add(key, produto);
                        }
                        produto.Quantidade += item.Quantidade;
                    }
                    List<string> descricoes = new List<string>();
                    foreach (FaturaBO.Produto produto in produtos.Values)
                        descricoes.Add(string.Format("{0:#,###.####} {1} DE {2}", (object)produto.Quantidade, (object)produto.Unidade, (object)produto.Discriminacao));
                    string descricao = MyString.FromList(descricoes, ", ");
                    // Returns null rather than truncating when the text exceeds 150 characters,
                    // which makes the caller fall back to the stock-item summary.
                    return descricao.Length > 150 ? null : descricao;
                }

                if (!string.IsNullOrWhiteSpace(this.Observacoes))
                    return this.Observacoes;
                // Null from both builders (no outgoing notes) leaves the installment description
                // null.
                return geraDescricaoUsandoAsDiscriminacoesDosProdutos() ?? geraDescricaoUsandoOsItensDeEstoque();
            }
        }

        /// <summary>
        /// Sum of ValorPrincipal over all installments; any exception during the sum yields 0.
        /// </summary>
        public decimal ValorTotalDasDuplicatas
        {
            get
            {
                try
                {
                    return this.Duplicatas.Select(d => d.ValorPrincipal).Sum();
                }
                catch
                {
                    return 0M;
                }
            }
        }

        /// <summary>
        /// Installments not yet tied to a receivable (IdContaAReceber 0 or less) are left out.
        /// </summary>
        public List<int> IdsContasAReceber => this.Duplicatas.Where(d => d.IdContaAReceber > 0).Select(d => d.IdContaAReceber).ToList();

        private List<NotaDeDebitoBO> notasDeDebito;
        /// <summary>
        /// Loaded once from the repository and cached; when the invoice has no debit-note items a
        /// new empty list is returned and nothing is cached.
        /// </summary>
        public List<NotaDeDebitoBO> NotasDeDebito
        {
            get
            {
                if (this.notasDeDebito != null)
                    return this.notasDeDebito;
                if (!this.ContemNotasDeDebito())
                    return new List<NotaDeDebitoBO>();
                this.notasDeDebito = this.repositorio.NotasDeDebito.ListaNotas(this.Itens.Where(i => i.TipoDeOrigem == "NOTA DE DÉBITO").Select(i => i.IdOrigem).ToList());
                return this.notasDeDebito;
            }
        }

        private List<NotaFiscalDeSaidaBO> notasFiscaisDeSaida;
        /// <summary>
        /// Cached list of the outgoing notes behind the items. Returns null when no item has the NF
        /// origin, and throws if the repository finds fewer or more notes than there are distinct
        /// ids.
        /// </summary>
        public List<NotaFiscalDeSaidaBO> NotasFiscaisDeSaida {
            get
            {
                if (this.notasFiscaisDeSaida != null)
                    return this.notasFiscaisDeSaida;
                if (!this.IdsNotasFiscais.Any())
                    return null;
                this.notasFiscaisDeSaida = this.repositorio.NotasFiscaisDeSaida.Lista(this.IdsNotasFiscais);
                if (this.notasFiscaisDeSaida.Count != this.IdsNotasFiscais.Count)
                    throw new Exception("Uma ou mais notas fiscais de saída não foram encontradas!");
                // Hands the repository to the loaded notes so their own lazy properties (items,
                // orders) can load.
                this.repositorio.Associa(this.notasFiscaisDeSaida);
                return this.notasFiscaisDeSaida;
            }
        }

        /// <summary>
        /// Flattens the items of every outgoing note into one new list; null when there are no
        /// notes.
        /// </summary>
        public List<NotaFiscalDeSaidaBO.Item> ItensDasNotasFiscaisDeSaida
        {
            get
            {
                if (this.NotasFiscaisDeSaida == null || !this.NotasFiscaisDeSaida.Any())
                    return null;
                List<NotaFiscalDeSaidaBO.Item> itens = new List<NotaFiscalDeSaidaBO.Item>();
                foreach (NotaFiscalDeSaidaBO notaFiscal in this.NotasFiscaisDeSaida)
                    itens.AddRange(notaFiscal.Itens);
                return itens;
            }
        }

        private List<ConfirmacaoDeEntregaBO> confirmacoesDeEntrega;
        /// <summary>
        /// Delivery confirmations of the outgoing notes, cached after the first load; the
        /// repository is called even when the invoice has no NF ids.
        /// </summary>
        public List<ConfirmacaoDeEntregaBO> ConfirmacoesDeEntrega {
            get
            {
                if (this.confirmacoesDeEntrega != null)
                    return this.confirmacoesDeEntrega;
                this.confirmacoesDeEntrega = this.repositorio.ConfirmacoesDeEntrega.ListaConfirmacoesDasNotas(this.IdsNotasFiscais);
                this.repositorio.Associa(this.confirmacoesDeEntrega);
                return this.confirmacoesDeEntrega;
            }
        }

        private ClienteFornecedorBO cliente;
        /// <summary>
        /// Loads the client for IdCliente on first read and throws when it does not exist; the
        /// loaded client keeps its own repository if it has one.
        /// </summary>
        public ClienteFornecedorBO Cliente
        {
            get
            {
                if (this.cliente != null)
                    return this.cliente;
                this.cliente = this.repositorio.ClientesFornecedores.Consulta(this.idCliente);
                if (this.cliente == null)
                    throw new Exception(string.Format("Cliente {0} não encontrado!", (object)this.idCliente));
                this.cliente.Repositorio = this.cliente.Repositorio ?? this.repositorio;
                return this.cliente;
            }
        }

        private FaturaPadraoBO faturaPadrao;
        /// <summary>
        /// Null when IdFaturaPadrao is empty; throws when the id is set but no standard invoice
        /// exists, and always gives the loaded object this invoice's repository.
        /// </summary>
        public FaturaPadraoBO FaturaPadrao
        {
            get
            {
                if (this.faturaPadrao != null)
                    return this.faturaPadrao;
                if (!this.idFaturaPadrao.HasValue)
                    return null;
                this.faturaPadrao = this.repositorio.FaturasPadrao.Consulta(this.idFaturaPadrao.Value);
                if (this.faturaPadrao == null)
                    throw new Exception(string.Format("Fatura padrão {0} não encontrada!", (object)this.idFaturaPadrao.Value));
                this.faturaPadrao.Repositorio = this.repositorio;
                return this.faturaPadrao;
            }
        }

        private LancamentoContabilBO lancamentoContabil;
        /// <summary>
        /// Looks up the ledger entry by origin "Fatura" and this invoice's Id; unlike Cliente, a
        /// missing entry returns null and nothing is cached, so later reads query again.
        /// </summary>
        public LancamentoContabilBO LancamentoContabil
        {
            get
            {
                if (this.lancamentoContabil != null)
                    return this.lancamentoContabil;
                this.lancamentoContabil = this.repositorio.LancamentosContabeis.Consulta("Fatura", this.Id);
                if (this.lancamentoContabil == null)
                    return null;
                this.lancamentoContabil.Repositorio = this.lancamentoContabil.Repositorio ?? this.repositorio;
                return this.lancamentoContabil;
            }
        }

        /// <summary>
        /// Get-only lists: callers change the contents, never the instances. Add through
        /// AdicionaItem, AdicionaDesconto or AdicionaDuplicata so the child gets the invoice id,
        /// repository and change handler.
        /// </summary>
        public List<FaturaBO.Item> Itens { get; } = new List<FaturaBO.Item>();

        public List<FaturaBO.Desconto> Descontos { get; } = new List<FaturaBO.Desconto>();

        public List<FaturaBO.Duplicata> Duplicatas { get; } = new List<FaturaBO.Duplicata>();

        /// <summary>
        /// Copies a FaturaDTO into this invoice. Order matters: the agricultural year is resolved
        /// first, scalars are copied, items are rebuilt (later steps read Itens through
        /// IdsNotasFiscais), then installments, surcharge/discount spreading and finally the
        /// contract price check for sales invoices.
        /// </summary>
        public void Atualiza(FaturaDTO faturaDTO, UsuarioDTO usuario)
        {
            // Tries the DTO's year id (0 when null); if that year is not found, a year is looked
            // up or created from the emission date.
            AnoAgricolaBO anoAgricolaBo = this.repositorio.AnosAgricolas.ConsultaAno(faturaDTO.IdAnoAgricola.GetValueOrDefault()) ?? this.repositorio.AnosAgricolas.ConsultaOuCriaAno(faturaDTO.DataDeEmissao);
            // An Id of 0 means a new, unsaved year: it is saved and submitted at once so it gets a
            // real Id before IdAnoAgricola is set, and the year cache is cleared.
            if (anoAgricolaBo.Id == 0)
            {
                this.repositorio.AnosAgricolas.SalvaAno(anoAgricolaBo);
                this.repositorio.SubmitChanges();
                this.repositorio.AnosAgricolas.LimpaCache();
            }
            anoAgricolaBo.Repositorio = anoAgricolaBo.Repositorio ?? this.repositorio;
            this.BaseDeCalculoDosDescontos = faturaDTO.BaseDeCalculoDosDescontos;
            this.DataDeEmissao = faturaDTO.DataDeEmissao;
            this.Id = faturaDTO.Id;
            this.IdAnoAgricola = anoAgricolaBo.Id;
            this.IdCliente = faturaDTO.IdCliente;
            this.IdEmpresa = faturaDTO.IdEmpresa;
            this.IdFaturaPadrao = faturaDTO.IdFaturaPadrao;
            this.IdImovelRural = faturaDTO.IdImovelRural;
            this.IdUnidadeDeNegocio = faturaDTO.IdUnidadeDeNegocio;
            this.Observacoes = faturaDTO.Observacoes;
            this.TimeStamp = faturaDTO.TimeStamp;
            this.TipoDeFatura = faturaDTO.TipoDeFatura;
            this.ValorDescontoCalculado = faturaDTO.ValorDescontoCalculado;
            this.ValorDescontoComercial = faturaDTO.ValorDescontoComercial;
            this.ValorDevolucoes = faturaDTO.ValorDevolucoes;
            this.ValorDoFrete = faturaDTO.ValorDoFrete;
            this.ValorLiquidoDosItens = faturaDTO.ValorLiquidoDosItens;
            this.ValorTotalBruto = faturaDTO.ValorTotalBruto;
            this.ValorTotalLiquido = faturaDTO.ValorTotalLiquido;
            // Existing items with a database Id are kept by Id so the same objects are updated
            // instead of replaced; DTO items with Id 0 or an unknown Id get new objects.
            Dictionary<int, FaturaBO.Item> faturaItens = this.Itens.Where(i => i.Id > 0).ToDictionary(i => i.Id);
            this.Itens.Clear();
            foreach (FaturaDTO.Item item in faturaDTO.Itens)
            {
                FaturaBO.Item itemBo = faturaItens.ContainsKey(item.Id) ? faturaItens[item.Id] : new FaturaBO.Item();
                itemBo.Especificacao = item.Especificacao;
                itemBo.Id = item.Id;
                itemBo.IdContrato = item.IdContrato;
                itemBo.IdFatura = item.IdFatura;
                itemBo.IdOrigem = item.IdOrigem;
                itemBo.PrecoUnitario = item.PrecoUnitario;
                itemBo.Quantidade = item.Quantidade;
                itemBo.TipoDeOrigem = item.TipoDeOrigem;
                itemBo.UnidadeDeMedida = item.UnidadeDeMedida;
                itemBo.ValorAcrescimosEDescontos = item.ValorAcrescimosEDescontos;
                itemBo.ValorDaBaseDeCalculoDasRetencoes = item.ValorDaBaseDeCalculoDasRetencoes;
                itemBo.ValorBruto = item.ValorBruto;
                itemBo.ValorLiquido = item.ValorLiquido;
                // AdicionaItem re-adds each item, attaching the invoice id, repository and
                // PropertyChanged handler.
                this.AdicionaItem(itemBo);
            }
            // Discounts are rebuilt with the same reuse-by-Id approach as the items.
            Dictionary<int, FaturaBO.Desconto> faturaDescontos = this.Descontos.Where(d => d.Id > 0).ToDictionary(d => d.Id);
            this.Descontos.Clear();
            foreach (FaturaDTO.Desconto desconto in faturaDTO.Descontos)
            {
                FaturaBO.Desconto descontoBo = faturaDescontos.ContainsKey(desconto.Id) ? faturaDescontos[desconto.Id] : new FaturaBO.Desconto();
                descontoBo.Id = desconto.Id;
                descontoBo.IdContaContabil = desconto.IdContaContabil;
                descontoBo.IdFatura = desconto.IdFatura;
                descontoBo.NomeDoDesconto = desconto.NomeDoDesconto;
                descontoBo.Percentagem = desconto.Percentagem;
                descontoBo.Valor = desconto.Valor;
                this.AdicionaDesconto(descontoBo);
            }
            // Installments are rebuilt from the DTO only when no AlteracaoDeDuplicatas is
            // supplied; otherwise the current installments are kept here.
            if (faturaDTO.AlteracaoDeDuplicatas == null)
            {
                // Existing installments are matched by IdContaAReceber, so only installments
                // already tied to a receivable are reused.
                Dictionary<int, FaturaBO.Duplicata> faturaDuplicatas = this.Duplicatas.Where(d => d.IdContaAReceber > 0).ToDictionary(d => d.IdContaAReceber);
                this.Duplicatas.Clear();
                foreach (FaturaDTO.Duplicata duplicata in faturaDTO.Duplicatas)
                {
                    FaturaBO.Duplicata duplicataBo = faturaDuplicatas.ContainsKey(duplicata.IdContaAReceber) ? faturaDuplicatas[duplicata.IdContaAReceber] : new FaturaBO.Duplicata();
                    // Only the date part of the due date is stored.
                    duplicataBo.DataVencimento = duplicata.DataVencimento.Date;
                    duplicataBo.IdContaAReceber = duplicata.IdContaAReceber;
                    duplicataBo.IdFatura = duplicata.IdFatura;
                    duplicataBo.IdPrevisao = duplicata.IdPrevisao;
                    duplicataBo.IdUnidadeDeNegocio = duplicata.IdUnidadeDeNegocio;
                    duplicataBo.NFEntrada = duplicata.NFEntrada;
                    duplicataBo.NumeroDocumento = duplicata.NumeroDocumento;
                    duplicataBo.NumeroParcela = duplicata.NumeroParcela;
                    duplicataBo.ValorPrincipal = duplicata.Valor;
                    duplicataBo.ValorRecebido = duplicata.ValorRecebido;
                    // Reads DescricaoDosProdutos after Observacoes and Itens have been updated
                    // above, so the description reflects the new data.
                    duplicataBo.Observacoes = this.DescricaoDosProdutos;
                    this.PropertyChanged += new PropertyChangedEventHandler(duplicataBo.FaturaChanged);
                    this.Duplicatas.Add(duplicataBo);
                }
                // Invoices of outgoing notes get their installments linked to a business unit, the
                // note numbers and the entry-note numbers of the delivery confirmations.
                if (this.IsContemNotasFiscais)
                {
                    List<NotaFiscalDeSaidaBO> notas = this.repositorio.NotasFiscaisDeSaida.Lista(this.IdsNotasFiscais);
                    // Notes whose TipoDeNotaFiscal is the entry type are rejected outright.
                    if (notas != null && notas.Any(n => n.TipoDeNotaFiscal == TipoDeNotaFiscalVO.Entrada.Id))
                        throw new Exception("Operação não permitida para notas fiscais de entrada!");
                    int? idUnidadeDeNegocio;
                    UnidadeDeNegocioBO unidadeDeNegocioBo;
                    // Without a unit on the invoice, the unit of the credit coding of the first
                    // item of the first note is used; when that is also missing the installments
                    // get a null unit.
                    if (!this.IdUnidadeDeNegocio.HasValue)
                    {
                        NotaFiscalDeSaidaBO.Item primeiroItem = notas != null && notas.Any() ? notas.First().Itens.First() : null;
                        idUnidadeDeNegocio = primeiroItem != null ? primeiroItem.CodificacaoDoCredito?.IdUnidadeDeNegocio : null;
                    }
                    else
                        idUnidadeDeNegocio = this.IdUnidadeDeNegocio;
                    if (!idUnidadeDeNegocio.HasValue)
                    {
                        unidadeDeNegocioBo = null;
                    }
                    else
                    {
                        unidadeDeNegocioBo = this.repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocio.Value);
                    }
                    // The installments receive the parent unit (IdUnidadeMae) of the chosen unit,
                    // not the unit itself.
                    this.vinculaDuplicatasAUnidadeDeNegocio(unidadeDeNegocioBo);
                    this.vinculaDuplicatasANFsDeSaida(notas);
                    List<ConfirmacaoDeEntregaBO> confirmacoes = this.IdsNotasFiscais.Any() ? this.repositorio.ConfirmacoesDeEntrega.ListaConfirmacoesDasNotas(this.IdsNotasFiscais) : null;
                    this.vinculaDuplicatasANFsDeEntrada(confirmacoes);
                }
                // Grain-load invoices use the loads' origin and destination note numbers; if the
                // invoice also has NF items, this step runs second and its values replace those
                // set above when numbers are found.
                if (this.IsContemRomaneios)
                {
                    List<RomaneioBO> romaneios = this.repositorio.Romaneios.Lista(this.IdsRomaneios);
                    UnidadeDeNegocioBO unidadeDeNegocioBo;
                    if (!this.IdUnidadeDeNegocio.HasValue)
                    {
                        // Here there is no fallback to item data: a missing IdUnidadeDeNegocio
                        // sets every installment's unit to null.
                        unidadeDeNegocioBo = null;
                    }
                    else
                    {
                        unidadeDeNegocioBo = this.repositorio.UnidadesDeNegocio.ConsultaUnidade(this.IdUnidadeDeNegocio.Value);
                    }
                    this.vinculaDuplicatasAUnidadeDeNegocio(unidadeDeNegocioBo);
                    this.vinculaDuplicatasANFsDeSaida(romaneios);
                    this.vinculaDuplicatasANFsDeEntrada(romaneios);
                }
            }
            // Runs whether or not the installments were rebuilt above. When notes with orders
            // exist, the gap between the orders' total and the notes' net value becomes a
            // surcharge (orders higher) or a discount (orders lower) spread over the installments.
            if (this.IsContemNotasFiscais && this.Duplicatas.Any())
            {
                if (this.NotasFiscaisDeSaida.Any(n => n.IdPedido.HasValue))
                {
                    List<NotaFiscalDeSaidaBO> notasComPedido = this.NotasFiscaisDeSaida.Where(n => n.IdPedido.HasValue).ToList();
                    decimal valorDosPedidos = notasComPedido.Sum(n => n.Pedido.ValorTotal);
                    decimal valorDasNotas = notasComPedido.Sum(n => n.ValorLiquido);
                    // For example orders of 10,500 and notes of 10,000 give a difference of 500:
                    // acrescimoTotal 500 and descontoTotal 0.
                    decimal diferenca = valorDosPedidos - valorDasNotas;
                    decimal acrescimoTotal = diferenca > 0M ? diferenca : 0M;
                    decimal descontoTotal = diferenca < 0M ? -diferenca : 0M;
                    // Amounts already surcharged or discounted on receipts of these receivables
                    // are subtracted, so only what remains is spread.
                    List<RecebimentoDeTituloBO> recebimentos = this.IdsContasAReceber.Any() ? this.repositorio.RecebimentosDeTitulos.ListaRecebimentosDosTitulos(this.IdsContasAReceber) : new List<RecebimentoDeTituloBO>();
                    decimal acrescimoJaRecebido = recebimentos.Any() ? recebimentos.Sum(r => r.ValorDeOutrosAcrescimos) : 0M;
                    decimal descontoJaConcedido = recebimentos.Any() ? recebimentos.Sum(r => r.ValorDosDescontos) : 0M;
                    decimal acrescimoAReceber = acrescimoTotal - acrescimoJaRecebido;
                    decimal descontoAAplicar = descontoTotal - descontoJaConcedido;
                    // The spread is skipped when the orders match the notes exactly; existing
                    // per-installment values stay untouched in that case.
                    if (acrescimoTotal > 0M || descontoTotal > 0M)
                    {
                        foreach (FaturaBO.Duplicata duplicata in this.Duplicatas)
                        {
                            // Each installment gets a share in proportion to its principal,
                            // rounded to cents. With 100 to spread over three installments of 300,
                            // each gets 33.33.
                            decimal proporcao = duplicata.ValorPrincipal / this.ValorTotalDasDuplicatas;
                            duplicata.ValorDosAcrescimosAReceber = decimal.Round(acrescimoAReceber * proporcao, 2);
                            duplicata.ValorDosDescontosAAplicar = decimal.Round(descontoAAplicar * proporcao, 2);
                        }
                        // The rounding remainder goes to the last installment: 100 - 99.99 = 0.01,
                        // so it ends with 33.34 and the shares add up exactly.
                        decimal sobraDoAcrescimo = acrescimoAReceber - this.Duplicatas.Sum(d => d.ValorDosAcrescimosAReceber);
                        decimal sobraDoDesconto = descontoAAplicar - this.Duplicatas.Sum(d => d.ValorDosDescontosAAplicar);
                        this.Duplicatas.Last().ValorDosAcrescimosAReceber += sobraDoAcrescimo;
                        this.Duplicatas.Last().ValorDosDescontosAAplicar += sobraDoDesconto;
                    }
                }
            }
            // The contract price check below applies only to invoices whose TipoDeFatura is
            // exactly "Vendas".
            if (!(this.TipoDeFatura == "Vendas"))
                return;
            // The permission is read once for the user's profile; when it exists the price check
            // never throws.
            PermissaoPorFuncionalidadeBO permissao = this.repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 879);
            foreach (FaturaBO.Item item in this.Itens.Where(i => i.IdContrato.HasValue))
            {
                // For fixed-price grain contracts the item's price per kg, rounded to 4 decimals,
                // must equal the contract's; a mismatch throws unless the user holds the
                // permission above.
                if (item.ContratoDeVenda.Tipo == Constants.Constants.TipoDeContratoDeVendaDeGraos.PrecoFixo && Decimal.Round(item.PrecoPorKg, 4) != Decimal.Round(item.ContratoDeVenda.PrecoPorKg, 4) && permissao == null)
                    throw new Exception("O preço unitário informado difere do preço que consta no contrato!");
            }
        }

        /// <summary>
        /// Replaces the installments from a proposed change, then redoes the same unit and
        /// note-number linking as Atualiza; no surcharge or discount spreading is done here.
        /// </summary>
        public void AtualizaDuplicatas(AlteracaoDeDuplicatasDTO alteracao)
        {
            Dictionary<int, FaturaBO.Duplicata> faturaDuplicatas = this.Duplicatas.Where(d => d.IdContaAReceber > 0).ToDictionary(d => d.IdContaAReceber);
            this.Duplicatas.Clear();
            foreach (AlteracaoDeDuplicatasDTO.DuplicataDTO duplicata in alteracao.DuplicatasPropostas)
            {
                // The proposal's Id is matched against IdContaAReceber, so Id 0 always creates a
                // new installment.
                FaturaBO.Duplicata duplicataBo = faturaDuplicatas.ContainsKey(duplicata.Id) ? faturaDuplicatas[duplicata.Id] : new FaturaBO.Duplicata();
                duplicataBo.DataVencimento = duplicata.DataVencimento.Date;
                duplicataBo.IdContaAReceber = duplicata.Id;
                // IdFatura comes from this invoice rather than the DTO; fields not in the proposal
                // (NFEntrada, IdPrevisao, ValorRecebido) keep their values on reused installments
                // and stay default on new ones.
                duplicataBo.IdFatura = this.Id;
                duplicataBo.NumeroParcela = duplicata.NumeroParcela;
                duplicataBo.ValorPrincipal = duplicata.Valor;
                duplicataBo.Observacoes = this.DescricaoDosProdutos;
                this.PropertyChanged += new PropertyChangedEventHandler(duplicataBo.FaturaChanged);
                this.Duplicatas.Add(duplicataBo);
            }
            // Same note-based linking as in Atualiza, including the rejection of entry-type notes.
            if (this.IsContemNotasFiscais)
            {
                List<NotaFiscalDeSaidaBO> notas = this.repositorio.NotasFiscaisDeSaida.Lista(this.IdsNotasFiscais);
                if (notas != null && notas.Any(n => n.TipoDeNotaFiscal == TipoDeNotaFiscalVO.Entrada.Id))
                    throw new Exception("Operação não permitida para notas fiscais de entrada!");
                int? idUnidadeDeNegocio;
                UnidadeDeNegocioBO unidadeDeNegocioBo;
                if (!this.IdUnidadeDeNegocio.HasValue)
                {
                    NotaFiscalDeSaidaBO.Item primeiroItem = notas != null && notas.Any() ? notas.First().Itens.First() : null;
                    idUnidadeDeNegocio = primeiroItem != null ? primeiroItem.CodificacaoDoCredito?.IdUnidadeDeNegocio : null;
                }
                else
                    idUnidadeDeNegocio = this.IdUnidadeDeNegocio;
                if (!idUnidadeDeNegocio.HasValue)
                {
                    unidadeDeNegocioBo = null;
                }
                else
                {
                    unidadeDeNegocioBo = this.repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocio.Value);
                }
                this.vinculaDuplicatasAUnidadeDeNegocio(unidadeDeNegocioBo);
                this.vinculaDuplicatasANFsDeSaida(notas);
                List<ConfirmacaoDeEntregaBO> confirmacoes = this.IdsNotasFiscais.Any() ? this.repositorio.ConfirmacoesDeEntrega.ListaConfirmacoesDasNotas(this.IdsNotasFiscais) : null;
                this.vinculaDuplicatasANFsDeEntrada(confirmacoes);
            }
            // Grain-load linking runs after the note linking and can overwrite its results.
            if (this.IsContemRomaneios)
            {
                List<RomaneioBO> romaneios = this.repositorio.Romaneios.Lista(this.IdsRomaneios);
                UnidadeDeNegocioBO unidadeDeNegocioBo;
                if (!this.IdUnidadeDeNegocio.HasValue)
                {
                    unidadeDeNegocioBo = null;
                }
                else
                {
                    unidadeDeNegocioBo = this.repositorio.UnidadesDeNegocio.ConsultaUnidade(this.IdUnidadeDeNegocio.Value);
                }
                this.vinculaDuplicatasAUnidadeDeNegocio(unidadeDeNegocioBo);
                this.vinculaDuplicatasANFsDeSaida(romaneios);
                this.vinculaDuplicatasANFsDeEntrada(romaneios);
            }
        }

        /// <summary>
        /// Builds, without saving, a ledger entry for an invoice made only of outgoing notes:
        /// revenue credits per note item, a freight credit, a client debit, and debits for
        /// commercial discount, returns and each extra discount.
        /// </summary>
        public LancamentoContabilBO ContabilizaFaturaDeNotasFiscaisDeSaida()
        {
            if (this.NotasFiscaisDeSaida == null || !this.NotasFiscaisDeSaida.Any())
                throw new Exception("Notas fiscais de saída não encontradas!");
            // More notes than items means the items cannot all be outgoing-note items, so the call
            // is refused.
            if (this.NotasFiscaisDeSaida.Count > this.Itens.Count)
                throw new Exception("A fatura deve conter apenas notas fiscais de saída!");
            // Notes keyed by Id, so each item's IdOrigem finds its note; an item whose origin is
            // not among them throws below.
            Dictionary<int, NotaFiscalDeSaidaBO> notasPorId = this.NotasFiscaisDeSaida.ToDictionary(n => n.Id);
            LancamentoContabilBO lancamento = new LancamentoContabilBO()
            {
                DataReferencia = this.DataDeEmissao,
                Historico = montaHistorico()
            };
            lancamento.IdAnoAgricola = this.IdAnoAgricola.Value;
            lancamento.IdEmpresa = this.IdEmpresa;
            lancamento.IdOrigem = this.Id;
            lancamento.NumeroDocumento = string.Format("Fatura {0}", (object)this.Id);
            lancamento.Origem = "Fatura";
            lancamento.Repositorio = this.repositorio;
            // The entry total is gross value plus freight; it is also the base used later to split
            // discounts.
            lancamento.Valor = this.ValorTotalBruto + this.ValorDoFrete;
            foreach (FaturaBO.Item itemDaFatura in this.Itens)
            {
                if (!notasPorId.ContainsKey(itemDaFatura.IdOrigem))
                    throw new Exception(itemDaFatura.Especificacao + " não encontrada");
                NotaFiscalDeSaidaBO notaFiscal = notasPorId[itemDaFatura.IdOrigem];
                foreach (NotaFiscalDeSaidaBO.Item item in notaFiscal.Itens)
                {
                    // Every item of each note must carry a credit coding with a ledger account and
                    // a business unit; the first one missing either aborts the whole entry.
                    if ((item.CodificacaoDoCredito?.IdContaContabil ?? 0) == 0)
                        throw new Exception("Conta de receita não informada para a nota " + notaFiscal.NumeroNotaFiscal + ".\nVerifique o campo \"Conta de Crédito\" no(s) item(ns) da nota.\nCaso indisponível, acesse a \"Natureza de Operação\", edite-a e marque \"Deve ser Contabilizada");
                    if (item.CodificacaoDoCredito?.IdUnidadeDeNegocio == null)
                        throw new Exception("Unidade de negócio não informada para a nota " + notaFiscal.NumeroNotaFiscal + ". ");
                    // The invoice item's net value is split over the note's items by their share
                    // of the note's net value. For a note of 1000 with items of 600 and 400 and an
                    // invoice item of 900, credits are 540.00 and 360.00.
                    decimal proporcao = item.ValorLiquido / notaFiscal.ValorLiquido;
                    LancamentoContabilBO.Partida partidaReceita = new LancamentoContabilBO.Partida()
                    {
                        IdContaContabil = item.CodificacaoDoCredito.IdContaContabil,
                        IdImovelRural = item.IdImovelRural,
                        IdUnidadeDeNegocios = item.CodificacaoDoCredito.IdUnidadeDeNegocio,
                        ValorCredito = Decimal.Round(itemDaFatura.ValorLiquido * proporcao, 2)
                    };
                    lancamento.AdicionaPartida(partidaReceita);
                }
            }
            // Freight is credited to the standard invoice's freight account; its unit is the
            // standard invoice's freight unit or, when absent, the unit of the first credit, and
            // the rural property is always the first credit's.
            if (this.ValorDoFrete != 0M)
            {
                if (!this.FaturaPadrao.IdContaReceitaFrete.HasValue)
                    throw new Exception("Conta para crédito da receita com frete não informada na fatura-padrão!");
                LancamentoContabilBO.Partida partidaFrete = new LancamentoContabilBO.Partida();
                partidaFrete.IdContaContabil = this.FaturaPadrao.IdContaReceitaFrete.Value;
                partidaFrete.IdImovelRural = lancamento.Partidas.First().IdImovelRural;
                int? idUnidadeDeNegocioFrete = this.FaturaPadrao.IdUnidadeDeNegocioFrete;
                partidaFrete.IdUnidadeDeNegocios = idUnidadeDeNegocioFrete.HasValue ? idUnidadeDeNegocioFrete : lancamento.Partidas.First().IdUnidadeDeNegocios;
                partidaFrete.ValorCredito = this.ValorDoFrete;
                lancamento.AdicionaPartida(partidaFrete);
            }
            // This read of Cliente loads the client into the cached field, which the next lines
            // use directly.
            if (!this.Cliente.IdContaCliente.HasValue)
                throw new Exception("Cliente sem vínculo com conta contábil!");
            LancamentoContabilBO.Partida partidaCliente = new LancamentoContabilBO.Partida();
            partidaCliente.IdContaContabil = this.cliente.IdContaCliente.Value;
            partidaCliente.IdClienteFornecedor = this.IdCliente;
            // The client is debited with the net total.
            partidaCliente.ValorDebito = this.ValorTotalLiquido;
            lancamento.AdicionaPartida(partidaCliente);
            // Discounts are spread only over revenue credits: when there is freight, credits
            // posted to the freight revenue account are left out.
            List<LancamentoContabilBO.Partida> creditosSemFrete = lancamento.Creditos.Where(p =>
            {
                if (this.ValorDoFrete == 0M)
                    return true;
                return p.IdContaContabil != this.FaturaPadrao.IdContaReceitaFrete;
            }).ToList();
            // The commercial discount becomes one debit per revenue credit, each proportional to
            // that credit's share of the entry total.
            if (this.ValorDescontoComercial != 0M)
            {
                List<LancamentoContabilBO.Partida> arrastados = new List<LancamentoContabilBO.Partida>();
                foreach (LancamentoContabilBO.Partida credito in creditosSemFrete)
                {
                    LancamentoContabilBO.Partida partidaDesconto = new LancamentoContabilBO.Partida()
                    {
                        IdContaContabil = this.FaturaPadrao.IdContaDescontoComercial,
                        IdImovelRural = credito.IdImovelRural,
                        IdUnidadeDeNegocios = credito.IdUnidadeDeNegocios
                    };
                    // For example a discount of 50 with an entry total of 1000 and credits of 540
                    // and 360 gives debits of 27.00 and 18.00.
                    partidaDesconto.ValorDebito = Decimal.Round(this.ValorDescontoComercial * (credito.ValorCredito.Value / lancamento.Valor.Value), 2);
                    lancamento.AdicionaPartida(partidaDesconto);
                    arrastados.Add(partidaDesconto);
                }
                // The debits just added and the full discount value are handed to AjustaDebitos.
                lancamento.AjustaDebitos(arrastados, this.ValorDescontoComercial);
            }
            // Returns are debited in one amount to the account configured under
            // "CONTA_CONTABIL_CREDITO_DEVOLUCOES_DE_VENDAS", tied to the client; a missing
            // parameter aborts.
            if (this.ValorDevolucoes != 0M)
            {
                ContaContabilBO contaParametrizada = this.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CREDITO_DEVOLUCOES_DE_VENDAS");
                if (contaParametrizada == null)
                    throw new Exception("Conta contábil de crédito das devoluções de vendas não parametrizada!");
                LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida()
                {
                    IdClienteFornecedor = this.idCliente,
                    IdLancamento = lancamento.Id,
                    IdContaContabil = contaParametrizada.Id,
                    ValorDebito = this.ValorDevolucoes
                };
                lancamento.AdicionaPartida(partida);
            }
            // Each extra discount is spread like the commercial discount, but zero debits after
            // rounding are not added.
            foreach (FaturaBO.Desconto desconto in this.Descontos)
            {
                List<LancamentoContabilBO.Partida> arrastados = new List<LancamentoContabilBO.Partida>();
                foreach (LancamentoContabilBO.Partida credito in creditosSemFrete)
                {
                    LancamentoContabilBO.Partida partidaDesconto = new LancamentoContabilBO.Partida()
                    {
                        IdContaContabil = desconto.IdContaContabil,
                        IdImovelRural = credito.IdImovelRural,
                        IdUnidadeDeNegocios = credito.IdUnidadeDeNegocios
                    };
                    partidaDesconto.ValorDebito = Decimal.Round(desconto.Valor * (credito.ValorCredito.Value / lancamento.Valor.Value), 2);
                    if (partidaDesconto.ValorDebito != 0M)
                    {
                        lancamento.AdicionaPartida(partidaDesconto);
                        arrastados.Add(partidaDesconto);
                    }
                }
                lancamento.AjustaDebitos(arrastados, desconto.Valor);
            }
            // The entry then goes through AjustaDebitos and AjustaCreditos with its total,
            // ConsolidaPartidas and Valida, in that order, before being returned.
            lancamento.AjustaDebitos(lancamento.Valor.Value);
            lancamento.AjustaCreditos(lancamento.Valor.Value);
            lancamento.ConsolidaPartidas();
            lancamento.Valida();
            return lancamento;
            // The history template comes from the system parameter, or the built-in default when
            // it is null; [NumeroDaFatura], [NomeDoCliente] and [Observacoes] are replaced and the
            // result truncated to 150 characters. Reading Cliente here can throw when the client
            // is missing.
            string montaHistorico() => (this.repositorio.ParametrosDeSistema.ValorDeParametro("HISTORICO_FATURAS_DE_NOTAS_FISCAIS_DE_SAIDA") ?? "VENDAS A [NomeDoCliente] [Observacoes]").Replace("[NumeroDaFatura]", this.Id.ToString("#,##0")).Replace("[NomeDoCliente]", this.Cliente.Nome).Replace("[Observacoes]", this.Observacoes ?? string.Empty).Truncate(150);
        }

        /// <summary>
        /// Adds the item and ties it to this invoice. The PropertyChanged subscription lets the
        /// item follow later changes of the invoice's Id and repository.
        /// </summary>
        public void AdicionaItem(FaturaBO.Item item)
        {
            this.Itens.Add(item);
            item.IdFatura = this.Id;
            item.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(item.FaturaChanged);
        }

        /// <summary>
        /// Calls AdicionaItem for each item in order.
        /// </summary>
        public void AdicionaItens(IEnumerable<FaturaBO.Item> itens)
        {
            foreach (FaturaBO.Item item in itens)
                this.AdicionaItem(item);
        }

        /// <summary>
        /// Same wiring as AdicionaItem, for discounts.
        /// </summary>
        public void AdicionaDesconto(FaturaBO.Desconto desconto)
        {
            this.Descontos.Add(desconto);
            desconto.IdFatura = this.Id;
            desconto.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(desconto.FaturaChanged);
        }

        public void AdicionaDescontos(IEnumerable<FaturaBO.Desconto> descontos)
        {
            foreach (FaturaBO.Desconto desconto in descontos)
                this.AdicionaDesconto(desconto);
        }

        /// <summary>
        /// Same wiring as AdicionaItem, for installments; Atualiza and AtualizaDuplicatas add
        /// installments directly and subscribe the handler themselves.
        /// </summary>
        public void AdicionaDuplicata(FaturaBO.Duplicata duplicata)
        {
            this.Duplicatas.Add(duplicata);
            duplicata.IdFatura = this.Id;
            duplicata.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(duplicata.FaturaChanged);
        }

        public void AdicionaDuplicatas(IEnumerable<FaturaBO.Duplicata> duplicatas)
        {
            foreach (FaturaBO.Duplicata duplicata in duplicatas)
                this.AdicionaDuplicata(duplicata);
        }

        /// <summary>
        /// A null unit clears the unit on all installments.
        /// </summary>
        private void vinculaDuplicatasAUnidadeDeNegocio(UnidadeDeNegocioBO unidadeDeNegocio)
        {
            foreach (FaturaBO.Duplicata duplicata in this.Duplicatas)
                duplicata.IdUnidadeDeNegocio = unidadeDeNegocio?.IdUnidadeMae;
        }

        /// <summary>
        /// Writes "NF " plus the distinct non-empty note numbers joined by commas, truncated to 50
        /// characters, into every installment's NumeroDocumento. For notes 123 and 124 the value is
        /// "NF 123,124".
        /// </summary>
        private void vinculaDuplicatasANFsDeSaida(IEnumerable<NotaFiscalDeSaidaBO> notasFiscaisDeSaida)
        {
            if (notasFiscaisDeSaida == null || !notasFiscaisDeSaida.Any())
                return;
            List<string> numeros = notasFiscaisDeSaida.Where(n => !string.IsNullOrEmpty(n.NumeroNotaFiscal)).Select(n => n.NumeroNotaFiscal).Distinct().ToList();
            // With no usable numbers the installments keep their previous NumeroDocumento.
            if (!numeros.Any())
                return;
            string numeroDocumento = ("NF " + MyString.FromList(numeros, ",")).Truncate(50);
            foreach (FaturaBO.Duplicata duplicata in this.Duplicatas)
                duplicata.NumeroDocumento = numeroDocumento;
        }

        /// <summary>
        /// Same as the note overload, using each load's origin note number.
        /// </summary>
        private void vinculaDuplicatasANFsDeSaida(IEnumerable<RomaneioBO> romaneios)
        {
            if (romaneios == null || !romaneios.Any())
                return;
            List<string> numeros = romaneios.Where(r => !string.IsNullOrEmpty(r.NumeroNotaFiscalOrigem)).Select(r => r.NumeroNotaFiscalOrigem).Distinct().ToList();
            if (!numeros.Any())
                return;
            string numeroDocumento = ("NF " + MyString.FromList(numeros, ",")).Truncate(50);
            foreach (FaturaBO.Duplicata duplicata in this.Duplicatas)
                duplicata.NumeroDocumento = numeroDocumento;
        }

        /// <summary>
        /// Joins the distinct entry-note numbers of the confirmations with commas, truncated to 20
        /// characters, into every installment's NFEntrada; nothing changes when there are none.
        /// </summary>
        private void vinculaDuplicatasANFsDeEntrada(
          IEnumerable<ConfirmacaoDeEntregaBO> confirmacoesDeEntrega)
        {
            if (confirmacoesDeEntrega == null || !confirmacoesDeEntrega.Any())
                return;
            List<string> numeros = confirmacoesDeEntrega.Where(c => !string.IsNullOrEmpty(c.NumeroNFEntrada)).Select(c => c.NumeroNFEntrada).Distinct().ToList();
            if (!numeros.Any())
                return;
            string nfEntrada = MyString.FromList(numeros, ",").Truncate(20);
            foreach (FaturaBO.Duplicata duplicata in this.Duplicatas)
                duplicata.NFEntrada = nfEntrada;
        }

        /// <summary>
        /// Same as the confirmation overload, using each load's destination note number.
        /// </summary>
        private void vinculaDuplicatasANFsDeEntrada(IEnumerable<RomaneioBO> romaneios)
        {
            if (romaneios == null || !romaneios.Any())
                return;
            List<string> numeros = romaneios.Where(r => !string.IsNullOrEmpty(r.NumeroNotaFiscalDestino)).Select(r => r.NumeroNotaFiscalDestino).Distinct().ToList();
            if (!numeros.Any())
                return;
            string nfEntrada = MyString.FromList(numeros, ",").Truncate(20);
            foreach (FaturaBO.Duplicata duplicata in this.Duplicatas)
                duplicata.NFEntrada = nfEntrada;
        }

        /// <summary>
        /// Equality and hash use only Id, so all unsaved invoices with Id 0 count as equal.
        /// </summary>
        public bool Equals(FaturaBO fatura1, FaturaBO fatura2) => fatura1.Id == fatura2.Id;

        public int GetHashCode(FaturaBO fatura) => fatura.Id;

        /// <summary>
        /// Invoice line pointing at an origin document by TipoDeOrigem and IdOrigem; unit and sales
        /// contract are loaded lazily and cached.
        /// </summary>
        public class Item : BasicBO
        {
            private int? idContrato;
            private ContratoDeVendaDeGraosBO contratoDeVenda;
            private string unidadeDeMedida;
            private UnidadeDeMedidaBO unidade;

            public int IdFatura { get; set; }

            public string TipoDeOrigem { get; set; }

            public int IdOrigem { get; set; }

            public int? IdContrato
            {
                get
                {
                    return this.idContrato;
                }
                set
                {
                    this.idContrato = value;
                    this.contratoDeVenda = null;
                }
            }

            public string Especificacao { get; set; }

            public decimal Quantidade { get; set; }

            public string UnidadeDeMedida
            {
                get
                {
                    return this.unidadeDeMedida;
                }
                set
                {
                    this.unidadeDeMedida = value;
                    this.unidade = null;
                }
            }

            public decimal PrecoUnitario { get; set; }

            public decimal ValorAcrescimosEDescontos { get; set; }

            public decimal ValorBruto { get; set; }

            public decimal ValorLiquido { get; set; }

            public decimal ValorDaBaseDeCalculoDasRetencoes { get; set; }

            /// <summary>
            /// Unit price divided by the unit's kg conversion factor; without a unit or with a
            /// missing or zero factor the unit price itself is returned. A price of 60 with a
            /// factor of 60 gives 1 per kg.
            /// </summary>
            public decimal PrecoPorKg
            {
                get
                {
                    if (this.Unidade == null)
                        return this.PrecoUnitario;
                    decimal? fatorDeConversaoParaKg = this.Unidade.FatorDeConversaoParaKg;
                    if (!fatorDeConversaoParaKg.HasValue || fatorDeConversaoParaKg.Value == 0M)
                        return this.PrecoUnitario;
                    return this.PrecoUnitario / fatorDeConversaoParaKg.Value;
                }
            }

            /// <summary>
            /// Looks up the unit by its code string and caches it; a null result is not cached, so
            /// the lookup repeats on each read.
            /// </summary>
            public UnidadeDeMedidaBO Unidade
            {
                get
                {
                    if (this.unidade != null)
                        return this.unidade;
                    this.unidade = this.repositorio.UnidadesDeMedida.ConsultaUnidade(this.unidadeDeMedida);
                    if (this.unidade != null)
                        this.unidade.Repositorio = this.repositorio;
                    return this.unidade;
                }
            }

            /// <summary>
            /// Null without a contract id; throws when the id points to no contract.
            /// </summary>
            public ContratoDeVendaDeGraosBO ContratoDeVenda
            {
                get
                {
                    if (!this.idContrato.HasValue)
                        return null;
                    if (this.contratoDeVenda != null)
                        return this.contratoDeVenda;
                    this.contratoDeVenda = this.repositorio.ContratosDeVendaDeGraos.Consulta(this.idContrato.Value);
                    if (this.contratoDeVenda == null)
                        throw new Exception("Contrato de venda não encontrado!");
                    this.contratoDeVenda.Repositorio = this.repositorio;
                    return this.contratoDeVenda;
                }
            }

            /// <summary>
            /// Handler for the owning invoice's PropertyChanged: "Id" copies the new invoice id,
            /// "Repositorio" copies the invoice's repository, other properties are ignored.
            /// </summary>
            public void FaturaChanged(object sender, PropertyChangedEventArgs e)
            {
                string propertyName = e.PropertyName;
                if (!(propertyName == "Id"))
                {
                    if (!(propertyName == "Repositorio"))
                        return;
                    this.Repositorio = (sender as FaturaBO).Repositorio;
                }
                else
                    this.IdFatura = (sender as FaturaBO).Id;
            }
        }

        /// <summary>
        /// Extra discount of the invoice, debited to IdContaContabil when the invoice is posted.
        /// </summary>
        public class Desconto : BasicBO
        {
            public int IdFatura { get; set; }

            public int IdContaContabil { get; set; }

            public string NomeDoDesconto { get; set; }

            public decimal Percentagem { get; set; }

            public decimal Valor { get; set; }

            public void FaturaChanged(object sender, PropertyChangedEventArgs e)
            {
                string propertyName = e.PropertyName;
                if (!(propertyName == "Id"))
                {
                    if (!(propertyName == "Repositorio"))
                        return;
                    this.Repositorio = (sender as FaturaBO).Repositorio;
                }
                else
                    this.IdFatura = (sender as FaturaBO).Id;
            }
        }

        /// <summary>
        /// Installment of the invoice, tied to a receivable through IdContaAReceber (0 when there
        /// is none yet).
        /// </summary>
        public class Duplicata : BasicBO
        {
            public int IdFatura { get; set; }

            public int IdContaAReceber { get; set; }

            public string NumeroParcela { get; set; }

            public string NumeroDocumento { get; set; }

            public string NFEntrada { get; set; }

            public System.DateTime DataVencimento { get; set; }

            public decimal ValorPrincipal { get; set; }

            /// <summary>
            /// Share of the order surcharge still to be received, set by Atualiza.
            /// </summary>
            public decimal ValorDosAcrescimosAReceber { get; set; }

            public decimal ValorDosDescontosAAplicar { get; set; }

            public decimal ValorRecebido { get; set; }

            public int? IdUnidadeDeNegocio { get; set; }

            public string Observacoes { get; set; }

            public int? IdPrevisao { get; set; }

            /// <summary>
            /// Collects every problem before throwing, so one exception lists both a bad due date
            /// and a bad value.
            /// </summary>
            public void Valida()
            {
                StringBuilder stringBuilder = new StringBuilder();
                // The due date must lie strictly inside the range SQL Server datetime accepts.
                if (this.DataVencimento <= SqlDateTime.MinValue.Value || this.DataVencimento >= SqlDateTime.MaxValue.Value)
                    stringBuilder.AppendLine("Vencimento incorreto!");
                if (this.ValorPrincipal <= 0M)
                    stringBuilder.AppendLine("Valor incorreto!");
                if (stringBuilder.Length > 0)
                    throw new Exception(stringBuilder.ToString());
            }

            /// <summary>
            /// Besides the invoice id and repository, a change of the invoice Id also resets
            /// NumeroDocumento to "Fatura {id}", replacing any note numbers set earlier.
            /// </summary>
            public void FaturaChanged(object sender, PropertyChangedEventArgs e)
            {
                string propertyName = e.PropertyName;
                if (!(propertyName == "Id"))
                {
                    if (!(propertyName == "Repositorio"))
                        return;
                    this.Repositorio = (sender as FaturaBO).Repositorio;
                }
                else
                {
                    this.IdFatura = (sender as FaturaBO).Id;
                    this.NumeroDocumento = string.Format("Fatura {0}", (object)this.IdFatura);
                }
            }
        }

        /// <summary>
        /// Accumulator used by DescricaoDosProdutos to sum quantities per product discrimination.
        /// </summary>
        private class Produto
        {
            public decimal Quantidade { get; set; }

            public string Unidade { get; set; }

            public string Discriminacao { get; set; }
        }
    }
}
