/*
 * Models a debit note that bills a client for reimbursable expenses, kept as a list of nested Item
 * objects whose values sum to the note total. Items come from three sources: financial movements,
 * accounts payable and purchase invoices, each keyed by an origin label plus source id. Items can
 * also come from DTO synchronisation or single-item edits. Related records (company, client,
 * invoice, business unit, cost center) are read through the shared repositorio and cached until
 * their id changes. Once the note has an invoice, the expense-posting and expense-removal methods
 * refuse to change it. Contabiliza turns the note into a balanced two-line accounting entry that
 * it validates but does not save.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.entity;
using Domain.Vendas;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Domain.Compras;
using System.Data.Linq;
using Constants;
using Domain.Financeiro;

namespace Domain.Servicos
{

    public class NotaDeDebitoBO : BasicBO
    {
        #region Classes aninhadas

        /// <summary>
        /// One expense line of the note, identified by the pair Origem plus IdOrigem when it comes
        /// from a source document. Its Id is separate and is nonzero only for items that are
        /// already stored. Every setter returns early when the value is unchanged, so a change
        /// notification only fires on a real change.
        /// </summary>
        public class Item : BasicBO
        {
            #region Propriedades

            private int idNota;
            public int IdNota
            {
                get { return idNota; }
                set
                {
                    if (this.idNota == value) return;

                    this.idNota = value;
                    this.DoPropertyChanged(Bibliotecas.Nome(() => this.IdNota));
                }
            }

            private DateTime dataDoDocumento;
            public DateTime DataDoDocumento
            {
                get { return dataDoDocumento; }
                set
                {
                    if (dataDoDocumento == value) return;

                    this.dataDoDocumento = value;
                    this.DoPropertyChanged(Bibliotecas.Nome(() => this.DataDoDocumento));
                }
            }

            private string numeroDoDocumento;
            public string NumeroDoDocumento
            {
                get { return this.numeroDoDocumento; }
                set
                {
                    if (this.numeroDoDocumento == value) return;

                    this.numeroDoDocumento = value;
                    this.DoPropertyChanged(Bibliotecas.Nome(() => this.NumeroDoDocumento));
                }
            }

            private int? idFornecedor;
            public int? IdFornecedor
            {
                get
                {
                    return this.idFornecedor;
                }
                set
                {
                    if (this.idFornecedor == value) return;

                    this.idFornecedor = value;
                    this.DoPropertyChanged(Bibliotecas.Nome(() => this.IdFornecedor));
                }
            }

            private string nomeDoFornecedor;
            public string NomeDoFornecedor
            {
                get { return this.nomeDoFornecedor; }
                set
                {
                    if (this.nomeDoFornecedor == value) return;

                    this.nomeDoFornecedor = value;
                    this.DoPropertyChanged(Bibliotecas.Nome(() => this.NomeDoFornecedor));
                }
            }

            private string descricao;
            public string Descricao
            {
                get { return this.descricao; }
                set
                {
                    if (this.descricao == value) return;

                    this.descricao = value;
                    this.DoPropertyChanged(Bibliotecas.Nome(() => this.Descricao));
                }
            }

            private decimal valor;
            public decimal Valor
            {
                get { return this.valor; }
                set
                {
                    if (this.valor == value) return;

                    this.valor = value;
                    this.DoPropertyChanged(Bibliotecas.Nome(() => this.Valor));
                }
            }

            private string origem;
            public string Origem
            {
                get { return this.origem; }
                set
                {
                    if (this.origem == value) return;

                    this.origem = value;
                    this.DoPropertyChanged(Bibliotecas.Nome(() => this.Origem));
                }
            }

            private int idOrigem;
            public int IdOrigem
            {
                get { return this.idOrigem; }
                set
                {
                    if (this.idOrigem == value) return;

                    this.idOrigem = value;
                    this.DoPropertyChanged(Bibliotecas.Nome(() => this.IdOrigem));
                }
            }

            #endregion
           
            #region Operações

            /// <summary>
            /// Copies the nine data properties from origem to destino through their setters, so
            /// destino raises a notification for each value that differs. Id, TimeStamp and
            /// Repositorio are not copied.
            /// </summary>
            public void Copia(Item origem, Item destino)
            {
                destino.DataDoDocumento = origem.DataDoDocumento;
                destino.Descricao = origem.Descricao;
                destino.IdFornecedor = origem.IdFornecedor;
                destino.IdNota = origem.IdNota;
                destino.IdOrigem = origem.IdOrigem;
                destino.NomeDoFornecedor = origem.NomeDoFornecedor;
                destino.NumeroDoDocumento = origem.NumeroDoDocumento;
                destino.Origem = origem.Origem;
                destino.Valor = origem.Valor;
            }

            /// <summary>
            /// Because Copia skips Id and TimeStamp, the clone keeps the values of a freshly
            /// constructed Item rather than those of the item it was cloned from.
            /// </summary>
            public Item Clona()
            {
                var it = new Item();
                this.Copia(this, it);

                return it;
            }

            /// <summary>
            /// Subscribed to the owning note's PropertyChanged by AdicionaItem, so the item follows
            /// the note. A note that receives its Id after saving passes that Id down as IdNota,
            /// and a repository assigned to the note passes down to the item the same way.
            /// </summary>
            public void NotaPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdNota = (sender as NotaDeDebitoBO).Id;
                        break;

                    case "Repositorio":
                        this.Repositorio = (sender as NotaDeDebitoBO).Repositorio;
                        break;
                }
            }

            #endregion 
        }

        #endregion

        #region Campos

        /// <summary>
        /// Key values as loaded or edited; the object fields below are caches resolved from these
        /// keys through the repository.
        /// </summary>
        private int idEmpresa;
        private int idCliente;
        private int? idUnidadeDeNegocio;
        private int? idCentroDeCusto;
        

        /// <summary>
        /// Each cache starts null and is filled on first read of its property. The matching Id
        /// setter resets it to null so the next read queries again.
        /// </summary>
        private EmpresaBO empresa;
        private FaturaBO fatura;
        private ClienteFornecedorBO cliente;
        private UnidadeDeNegocioBO unidadeDeNegocio;
        private CentroDeCustoBO centroDeCusto;
        private DateTime dataDeEmissao;
        private DateTime? dataDeReferenciaInicial;
        private DateTime? dataDeReferenciaFinal;
        private int idContaCredito;
        private decimal valorDoDesconto;
        private string observacoes;
        private string nomeDoContato;

        #endregion

        #region Construtores

        /// <summary>
        /// Itens is created here and has a private setter, so the list reference never changes and
        /// the methods below only add to it, remove from it or clear it.
        /// </summary>
        public NotaDeDebitoBO()
        {
            this.Itens = new List<Item>();
        } 

        #endregion

        #region Propriedades

        public DateTime DataDeEmissao
        {
            get { return this.dataDeEmissao; }
            set
            {
                if (this.dataDeEmissao == value) return;

                this.dataDeEmissao = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.DataDeEmissao));
            }
        }

        /// <summary>
        /// Also raises a change for PeriodoDeReferencia, because that property is computed from
        /// both reference dates.
        /// </summary>
        public DateTime? DataDeReferenciaInicial
        {
            get { return this.dataDeReferenciaInicial; }
            set
            {
                if (this.dataDeReferenciaInicial == value) return;

                this.dataDeReferenciaInicial = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.PeriodoDeReferencia));
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.DataDeReferenciaInicial));
            }
        }

        public DateTime? DataDeReferenciaFinal
        {
            get { return this.dataDeReferenciaFinal; }
            set
            {
                if (this.dataDeReferenciaFinal == value) return;

                this.dataDeReferenciaFinal = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.PeriodoDeReferencia));
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.DataDeReferenciaFinal));
            }
        }

        /// <summary>
        /// The change for Empresa is raised before the cache is cleared. The next read of Empresa
        /// then loads the company for the new id.
        /// </summary>
        public int IdEmpresa
        {
            get { return this.idEmpresa; }
            set
            {
                if (this.idEmpresa == value) return;

                this.idEmpresa = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.Empresa));
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.IdEmpresa));

                this.empresa = null;
            }
        }

        public int IdCliente
        {
            get { return this.idCliente; }
            set
            {
                if (this.idCliente == value) return;

                this.idCliente = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.Cliente));
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.IdCliente));

                this.cliente = null;
            }
        }

        public int IdContaCredito
        {
            get { return this.idContaCredito; }
            set
            {
                if (this.idContaCredito == value) return;

                this.idContaCredito = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.IdContaCredito));
            }
        }

        public int? IdUnidadeDeNegocio
        {
            get { return this.idUnidadeDeNegocio; }
            set
            {
                if (this.idUnidadeDeNegocio == value) return;
                
                this.idUnidadeDeNegocio = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.UnidadeDeNegocio));
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.IdUnidadeDeNegocio));

                this.unidadeDeNegocio = null;
            }
        }

        public int? IdCentroDeCusto
        {
            get { return this.idCentroDeCusto; }
            set
            {
                if (this.idCentroDeCusto == value) return;

                this.idCentroDeCusto = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.IdCentroDeCusto));

                this.centroDeCusto = null;
            }
        }

        /// <summary>
        /// Sums Valor over all items and returns 0 for an empty list. For example, items of 100.00
        /// and 50.50 give 150.50. ValorDoDesconto is kept separately and does not enter this sum.
        /// </summary>
        public decimal ValorTotal
        {
            get
            {
                return this.Itens != null && this.Itens.Any() ? this.Itens.Sum(i => i.Valor) : 0;
            }
        }

        public decimal ValorDoDesconto
        {
            get { return this.valorDoDesconto; }
            set
            {
                if (this.valorDoDesconto == value) return;

                this.valorDoDesconto = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.ValorDoDesconto));
            }
        }

        public string Observacoes
        {
            get { return this.observacoes; }
            set
            {
                if (this.observacoes == value) return;

                this.observacoes = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.Observacoes));
            }
        }

        public string NomeDoContato
        {
            get { return nomeDoContato; }
            set
            {
                if (this.nomeDoContato == value) return;

                this.nomeDoContato = value;
                this.DoPropertyChanged(Bibliotecas.Nome(() => this.NomeDoContato));
            }
        }

        /// <summary>
        /// Builds a new PeriodoDTO on every read. A missing date becomes today with its Considerar
        /// flag false. For example, with only the initial date set, DataFinal is today and
        /// ConsiderarDataFinal is false.
        /// </summary>
        public PeriodoDTO PeriodoDeReferencia
        {
            get
            {
                return new PeriodoDTO
                {
                    DataInicial = this.DataDeReferenciaInicial.HasValue ? this.DataDeReferenciaInicial.Value : DateTime.Today,
                    DataFinal = this.DataDeReferenciaFinal.HasValue ? this.DataDeReferenciaFinal.Value : DateTime.Today,
                    ConsiderarDataInicial = this.DataDeReferenciaInicial.HasValue,
                    ConsiderarDataFinal = this.DataDeReferenciaFinal.HasValue
                };
            }
        }

        public List<Item> Itens { get; private set; }

        /// <summary>
        /// Throws when there is no repository or when the company id does not resolve. The loaded
        /// company also gets this note's repository if it has none of its own.
        /// </summary>
        public EmpresaBO Empresa
        {
            get
            {
                if (this.empresa != null) return this.empresa;
                
                if (this.repositorio == null)
                    throw new Exception("Repositorio não disponível!");

                this.empresa = this.repositorio.Empresas.ConsultaEmpresa(this.idEmpresa);

                if (this.empresa == null) throw new Exception("Empresa não encontrada!");

                this.empresa.Repositorio = this.empresa.Repositorio ?? this.repositorio;

                return this.empresa;
            }
        }

        /// <summary>
        /// Throws with the id in the message when the client is not found. IdCliente is a
        /// non-nullable int, so a lookup always happens.
        /// </summary>
        public ClienteFornecedorBO Cliente
        {
            get
            {
                if (this.cliente != null)  return this.cliente;
                
                this.cliente = this.repositorio.ClientesFornecedores.Consulta(this.IdCliente);

                if (this.cliente == null) 
                    throw new Exception(string.Format("Cliente {0} não encontrado!", this.IdCliente));

                this.cliente.Repositorio = this.cliente.Repositorio ?? this.repositorio;

                return cliente;
            }
        }

        /// <summary>
        /// A null result is valid and means the note has not been invoiced yet. Since null is not
        /// cached, each read repeats the query until an invoice exists. The expense methods below
        /// use this property as their invoiced-or-not guard.
        /// </summary>
        public FaturaBO Fatura
        {
            get
            {
                if (this.fatura != null) return this.fatura;

                this.fatura = this.repositorio.Faturas.ConsultaFaturaDeNotaDeDebito(Id);

                if (this.fatura != null) this.fatura.Repositorio = this.repositorio;

                return fatura;
            }
        }

        /// <summary>
        /// Items whose Origem is exactly "Fila de Faturamento"; an empty list when there are no
        /// items.
        /// </summary>
        public List<Item> ItensRelacionadosAFaturaveis
        {
            get
            {
                return this.Itens != null ? 
                       this.Itens.Where(i => i.Origem == "Fila de Faturamento").ToList() :
                       new List<Item>();
            }
        }

        /// <summary>
        /// Returns null without a query when no business unit id is set. It throws only when an id
        /// is set but does not resolve.
        /// </summary>
        public UnidadeDeNegocioBO UnidadeDeNegocio
        {
            get
            {
                if (this.unidadeDeNegocio != null) return this.unidadeDeNegocio;

                if (!idUnidadeDeNegocio.HasValue) return null;

                this.unidadeDeNegocio = this.repositorio.UnidadesDeNegocio.ConsultaUnidade(this.idUnidadeDeNegocio.Value);

                if (this.unidadeDeNegocio == null) 
                    throw new Exception(string.Format("Unidade de negócio {0} não encontrada!", this.idUnidadeDeNegocio.Value));

                this.unidadeDeNegocio.Repositorio = this.unidadeDeNegocio.Repositorio ?? this.repositorio;

                return this.unidadeDeNegocio;
            }
        }

        /// <summary>
        /// Same rules as UnidadeDeNegocio: a missing id gives null and an unknown id throws.
        /// Contabiliza reads IdUnidade from the result when only a cost center is set.
        /// </summary>
        public CentroDeCustoBO CentroDeCusto
        {
            get
            {
                if (this.centroDeCusto != null) return this.centroDeCusto;

                if (!idCentroDeCusto.HasValue) return null;

                this.centroDeCusto = this.repositorio.CentrosDeCustos.Consulta(this.idCentroDeCusto.Value);

                if (this.centroDeCusto == null)
                    throw new Exception(string.Format("Centro de custos {0} não encontrado!", this.idCentroDeCusto.Value));

                return this.centroDeCusto;
            }
        }

        #endregion

        #region Operações

        /// <summary>
        /// IdNota takes the note's current Id, which may still be unsaved at this point. The
        /// subscription below keeps it in step when the note's Id is assigned later. Adding the
        /// same item twice puts it in the list twice and subscribes it twice.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            this.Itens.Add(item);

            item.IdNota = this.Id;

            this.PropertyChanged += new PropertyChangedEventHandler(item.NotaPropertyChanged);
        }

        /// <summary>
        /// Adds the items in enumeration order, with the same per-item effects as AdicionaItem.
        /// </summary>
        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var it in itens) this.AdicionaItem(it);
        }

        /// <summary>
        /// Creates, refreshes or removes the item for one financial movement. The amount is the sum
        /// of the movement's debits on the account configured as
        /// CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR. For example, debits of 300 and 200 on that account
        /// plus 50 on another give 500.
        /// </summary>
        public void LancaDespesaAReembolsar(MovimentacaoFinanceiraBO movimentacao)
        {
            try
            {
                // Checked before anything else, so an invoiced note throws even when the movement
                // would not change it.
                if (this.Fatura != null) throw new Exception("Nota de débito já faturada!");

                var contaDespesasAReembolsar = this.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR");

                if (contaDespesasAReembolsar == null) throw new Exception("Conta contábil de despesas a reembolsar não encontrada!");

                // A movement without an accounting entry leaves the note untouched, including any
                // item it had added before.
                if (movimentacao.LancamentoContabil == null) return;

                var valorDespesasAReembolsar = movimentacao.LancamentoContabil.Debitos.Where(p => p.IdContaContabil == contaDespesasAReembolsar.Id).Sum(p => p.ValorDebito.Value);

                // A zero total means the movement no longer has reimbursable expenses, so its
                // existing item is removed, if there is one.
                if (valorDespesasAReembolsar == 0)
                {
                    this.ExcluiDespesaAReembolsar("Movimentação Financeira", movimentacao.Id);
                    return;
                }

                // At most one item per movement: an existing item is updated in place, otherwise a
                // new one is created with the origin key and added.
                var itemDespesaAReembolsar = this.Itens.FirstOrDefault(i => i.Origem == "Movimentação Financeira" && i.IdOrigem == movimentacao.Id);
               
                if (itemDespesaAReembolsar == null)
                {
                    itemDespesaAReembolsar = new Item { Origem = "Movimentação Financeira", IdOrigem = movimentacao.Id };
                    this.AdicionaItem(itemDespesaAReembolsar);
                }

                itemDespesaAReembolsar.DataDoDocumento = movimentacao.Data;
                itemDespesaAReembolsar.Descricao = movimentacao.Descricao;
                // A supplier id of 0 is stored as null on the item.
                itemDespesaAReembolsar.IdFornecedor = movimentacao.IdClienteFornecedor == 0 ? (int?)null : movimentacao.IdClienteFornecedor;
                itemDespesaAReembolsar.NomeDoFornecedor = movimentacao.NomeFavorecido;
                itemDespesaAReembolsar.NumeroDoDocumento = movimentacao.NumeroDoDocumento;
                itemDespesaAReembolsar.Valor = valorDespesasAReembolsar;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same flow as the financial-movement overload, under the origin key "Conta a Pagar". Here
        /// the amount comes from LancamentoContabilFacilities over all the entry's lines rather
        /// than from a direct debit sum.
        /// </summary>
        public void LancaDespesaAReembolsar(ContaAPagar contaAPagar)
        {
            if (this.Fatura != null) throw new Exception("Nota de débito já faturada!");

            var contaDespesasAReembolsar = this.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR");

            if (contaDespesasAReembolsar == null) throw new Exception("Conta contábil de despesas a reembolsar não encontrada!");

            if (contaAPagar.LancamentoContabil == null) return;

            var facilities = new Domain.service.LancamentoContabilFacilities();

            var valorDespesasAReembolsar = facilities.ValorDespesasAReembolsar(contaDespesasAReembolsar, contaAPagar.LancamentoContabil.Partidas);

            if (valorDespesasAReembolsar == 0)
            {
                this.ExcluiDespesaAReembolsar("Conta a Pagar", contaAPagar.Id);
                return;
            }

            var itemDespesaAReembolsar = this.Itens.FirstOrDefault(i => i.Origem == "Conta a Pagar" && i.IdOrigem == contaAPagar.Id);

            if (itemDespesaAReembolsar == null)
            {
                itemDespesaAReembolsar = new Item();

                itemDespesaAReembolsar.Origem = "Conta a Pagar";
                itemDespesaAReembolsar.IdOrigem = contaAPagar.Id;

                this.AdicionaItem(itemDespesaAReembolsar);
            }

            // DataEmissao is read with .Value, so a payable without an issue date throws at this
            // point after the item has already been added.
            itemDespesaAReembolsar.DataDoDocumento = contaAPagar.DataEmissao.Value;
            itemDespesaAReembolsar.Descricao = contaAPagar.LancamentoContabil.Historico;  
            itemDespesaAReembolsar.NomeDoFornecedor = contaAPagar.NomeDoFornecedor;
            itemDespesaAReembolsar.IdFornecedor = contaAPagar.IdFornecedor;
            itemDespesaAReembolsar.NumeroDoDocumento = contaAPagar.NumeroDocumento;
            itemDespesaAReembolsar.Valor = valorDespesasAReembolsar;
        }

        /// <summary>
        /// Unlike the other two overloads, this one neither skips invoices without an accounting
        /// entry nor removes the item on a zero amount. ValorReembolsavel is stored as is, even
        /// when it is 0. The configured account is looked up only to require that it exists.
        /// </summary>
        public void LancaDespesaAReembolsar(NotaFiscalDeCompraBO notaFiscal)
        {
            if (this.Fatura != null) throw new Exception("Nota de débito já faturada!");

            var contaDespesasAReembolsar = this.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR");

            if (contaDespesasAReembolsar == null) throw new Exception("Conta contábil de despesas a reembolsar não encontrada!");

            var itemDespesaAReembolsar = this.Itens.FirstOrDefault(i => i.Origem == "Nota Fiscal" && i.IdOrigem == notaFiscal.Id);

            if (itemDespesaAReembolsar == null)
            {
                itemDespesaAReembolsar = new Item { Origem = "Nota Fiscal", IdOrigem = notaFiscal.Id };
                this.AdicionaItem(itemDespesaAReembolsar);
            }

            itemDespesaAReembolsar.DataDoDocumento = notaFiscal.DataDeEmissao;
            // Reads the invoice's LancamentoContabil and Fornecedor directly, so both must be
            // present.
            itemDespesaAReembolsar.Descricao = notaFiscal.LancamentoContabil.Historico;
            itemDespesaAReembolsar.NomeDoFornecedor = notaFiscal.Fornecedor.Nome;
            itemDespesaAReembolsar.IdFornecedor = notaFiscal.IdFornecedor;
            // An invoice number of 0 is stored as an empty string instead of "0".
            itemDespesaAReembolsar.NumeroDoDocumento = 
                notaFiscal.NumeroNotaFiscal == 0 ? 
                string.Empty : notaFiscal.NumeroNotaFiscal.ToString();
            
            itemDespesaAReembolsar.Valor = notaFiscal.ValorReembolsavel;

        }

        /// <summary>
        /// Removes the item with the given origin key. An item that is absent returns before the
        /// invoice check, so that case never throws, even on an invoiced note.
        /// </summary>
        public void ExcluiDespesaAReembolsar(string origem, int idOrigem)
        {
            var itemDespesaAReembolsar = this.Itens.FirstOrDefault(i => i.Origem == origem && i.IdOrigem == idOrigem);

            if (itemDespesaAReembolsar == null) return;

            if (this.Fatura != null) throw new Exception(string.Format("Nota de débito {0} já faturada!", this.Id));

            this.Itens.Remove(itemDespesaAReembolsar);
        }

        /// <summary>
        /// Copies the header and then rebuilds Itens from the DTO. Stored items, those with a
        /// nonzero Id, are reused by Id, so the same objects survive. Unsaved items and items
        /// missing from the DTO are dropped.
        /// </summary>
        public void Atualiza(NotaDeDebitoDTO notaDTO)
        {
            this.DataDeEmissao = notaDTO.DataDeEmissao;
            this.DataDeReferenciaInicial = notaDTO.DataDeReferenciaInicial;
            this.DataDeReferenciaFinal = notaDTO.DataDeReferenciaFinal;
            this.Id = notaDTO.Id;
            this.IdCliente = notaDTO.IdCliente;
            this.IdContaCredito = notaDTO.IdContaCredito;
            this.IdUnidadeDeNegocio = notaDTO.IdUnidadeDeNegocio;
            this.IdCentroDeCusto = notaDTO.IdCentroDeCusto;
            this.IdEmpresa = notaDTO.IdEmpresa;
            this.NomeDoContato = notaDTO.NomeDoContato;
            this.Observacoes = notaDTO.Observacoes;
            this.TimeStamp = notaDTO.TimeStamp;
            this.ValorDoDesconto = notaDTO.ValorDoDesconto;
       
            // ToDictionary throws if two stored items share an Id.
            var itensDaNota = this.Itens.Where(i => i.Id != 0).ToDictionary(i => i.Id);

            this.Itens.Clear();

            foreach (var itNotaDTO in notaDTO.Itens)
            {
                // A DTO item whose Id matches no stored item, including Id 0, gets a new Item that
                // then takes the DTO's Id.
                var it = itensDaNota.ContainsKey(itNotaDTO.Id) ? itensDaNota[itNotaDTO.Id] : new Item();

                it.DataDoDocumento = itNotaDTO.DataDoDocumento;
                it.Descricao = itNotaDTO.Descricao;
                it.Id = itNotaDTO.Id;
                it.IdFornecedor = itNotaDTO.IdFornecedor;
                it.IdNota = itNotaDTO.IdNota;
                it.IdOrigem = itNotaDTO.IdOrigem;
                it.NomeDoFornecedor = itNotaDTO.NomeDoFornecedor;
                it.NumeroDoDocumento = itNotaDTO.NumeroDoDocumento;
                it.Origem = itNotaDTO.Origem;
                it.TimeStamp = itNotaDTO.TimeStamp;
                it.Valor = itNotaDTO.Valor;

                // AdicionaItem overwrites the IdNota copied just above with this note's Id and
                // subscribes the item again.
                this.AdicionaItem(it);
            }
        }

        /// <summary>
        /// Id 0 means a new item, which is appended before its fields are filled. Any other Id must
        /// match an existing item or the method throws. IdNota is not copied from the DTO; for new
        /// items AdicionaItem sets it.
        /// </summary>
        public Item Atualiza(NotaDeDebitoDTO.Item itemDTO)
        {
            var item = (itemDTO.Id == 0) ? new Item() : (this.Itens.FirstOrDefault(i => i.Id == itemDTO.Id));

            if (item == null) throw new Exception("Item não encontrado na nota de débito!");

            if (itemDTO.Id == 0) this.AdicionaItem(item);

            item.DataDoDocumento = itemDTO.DataDoDocumento;
            item.Descricao = itemDTO.Descricao;
            item.IdFornecedor = itemDTO.IdFornecedor;
            item.IdOrigem = itemDTO.IdOrigem;
            item.NomeDoFornecedor = itemDTO.NomeDoFornecedor;
            item.NumeroDoDocumento = itemDTO.NumeroDoDocumento;
            item.Origem = itemDTO.Origem;
            item.Valor = itemDTO.Valor;

            return item;
        }

        /// <summary>
        /// All-or-nothing: when the number of matches differs from the number of ids, it throws
        /// before removing anything. Repeated ids count twice, so {5, 5} with one item 5 gives 1
        /// match against 2 ids and throws.
        /// </summary>
        public void ExcluiItens(IEnumerable<int> idsItens)
        {
            var itens = this.Itens.Where(i => idsItens.Contains(i.Id)).ToList();

            if(itens.Count != idsItens.Count())
            {
                throw new Exception(string.Format("Um ou mais itens da nota de débito {0} não foram encontrados!", this.Id));
            }

            foreach (var it in itens)
            {
                this.Itens.Remove(it);
            }
        }

        /// <summary>
        /// Builds the accounting entry for the note: a debit of ValorTotal to the client's account
        /// and a credit of the same amount to IdContaCredito. For example, a total of 150.50 gives
        /// a 150.50 debit and a 150.50 credit. The entry is validated and returned, not saved.
        /// </summary>
        public LancamentoContabilBO Contabiliza()
        {
            var anoAgricola = this.repositorio.AnosAgricolas.ConsultaOuCriaAno(this.DataDeEmissao);

            // A year created by ConsultaOuCriaAno has Id 0. It is saved and the repository changes
            // are submitted so the entry gets a real IdAnoAgricola, and the year cache is cleared
            // so later lookups see it.
            if (anoAgricola.Id == 0)
            {
                this.repositorio.AnosAgricolas.SalvaAno(anoAgricola);
                this.repositorio.SubmitChanges();
                this.repositorio.AnosAgricolas.LimpaCache();
            }

            anoAgricola.Repositorio = anoAgricola.Repositorio ?? this.repositorio;

            var lancamento = new LancamentoContabilBO
            {
                IdEmpresa = this.IdEmpresa,
                Origem = "NotaDeDebito",
                IdOrigem = this.Id,
                NumeroDocumento = string.Format("Nota de Débito {0}", this.Id),
                DataReferencia = this.DataDeEmissao,
                Historico = "REEMBOLSO DE DESPESAS DO CLIENTE " + this.Cliente.Nome,
                IdAnoAgricola = anoAgricola.Id,
                Valor = this.ValorTotal,
                Repositorio = this.repositorio
            };

            // Reads Cliente.IdContaCliente with .Value, so a client without an account id throws
            // here.
            var partida = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = this.IdCliente,
                IdContaContabil = this.Cliente.IdContaCliente.Value,
                ValorDebito = this.ValorTotal
            };

            lancamento.AdicionaPartida(partida);

            // The business unit on the credit line falls back to the cost center's unit when only
            // a cost center is set. With neither set it stays null, and an explicit unit always
            // wins.
            partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = this.IdContaCredito,
                IdCentroDeCustos = this.IdCentroDeCusto,
                IdUnidadeDeNegocios = this.IdUnidadeDeNegocio == null ? (this.IdCentroDeCusto == null ? (int?)null : this.CentroDeCusto.IdUnidade) : this.IdUnidadeDeNegocio,
                ValorCredito = this.ValorTotal
            };

            lancamento.AdicionaPartida(partida);

            // Validation runs before the entry is returned, so a failing check keeps any entry
            // from reaching the caller.
            lancamento.Valida();

            return lancamento;
        } 

        #endregion
    }
}
