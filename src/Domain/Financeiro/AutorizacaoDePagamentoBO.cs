/*
 * Models a payment authorization: a reference date, a checking account, an authorized flag and a
 * list of items, each tying an account payable to an authorized amount. Setters raise change
 * notifications only when the value really changes, and changing an id also clears the cached
 * associated object so its getter reloads it from the repository. Associated objects (checking
 * account, payables, suppliers) are loaded lazily and cached. Each added item subscribes to the
 * authorization's PropertyChanged so that Id and Repositorio follow it. GeraArquivoDeRemessa
 * builds a remittance and picks a serializer by the checking account's bank code.
 */
using DataTransfer.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Constants;
using Infra.TypeExtension;

namespace Domain.Financeiro
{
    public class AutorizacaoDePagamentoBO : BasicBO
    {
        private DateTime dataDeReferencia;
        public DateTime DataDeReferencia
        {
            get { return dataDeReferencia; }
            set
            {
                // The early return means listeners hear nothing when the same date is assigned
                // again.
                if (DateTime.Equals(dataDeReferencia, value)) return;
                dataDeReferencia = value;
                RaisePropertyChanged(PropriedadeDTO.DataDeReferencia);
            }
        }

        private int idContaCorrente;
        public int IdContaCorrente
        {
            get { return idContaCorrente; }
            set
            {
                if (idContaCorrente == value) return;
                idContaCorrente = value;
                // Clearing the cached account makes the ContaCorrente getter query the repository
                // for the new id on next access.
                contaCorrente = null;
                RaisePropertyChanged(PropriedadeDTO.ContaCorrente);
                //Influencia nos tituloscobrancaproprio/outro banco
                RaisePropertyChanged(PropriedadeDTO.DepositosEmContaCorrenteDoProprioBanco);
                RaisePropertyChanged(PropriedadeDTO.DepositosEmContaCorrenteDeOutrosBancos);

                RaisePropertyChanged(PropriedadeDTO.TitulosEmCobrancaNoProprioBanco);
                RaisePropertyChanged(PropriedadeDTO.TitulosEmCobrancaEmOutrosBancos);
                RaisePropertyChanged(PropriedadeDTO.IdContaCorrente);
            }
        }

        private bool pagamentoAutorizado;
        public bool PagamentoAutorizado
        {
            get { return pagamentoAutorizado; }
            set
            {
                if (pagamentoAutorizado == value) return;
                pagamentoAutorizado = value;
                RaisePropertyChanged(PropriedadeDTO.PagamentoAutorizado);
            }
        }

        public decimal ValorAutorizado
        {
            // The sum is zero for an empty list; for items of 100.00 and 50.50 it gives 150.50.
            get { return Itens.Sum(i => i.ValorAutorizado); }
        }

        public List<int> IdsContasAPagar
        {
            // Ids come out in item order, and duplicates are kept.
            get { return Itens != null ? Itens.Select(i => i.IdContaAPagar).ToList() : new List<int>(); }
        }
        /// <summary>
        /// AdicionaItem and RemoveItem also manage each item's event subscription.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();

        /// <summary>
        /// One account payable within the authorization, with the amount approved for it.
        /// </summary>
        public class Item : BasicBO
        {
            private int idAutorizacao;
            public int IdAutorizacao
            {
                get { return idAutorizacao; }
                set
                {
                    if (idAutorizacao == value) return;
                    idAutorizacao = value;
                    RaisePropertyChanged(PropriedadeDTO.IdAutorizacao);
                }
            }

            private int idContaAPagar;
            public int IdContaAPagar
            {
                get { return idContaAPagar; }
                set
                {
                    if (idContaAPagar == value) return;
                    idContaAPagar = value;
                    // Dropping the cached payable forces a reload, and the notifications below
                    // cover every property derived from it.
                    contaAPagar = null;
                    RaisePropertyChanged(PropriedadeDTO.ContaAPagar);
                    RaisePropertyChanged(PropriedadeDTO.IsTituloEmCobranca);
                    RaisePropertyChanged(PropriedadeDTO.IsDepositoEmContaCorrente);
                    RaisePropertyChanged(PropriedadeDTO.CodigoDoBancoRecebedor);
                    RaisePropertyChanged(PropriedadeDTO.IsTransferenciaPix);
                    RaisePropertyChanged(PropriedadeDTO.IdContaAPagar);
                }
            }

            private decimal valorAutorizado;
            public decimal ValorAutorizado
            {
                get { return valorAutorizado; }
                set
                {
                    if (decimal.Equals(valorAutorizado, value)) return;
                    valorAutorizado = value;
                    RaisePropertyChanged(PropriedadeDTO.ValorAutorizado);
                }
            }

            private ContaAPagarBO contaAPagar;
            public ContaAPagarBO ContaAPagar
            {
                get
                {
                    // Loaded once and cached; a missing payable throws, and the loaded object gets
                    // this item's repository.
                    if (contaAPagar != null) return contaAPagar;
                    contaAPagar = repositorio.ContasAPagar.Consulta(idContaAPagar);
                    if (contaAPagar == null) throw new Exception($"Conta a pagar {idContaAPagar} não encontrada!");
                    contaAPagar.Repositorio = repositorio;
                    return contaAPagar;
                }
            }

            /// <summary>
            /// These are exact, case-sensitive comparisons against the payable's collection form.
            /// </summary>
            public bool IsTituloEmCobranca => ContaAPagar.FormaDeCobranca == "Boleto" || ContaAPagar.FormaDeCobranca == "Boleto instr. cart.";
            public bool IsDepositoEmContaCorrente => ContaAPagar.FormaDeCobranca == "Depósito";
            public bool IsTransferenciaPix => ContaAPagar.FormaDeCobranca == "Pix";

            public string CodigoDoBancoRecebedor
            {
                get
                {
                    // For a deposit the code comes from the supplier's first checking account, and
                    // First throws if there is none. Otherwise it is the barcode's first three
                    // characters as returned by Left, or null when there is no barcode.
                    if (IsDepositoEmContaCorrente) return ContaAPagar.Fornecedor.ContasCorrentes.First().Banco.Codigo;
                    else if (!string.IsNullOrEmpty(ContaAPagar.CodigoDeBarras)) return ContaAPagar.CodigoDeBarras.Left(3);
                    else return null;
                }
            }

            /// <summary>
            /// Receives the owning authorization's PropertyChanged events. It copies a new Id into
            /// IdAutorizacao and shares a new Repositorio. If sender is not an
            /// AutorizacaoDePagamentoBO, the cast yields null, and the empty catch swallows the
            /// resulting exception.
            /// </summary>
            public void AutorizacaoChanged(object sender, PropertyChangedEventArgs e)
            {
                try
                {
                    switch (e.PropertyName)
                    {
                        case ("Id"):
                            IdAutorizacao = (sender as AutorizacaoDePagamentoBO).Id;
                            break;
                        case ("Repositorio"):
                            Repositorio = (sender as AutorizacaoDePagamentoBO).Repositorio;
                            break;
                    }
                }
                catch { }
            }
        }

        #region Items


        /// <summary>
        /// Each of these lists is recomputed and newly allocated on every access.
        /// </summary>
        public List<Item> DepositosEmContaCorrente => Itens.Where(i => i.IsDepositoEmContaCorrente).ToList();
        /// <summary>
        /// An item counts as own-bank when its receiving bank code equals the checking account's
        /// bank code. Items with a null code fall into the other-banks list. ContaCorrente is only
        /// read when there is at least one candidate item, and that read may throw if the account
        /// is missing.
        /// </summary>
        public List<Item> DepositosEmContaCorrenteDoProprioBanco => DepositosEmContaCorrente.Where(item => item.CodigoDoBancoRecebedor == ContaCorrente.Banco.Codigo).ToList();
        public List<Item> DepositosEmContaCorrenteDeOutrosBancos => DepositosEmContaCorrente.Where(item => item.CodigoDoBancoRecebedor != ContaCorrente.Banco.Codigo).ToList();
        /// <summary>
        /// A Pix item with a key goes here. One without a key goes to the next list only if the
        /// supplier's first checking account has a non-null Numero, so an item with neither appears
        /// in neither list.
        /// </summary>
        public List<Item> TransferenciasPixComChave => Itens.Where(i => i.IsTransferenciaPix && !string.IsNullOrWhiteSpace(i.ContaAPagar.Fornecedor.DadosPix?.Chave)).ToList();
        public List<Item> TransferenciasPixSemChave => Itens.Where(i => i.IsTransferenciaPix && string.IsNullOrWhiteSpace(i.ContaAPagar.Fornecedor.DadosPix?.Chave) && i.ContaAPagar.Fornecedor.ContasCorrentes?.FirstOrDefault()?.Numero != null).ToList();
        public List<Item> TitulosEmCobranca => Itens.Where(i => i.IsTituloEmCobranca).ToList();
        public List<Item> TitulosEmCobrancaNoProprioBanco => TitulosEmCobranca.Where(item => item.CodigoDoBancoRecebedor == ContaCorrente.Banco.Codigo).ToList();
        public List<Item> TitulosEmCobrancaEmOutrosBancos => TitulosEmCobranca.Where(item => item.CodigoDoBancoRecebedor != ContaCorrente.Banco.Codigo).ToList();

        /// <summary>
        /// The order matters: the item takes the current Id and repository now, and the
        /// subscription keeps both in step with later changes. Adding the same item twice stores it
        /// twice and subscribes twice.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            Itens.Add(item);
            item.IdAutorizacao = Id;
            item.Repositorio = repositorio;
            PropertyChanged += item.AutorizacaoChanged;
        }

        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens) { AdicionaItem(item); }
        }
        #endregion

        #region Associacoes
        /// <summary>
        /// Loaded lazily by idContaCorrente and cached until IdContaCorrente changes.
        /// </summary>
        private ContaCorrenteBO contaCorrente;
        public ContaCorrenteBO ContaCorrente
        {
            get
            {
                if (contaCorrente != null) return contaCorrente;
                contaCorrente = repositorio.ContasCorrentes.ConsultaConta(idContaCorrente);
                if (contaCorrente == null) throw new Exception($"Conta corrente {idContaCorrente} não encontrada!");
                contaCorrente.Repositorio = repositorio;
                return contaCorrente;
            }
        }

        private List<ContaAPagarBO> contasAPagar;
        public List<ContaAPagarBO> ContasAPagar
        {
            get
            {
                if (contasAPagar != null) return contasAPagar;
                // Fewer results than ids throws. For example, with three item ids and only two
                // payables returned, the getter fails instead of caching a partial list.
                contasAPagar = repositorio.ContasAPagar.Lista(IdsContasAPagar);
                if (contasAPagar.Count < IdsContasAPagar.Count) throw new Exception($"Uma ou mais contas a pagar a autorização {Id} não foram encontradas!");
                repositorio.Associa(contasAPagar);
                return contasAPagar;
            }
        }

        private List<ClienteFornecedorBO> fornecedores;
        public List<ClienteFornecedorBO> Fornecedores
        {
            get
            {
                if (fornecedores != null) return fornecedores;
                // Reading ContasAPagar here may first trigger its own load and check.
                List<int> idsForncedor = ContasAPagar.Select(c => c.IdFornecedor).Distinct().ToList();
                fornecedores = repositorio.ClientesFornecedores.ListaClientesFornecedores(idsForncedor);
                repositorio.Associa(fornecedores);
                return fornecedores;
            }
        }
        #endregion
        #region Metodos

        /// <summary>
        /// Scalar fields go through their setters, so changed values notify listeners. Existing
        /// items with a nonzero Id are indexed and reused when a DTO item has the same Id; others
        /// are created new. Example: existing items with Id 3 and Id 0 and DTO items with Id 3 and
        /// Id 9 leave item 3 reused, a new item for 9, and the Id-0 item dropped. ToDictionary
        /// throws if two existing items share a nonzero Id.
        /// </summary>
        public void Atualiza(AutorizacaoDePagamentoDTO autorizacaoDTO)
        {
            DataDeReferencia = autorizacaoDTO.DataDeReferencia;
            IdContaCorrente = autorizacaoDTO.IdContaCorrente;
            PagamentoAutorizado = autorizacaoDTO.PagamentoAutorizado;
            TimeStamp = autorizacaoDTO.TimeStamp;

            var itensDictionary = Itens.Where(i => i.Id != 0).ToDictionary(i => i.Id);
            Itens.Clear();
            foreach (var itemDTO in autorizacaoDTO.Itens)
            {
                Item item = itensDictionary.ContainsKey(itemDTO.Id) ? itensDictionary[itemDTO.Id] : new Item();
                // On a reused item this clears the cached payable only if the id actually differs.
                item.IdContaAPagar = itemDTO.IdContaAPagar;
                item.ValorAutorizado = itemDTO.ValorAutorizado;
                AdicionaItem(item);
            }
        }

        public void RemoveItem(Item item)
        {
            // Unsubscribing before removal stops the authorization from pushing Id or Repositorio
            // changes to the removed item.
            PropertyChanged -= item.AutorizacaoChanged;
            Itens.Remove(item);
        }

        public void AutorizaPagamento()
        {
            // Authorizing twice throws, so each call must be a real transition from unauthorized
            // to authorized.
            if (PagamentoAutorizado) throw new Exception("Pagamento já autorizado!");
            PagamentoAutorizado = true;
        }

        public void RevogaAutorizacaoDePagamento()
        {
            // The reverse rule applies: revoking requires a current authorization.
            if (!PagamentoAutorizado) throw new Exception("O pagamento não está autorizado!");
            PagamentoAutorizado = false;
        }

        public string GeraArquivoDeRemessa()
        {
            // The payables and banks pools are loaded before the builder runs.
            repositorio.ContasAPagar.CarregaPool(IdsContasAPagar);
            repositorio.Bancos.CriaPool();
            var remessaBuilder = new RemessaDePagamentosBuilder(repositorio);
            RemessaDePagamentosDTO remessa = remessaBuilder.BuildRemessa(ContaCorrente, this);
            // The remittance is built before this lookup, so an unsupported bank still builds it
            // and then throws with the bank's name.
            var banco = Constants.Constants.Bancos.Banco(ContaCorrente.Banco.Codigo);
            if (banco == null) throw new Exception("Ainda não há suporte a geração de arquivos de pagamentos para " + ContaCorrente.Banco.Nome + "!");
            if (banco == Constants.Constants.Bancos.Itau)
            {
                RemessaDePagamentosItauSerializer itauSerializer = new RemessaDePagamentosItauSerializer();
                return itauSerializer.Serializa(remessa);
            }
            else if (banco == Constants.Constants.Bancos.BancoDoBrasil)
            {
                RemessaDePagamentosBBSerializer brasilS = new RemessaDePagamentosBBSerializer();
                return brasilS.Serializa(remessa);
            }
            else if (banco == Constants.Constants.Bancos.Bradesco)
            {
                var bradescoSerializer = new RemessaDePagamentosBradescoSerializer();
                return bradescoSerializer.Serializa(remessa);
            }
            // A bank found by the lookup but not matched by any branch above yields an empty
            // string rather than an error.
            return string.Empty;
        }
        #endregion
    }
}
