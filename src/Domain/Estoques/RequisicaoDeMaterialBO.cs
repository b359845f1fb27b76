/*
 * Models a material requisition against one storage location. It holds header fields that raise
 * change notifications, related records that are loaded on demand through the shared repositorio,
 * and child Item and Ordem objects that track the parent's Id and repositorio. Atualiza rebuilds
 * the whole object from a RequisicaoDeMaterialDTO. A withdrawal runs GeraBaixasDeEstoque, which
 * prices SAIDA movements from today's stock balances, then ContabilizaBaixasDeEstoque, which turns
 * those movements into accounting entries. A return follows the same two steps with
 * GeraEntradasEmEstoque and ContabilizaEntradasEmEstoque, priced from the net cost already
 * withdrawn under this requisition.
 */
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.PlanejamentoAgricola;
using Infra;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Estoques
{
    public class RequisicaoDeMaterialBO : BasicBO
    {
        /// <summary>
        /// Foreign keys. Changing either one clears the matching cached object, so the next read of
        /// LocalDeArmazenagem or CentroDeCusto reloads it.
        /// </summary>
        int idLocalDeArmazenagem;
        int? idCentroDeCusto;

        /// <summary>
        /// Caches filled on the first read of the matching property; null means not loaded yet.
        /// This class never clears lavouras or movimentosDeEstoque, so once loaded they do not
        /// reflect later changes to Ordens or newly stored movements.
        /// </summary>
        LocalDeArmazenagemBO localDeArmazenagem;
        CentroDeCustoBO centroDeCusto;
        List<LavouraBO> lavouras;
        List<MovimentoDeEstoqueBO> movimentosDeEstoque;
        string nomeRequisitante;
        string numeroOS;
        int? idAprovador;
        int idAnoAgricola;
        DateTime dataDeEmissao;
        string situacao;
        string observacao;
        string origem;

        /// <summary>
        /// Children are linked to the parent only through AdicionaItem and AdicionaOrdem. Adding to
        /// these lists directly skips copying Id and repositorio and skips the PropertyChanged
        /// subscription.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();
        public List<Ordem> Ordens { get; } = new List<Ordem>();

        public int IdLocalDeArmazenagem
        {
            get
            {
                return this.idLocalDeArmazenagem;
            }
            set
            {
                // An equal value returns early and raises nothing. A new value raises both the
                // object name and the Id name, then drops the cached location so it is reloaded
                // for the new id.
                if (this.idLocalDeArmazenagem == value) return;
                this.idLocalDeArmazenagem = value;
                this.OnPropertyChanged(NomesDePropriedades.LocalDeArmazenagem);
                this.OnPropertyChanged(NomesDePropriedades.IdLocalDeArmazenagem);
                this.localDeArmazenagem = null;
            }
        }

        public int? IdCentroDeCusto {
            get {
                return this.idCentroDeCusto;
            }
            set {
                // Null is allowed. With no cost center, the accounting methods split costs across
                // the fields of the linked service orders instead of charging one center.
                if (this.idCentroDeCusto == value) return;
                this.idCentroDeCusto = value;
                this.OnPropertyChanged(NomesDePropriedades.CentroDeCusto);
                this.OnPropertyChanged(NomesDePropriedades.IdCentroDeCusto);
                this.centroDeCusto = null;
            }
        }

        public string NomeRequisitante {
            get {
                return this.nomeRequisitante;
            }
            set {
                // Uses an ordinal comparison, so a value that differs only in letter case still
                // counts as a change and raises a notification.
                if (string.Equals(this.nomeRequisitante, value, StringComparison.Ordinal)) return;
                this.nomeRequisitante = value;
                this.OnPropertyChanged(NomesDePropriedades.NomeRequisitante);
            }
        }

        public string NumeroOS {
            get {
                return this.numeroOS;
            }
            set {
                if (string.Equals(this.numeroOS, value, StringComparison.Ordinal)) return;
                this.numeroOS = value;
                this.OnPropertyChanged(NomesDePropriedades.NumeroOS);
            }
        }

        public int? IdAprovador {
            get {
                return this.idAprovador;
            }
            set {
                if (this.idAprovador == value) return;
                this.idAprovador = value;
                this.OnPropertyChanged(NomesDePropriedades.IdAprovador);
            }
        }

        public int IdAnoAgricola {
            get {
                return this.idAnoAgricola;
            }
            set {
                if (this.idAnoAgricola == value) return;
                this.idAnoAgricola = value;
                this.OnPropertyChanged(NomesDePropriedades.IdAnoAgricola);
            }
        }

        public DateTime DataDeEmissao {
            get {
                return this.dataDeEmissao;
            }
            set {
                if (DateTime.Equals(this.dataDeEmissao, value)) return;
                this.dataDeEmissao = value;
                this.OnPropertyChanged(NomesDePropriedades.DataDeEmissao);
            }
        }

        public string Situacao {
            get {
                return this.situacao;
            }
            set {
                if (string.Equals(this.situacao, value, StringComparison.Ordinal)) return;
                this.situacao = value;
                this.OnPropertyChanged(NomesDePropriedades.Situacao);
            }
        }

        public string Observacao {
            get {
                return this.observacao;
            }
            set {
                if (string.Equals(this.observacao, value, StringComparison.Ordinal)) return;
                this.observacao = value;
                this.OnPropertyChanged(NomesDePropriedades.Observacao);
            }
        }

        public string Origem {
            get {
                return this.origem;
            }
            set {
                if (string.Equals(this.origem, value, StringComparison.Ordinal)) return;
                this.origem = value;
                this.OnPropertyChanged(NomesDePropriedades.Origem);
            }
        }

        public LocalDeArmazenagemBO LocalDeArmazenagem {
            get {
                // Loaded once and then cached. A missing location throws rather than returning
                // null. The loaded object takes this repositorio only when it has none of its own.
                if (this.localDeArmazenagem != null) return this.localDeArmazenagem;
                this.localDeArmazenagem = this.repositorio.LocaisDeArmazenagem.ConsultaLocal(this.idLocalDeArmazenagem);
                if (this.localDeArmazenagem == null) throw new Exception($"Local de armazenagem {this.idLocalDeArmazenagem} não encontrado!");
                this.localDeArmazenagem.Repositorio = this.localDeArmazenagem.Repositorio ?? this.repositorio;
                return this.localDeArmazenagem;
            }
        }

        public CentroDeCustoBO CentroDeCusto {
            get {

                // Unlike LocalDeArmazenagem, a null id returns null without a query, but an id
                // that is not found throws.
                if (this.centroDeCusto != null) return this.centroDeCusto;
                if (!this.idCentroDeCusto.HasValue) return null;
                this.centroDeCusto = this.repositorio.CentrosDeCustos.Consulta(this.idCentroDeCusto.Value);
                if (this.centroDeCusto == null) throw new Exception($"Centro de custo {this.idCentroDeCusto.Value} não encontrado!");
                this.centroDeCusto.Repositorio = this.centroDeCusto.Repositorio ?? this.repositorio;
                return this.centroDeCusto;
            }
        }

        public List<LavouraBO> Lavouras {
            get {
                // Collects the field ids from every linked service order. Each read of
                // ordem.OrdemDeServico may query the repository and throws if the order is
                // missing.
                if (this.lavouras != null) return this.lavouras;
                var idLavouras = new List<int>();
                foreach (var ordem in this.Ordens)
                {
                    idLavouras.AddRange(ordem.OrdemDeServico.Lavouras.Select(l => l.IdLavoura));
                }
                // With no ids the repository is skipped and an empty list is cached, so the area
                // split in the accounting methods then throws on a zero total. Ids repeat when two
                // orders share a field; how ListaLavouras handles repeats is decided by the
                // repository.
                this.lavouras = idLavouras.Any() ? this.repositorio.Lavouras.ListaLavouras(idLavouras) : new List<LavouraBO>(); // ganho de desempenho
                this.repositorio.Associa(this.lavouras);
                return this.lavouras;
            }
        }

        public List<MovimentoDeEstoqueBO> MovimentosDeEstoque {
            get {
                if (this.movimentosDeEstoque != null) return this.movimentosDeEstoque;
                // Fetches every stored movement whose origin is this requisition. It uses the same
                // origin text that GeraBaixasDeEstoque and GeraEntradasEmEstoque write, so returns
                // can see earlier withdrawals and returns.
                this.movimentosDeEstoque = this.repositorio.MovimentosDeEstoque.ListaMovimentos("RequisicaoDeMateriais", this.Id);
                this.repositorio.Associa(this.movimentosDeEstoque);
                return this.movimentosDeEstoque;
            }
        }

        /// <summary>
        /// One requested material line. Its IdRequisicaoDeMaterial and repositorio follow the
        /// parent through RequisicaoChanged once AdicionaItem has subscribed it.
        /// </summary>
        public class Item : BasicBO
        {
            int idRequisicaoDeMaterial;
            int idItemDeEstoque;
            int? idLote;
            int idUnidadeDeMedida;
            decimal quantidade;
            string destino;
            int? idItemDeImobilizado;
            decimal leituraHorimetro;
            string especialidade;
            int? idContaDebito;

            LoteDeEstoqueBO lote;

            public int IdRequisicaoDeMaterial {
                get {
                    return this.idRequisicaoDeMaterial;
                }
                set {
                    if (this.idRequisicaoDeMaterial == value) return;
                    this.idRequisicaoDeMaterial = value;
                    this.OnPropertyChanged(NomesDePropriedades.IdRequisicaoDeMaterial);
                }
            }

            public int IdItemDeEstoque {
                get {
                    return this.idItemDeEstoque;
                }
                set {
                    if (this.idItemDeEstoque == value) return;
                    this.idItemDeEstoque = value;
                    this.OnPropertyChanged(NomesDePropriedades.IdItemDeEstoque);
                }
            }

            public int? IdLote {
                get {
                    return this.idLote;
                }
                set {
                    if (this.idLote == value) return;
                    this.idLote = value;
                    // Raises both names and drops the cached lote, so Lote reloads for the new id.
                    this.OnPropertyChanged(NomesDePropriedades.Lote);
                    this.OnPropertyChanged(NomesDePropriedades.IdLote);
                    this.lote = null;
                }
            }

            public int IdUnidadeDeMedida {
                get {
                    return this.idUnidadeDeMedida;
                }
                set {
                    if (this.idUnidadeDeMedida == value) return;
                    this.idUnidadeDeMedida = value;
                    this.OnPropertyChanged(NomesDePropriedades.IdUnidadeDeMedida);
                }
            }

            public decimal Quantidade {
                get {
                    return this.quantidade;
                }
                set {
                    if (this.quantidade == value) return;
                    this.quantidade = value;
                    this.OnPropertyChanged(NomesDePropriedades.Quantidade);
                }
            }

            public string Destino {
                get {
                    return this.destino;
                }
                set {
                    if (string.Equals(this.destino, value, StringComparison.Ordinal)) return;
                    this.destino = value;
                    this.OnPropertyChanged(NomesDePropriedades.Destino);
                }
            }

            public int? IdItemDeImobilizado {
                get {
                    return this.idItemDeImobilizado;
                }
                set {
                    if (this.idItemDeImobilizado == value) return;
                    this.idItemDeImobilizado = value;
                    this.OnPropertyChanged(NomesDePropriedades.IdItemDeImobilizado);
                }
            }

            public decimal LeituraHorimetro {
                get {
                    return this.leituraHorimetro;
                }
                set {
                    if (this.leituraHorimetro == value) return;
                    this.leituraHorimetro = value;
                    this.OnPropertyChanged(NomesDePropriedades.LeituraHorimetro);
                }
            }

            public string Especialidade {
                get {
                    return this.especialidade;
                }
                set {
                    if (string.Equals(this.especialidade, value, StringComparison.Ordinal)) return;
                    this.especialidade = value;
                    this.OnPropertyChanged(NomesDePropriedades.Especialidade);
                }
            }

            public int? IdContaDebito {
                get {
                    return this.idContaDebito;
                }
                set {
                    if (this.idContaDebito == value) return;
                    this.idContaDebito = value;
                    this.OnPropertyChanged(NomesDePropriedades.IdContaDebito);
                }
            }

            public LoteDeEstoqueBO Lote {
                get {
                    // Cached after the first load. Returns null without a query when there is no
                    // IdLote.
                    if (lote != null) return this.lote;
                    if (!this.idLote.HasValue) return null;
                    this.lote = this.repositorio.LotesDeEstoque.ConsultaLote(this.idLote.Value);
                    this.lote.Repositorio = this.lote.Repositorio ?? repositorio;
                    return this.lote;
                }
            }

            /// <summary>
            /// AdicionaItem subscribes this handler to the parent's PropertyChanged. It copies the
            /// parent's Id when the name is Id and its repositorio when the name is Repositorio,
            /// and ignores every other name. The sender is expected to be the owning
            /// RequisicaoDeMaterialBO.
            /// </summary>
            public void RequisicaoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdRequisicaoDeMaterial = (sender as RequisicaoDeMaterialBO).Id;
                        break;
                    case "Repositorio":
                        this.repositorio = (sender as RequisicaoDeMaterialBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Links the requisition to one service order. The fields of these orders drive the area
        /// split when no cost center is set.
        /// </summary>
        public class Ordem : BasicBO
        {
            int idRequisicaoDeMaterial;
            int idOrdemDeServico;
            OrdemDeServicoBO ordemDeServico;

            public int IdRequisicaoDeMaterial {
                get {
                    return this.idRequisicaoDeMaterial;
                }
                set {
                    if (this.idRequisicaoDeMaterial == value) return;
                    this.idRequisicaoDeMaterial = value;
                    this.OnPropertyChanged(NomesDePropriedades.IdRequisicaoDeMaterial);
                }
            }

            public int IdOrdemDeServico {
                get {
                    return this.idOrdemDeServico;
                }
                set {
                    if (this.idOrdemDeServico == value) return;
                    this.idOrdemDeServico = value;
                    // Raises both names and drops the cached order so that OrdemDeServico reloads
                    // it.
                    this.OnPropertyChanged(NomesDePropriedades.OrdemDeServico);
                    this.OnPropertyChanged(NomesDePropriedades.IdOrdemDeServico);
                    this.ordemDeServico = null;
                }
            }

            public OrdemDeServicoBO OrdemDeServico {
                get {
                    // Cached after the first load, and an unknown order id throws. The parent's
                    // Lavouras reaches the fields through this property.
                    if (ordemDeServico != null) return this.ordemDeServico;
                    this.ordemDeServico = this.repositorio.OrdensDeServicos.ConsultaOrdem(this.idOrdemDeServico);
                    if (this.ordemDeServico == null) throw new Exception($"Ordem de serviço {this.idOrdemDeServico} não encontrada!");
                    this.ordemDeServico.Repositorio = this.ordemDeServico.Repositorio ?? this.repositorio;
                    return this.ordemDeServico;
                }
            }

            /// <summary>
            /// Wired the same way as Item.RequisicaoChanged, and kept current by the parent's Id
            /// and Repositorio notifications.
            /// </summary>
            public void RequisicaoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdRequisicaoDeMaterial = (sender as RequisicaoDeMaterialBO).Id;
                        break;
                    case "Repositorio":
                        this.repositorio = (sender as RequisicaoDeMaterialBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the item, copies the parent's current Id and repositorio into it, then subscribes
        /// it so later changes to either reach the item. Adding the same item twice adds it twice
        /// and subscribes its handler twice.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            this.Itens.Add(item);
            item.IdRequisicaoDeMaterial = this.Id;
            item.Repositorio = this.repositorio;
            this.PropertyChanged += item.RequisicaoChanged;
        }

        /// <summary>
        /// Same steps as AdicionaItem, applied to a service-order link.
        /// </summary>
        public void AdicionaOrdem(Ordem ordem)
        {
            this.Ordens.Add(ordem);
            ordem.IdRequisicaoDeMaterial = this.Id;
            ordem.Repositorio = this.repositorio;
            this.PropertyChanged += ordem.RequisicaoChanged;
        }

        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens) AdicionaItem(item);
        }

        public void AdicionaOrdens(IEnumerable<Ordem> ordens)
        {
            foreach (var ordem in ordens) AdicionaOrdem(ordem);
        }

        /// <summary>
        /// Unsubscribes before removing, so a discarded item stops receiving parent changes.
        /// List.Remove drops only the first occurrence.
        /// </summary>
        public void RemoveItem(Item item)
        {
            this.PropertyChanged -= item.RequisicaoChanged;
            this.Itens.Remove(item);
        }

        public void RemoveOrdem(Ordem ordem)
        {
            this.PropertyChanged -= ordem.RequisicaoChanged;
            this.Ordens.Remove(ordem);
        }

        public void RemoveItens()
        {
            // Iterates over a copy because RemoveItem changes Itens, and changing a List while
            // enumerating it throws InvalidOperationException.
            foreach (var item in this.Itens.ToList()) RemoveItem(item);
        }

        public void RemoveOrdens()
        {
            foreach (var ordem in this.Ordens.ToList()) RemoveOrdem(ordem);
        }

        /// <summary>
        /// Copies header fields through the property setters, so only changed values raise
        /// notifications and changed ids clear their cached objects. TimeStamp is then taken from
        /// the DTO as well.
        /// </summary>
        public void Atualiza(RequisicaoDeMaterialDTO requisicaoDTO)
        {
            this.DataDeEmissao = requisicaoDTO.DataDeEmissao;
            this.IdAnoAgricola = requisicaoDTO.IdAnoAgricola;
            this.IdAprovador = requisicaoDTO.IdAprovador;
            this.IdCentroDeCusto = requisicaoDTO.IdCentroDeCusto;
            this.IdLocalDeArmazenagem = requisicaoDTO.IdLocalDeArmazenagem;
            this.NomeRequisitante = requisicaoDTO.NomeRequisitante;
            this.NumeroOS = requisicaoDTO.NumeroOS;
            this.Observacao = requisicaoDTO.Observacao;
            this.Origem = requisicaoDTO.Origem;
            this.Situacao = requisicaoDTO.Situacao;
            this.TimeStamp = requisicaoDTO.TimeStamp;

            // Children are replaced, not merged: every existing item is unsubscribed and dropped,
            // and a new Item is built for each DTO line. AdicionaItem overwrites the
            // IdRequisicaoDeMaterial taken from the DTO with this.Id. The lote id comes from the
            // DTO's Lote object and is null when there is none.
            this.RemoveItens();
            foreach (var item in requisicaoDTO.Itens)
            {
                var novoItem = new Item
                {
                    Destino = item.Destino,
                    Especialidade = item.Especialidade,
                    Id = item.Id,
                    IdContaDebito = item.IdContaDebito,
                    IdItemDeEstoque = item.IdItemDeEstoque,
                    IdItemDeImobilizado = item.IdItemDeImobilizado,
                    IdLote = item.Lote?.Id,
                    IdRequisicaoDeMaterial = item.IdRequisicaoDeMaterial,
                    IdUnidadeDeMedida = item.IdUnidadeDeMedida,
                    LeituraHorimetro = item.LeituraHorimetro,
                    Quantidade = item.Quantidade
                };
                this.AdicionaItem(novoItem);
            }

            // Service-order links are rebuilt the same way. The cached lavouras list is not
            // cleared here, so a Lavouras read made earlier still returns the old fields.
            this.RemoveOrdens();
            foreach (var ordem in requisicaoDTO.Ordens)
            {
                var novaOrdem = new Ordem
                {
                    Id = ordem.Id,
                    IdOrdemDeServico = ordem.IdOrdemDeServico,
                    IdRequisicaoDeMaterial = ordem.IdRequisicaoDeMaterial
                };
                this.AdicionaOrdem(novaOrdem);
            }

        }

        /// <summary>
        /// Builds one SAIDA movement for each non-zero withdrawal line, priced from the balance of
        /// the same item and lote at this location as of today. The movements are created but not
        /// stored by this method, and the list is what ContabilizaBaixasDeEstoque expects as its
        /// second argument.
        /// </summary>
        public List<MovimentoDeEstoqueBO> GeraBaixasDeEstoque(RetiradaDeMaterialDTO retiradaDTO)
        {
            var result = new List<MovimentoDeEstoqueBO>();

            // One balance query covers all distinct items. The dictionary key is the (item, lote)
            // pair, so a duplicated pair in the returned balances makes ToDictionary throw
            // ArgumentException.
            var idItens = retiradaDTO.Movimentos.Select(m => m.IdItem).Distinct().ToList();
            var saldos = this.repositorio.SaldosDeEstoque.ListaSaldos(this.IdLocalDeArmazenagem, idItens, DateTime.Today).ToDictionary(s => new Chave<int, int?>(s.IdItem, s.IdLote));
            // The session user is read once and stamped on every movement built below.
            var usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();

            // Zero-quantity lines are skipped. ContabilizaBaixasDeEstoque uses the same filter, so
            // both methods walk the same lines.
            foreach (var movimento in retiradaDTO.Movimentos.Where(m => m.Quantidade != 0))
            {
                var item = this.repositorio.ItensDeEstoque.Consulta(movimento.IdItem);
                if (item == null) throw new Exception("Item de estoque " + movimento.NomeDoItem + " não encontrado!");
                item.Repositorio = item.Repositorio ?? this.repositorio;
                // A line with no balance for its item and lote gets a new SaldoDeEstoqueBO, so its
                // cost and value come from that object's initial values. Two lines with the same
                // item and lote are each priced against the same balance.
                var saldo = saldos.ContainsKey(new Chave<int, int?>(movimento.IdItem, movimento.Lote?.Id)) ? saldos[new Chave<int, int?>(movimento.IdItem, movimento.Lote?.Id)] : new SaldoDeEstoqueBO();
                // Quantity and volumes both equal the line's quantity, with Multiplo 1 and the
                // item's unit for both units. If the line takes as much as or more than the
                // balance, it gets the whole balance value; otherwise it gets quantity times
                // average cost, rounded to cents. With a balance of 10 units worth 105.00 at
                // 10.50, taking 4 gives 42.00, and taking 10 or 12 gives 105.00. The history cites
                // the DTO's requisition id, not this.Id.
                var movimentoDeEstoque = new MovimentoDeEstoqueBO
                {
                    CustoMedio = saldo.CustoMedio,
                    DataEHora = DateTime.Now,
                    DataReferencia = retiradaDTO.Data,
                    Historico = $"RETIRADA CFME REQUISIÇÃO NR. {retiradaDTO.IdRequisicaoDeMaterial}",
                    IdItem = movimento.IdItem,
                    IdLocal = this.IdLocalDeArmazenagem,
                    IdOrigem = this.Id,
                    IdPesagem = movimento.IdPesagem,
                    IdUnidadeDeMedida = item.IdUnidade,
                    IdUnidadeDeVolume = item.IdUnidade,
                    IdUsuario = usuario.Id,
                    Multiplo = 1,
                    Natureza = "SAIDA",
                    NumeroDeVolumes = movimento.Quantidade,
                    IdLote = movimento.Lote?.Id,
                    Origem = "RequisicaoDeMateriais",
                    Quantidade = movimento.Quantidade,
                    Repositorio = this.repositorio,
                    Valor = movimento.Quantidade >= saldo.Quantidade ? saldo.Valor : decimal.Round(movimento.Quantidade * saldo.CustoMedio, 2)
                };
                result.Add(movimentoDeEstoque);
            }

            return result;
        }

        /// <summary>
        /// Builds one ENTRADA movement for each non-zero return line. Each is priced at the net
        /// average cost this requisition has withdrawn for the item and checked against the net
        /// quantity still out.
        /// </summary>
        public List<MovimentoDeEstoqueBO> GeraEntradasEmEstoque(DevolucaoDeMaterialDTO devolucaoDTO)
        {
            var result = new List<MovimentoDeEstoqueBO>();
            var usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();

            foreach (var movimentoDTO in devolucaoDTO.Movimentos.Where(m => m.Quantidade != 0))
            {
                var item = repositorio.ItensDeEstoque.Consulta(movimentoDTO.IdItem);
                if (item == null) throw new Exception("Item de estoque " + movimentoDTO.NomeDoItem + " não encontrado!");
                item.Repositorio = item.Repositorio ?? repositorio;
                // Uses the cached MovimentosDeEstoque filtered by item only. Lots are therefore
                // pooled, and movements stored after the first read are not counted. Several lines
                // for the same item are each checked against the same net total.
                var movimentos = MovimentosDeEstoque.Where(m => m.IdItem == movimentoDTO.IdItem).ToList();
                if (!movimentos.Any()) throw new Exception("Material " + item.Nome + " sem movimento!");
                // Net amount out is SAIDA minus every other nature, for both quantity and value.
                // Example: withdrawing 10 for 105.00 and returning 2 for 21.00 leaves 8 and 84.00,
                // a cost of 10.50, so returning 3 gives 31.50 and returning 9 throws.
                var quantidadeRetirada = movimentos.Sum(m => m.Natureza == "SAIDA" ? m.Quantidade : -m.Quantidade);
                var valorRetirado = movimentos.Sum(m => m.Natureza == "SAIDA" ? m.Valor : -m.Valor);
                // A zero or negative net also throws, which keeps the division below from dividing
                // by zero.
                if (quantidadeRetirada <= 0 || movimentoDTO.Quantidade > quantidadeRetirada) throw new Exception("Devolução do material " + item.Nome + " excede a quantidade retirada");
                var custo = valorRetirado / quantidadeRetirada;
                // CustoMedio is rounded to four places, but Valor multiplies by the unrounded cost
                // and then rounds to cents.
                var movimentoDeEstoque = new MovimentoDeEstoqueBO
                {
                    CustoMedio = decimal.Round(custo, 4),
                    DataEHora = DateTime.Now,
                    DataReferencia = devolucaoDTO.Data,
                    Historico = $"DEVOLUÇÃO CFME REQUISIÇÃO NR. {this.Id}",
                    IdItem = movimentoDTO.IdItem,
                    IdLocal = this.IdLocalDeArmazenagem,
                    IdOrigem = this.Id,
                    IdPesagem = movimentoDTO.IdPesagem,
                    IdUnidadeDeMedida = item.IdUnidade,
                    IdUnidadeDeVolume = item.IdUnidade,
                    IdUsuario = usuario.Id,
                    Multiplo = 1,
                    Natureza = "ENTRADA",
                    NumeroDeVolumes = movimentoDTO.Quantidade,
                    IdLote = movimentoDTO.Lote?.Id,
                    Origem = "RequisicaoDeMateriais",
                    Quantidade = movimentoDTO.Quantidade,
                    Repositorio = this.repositorio,
                    Valor = decimal.Round(movimentoDTO.Quantidade * custo, 2)
                };
                result.Add(movimentoDeEstoque);
            }
            return result;
        }

        /// <summary>
        /// Creates one validated accounting entry for each non-zero withdrawal line, matched to its
        /// movement in baixasDeEstoque by (item, lote). Each entry debits the line's IdContaDebito,
        /// either on the requisition's cost center or split across the service orders' fields by
        /// area. It then credits the stock account of the item's group for the full value.
        /// </summary>
        public List<LancamentoContabilBO> ContabilizaBaixasDeEstoque(RetiradaDeMaterialDTO retirada, IEnumerable<MovimentoDeEstoqueBO> baixasDeEstoque)
        {
            var result = new List<LancamentoContabilBO>();
            // Two movements with the same item and lote make ToDictionary throw ArgumentException.
            // A line without a matching movement throws inside the loop.
            var movimentos = baixasDeEstoque.ToDictionary(m => new Chave<int, int?>(m.IdItem, m.IdLote));
            foreach (var movimento in retirada.Movimentos.Where(m => m.Quantidade != 0))
            {
                if (!movimentos.ContainsKey(new Chave<int, int?>(movimento.IdItem, movimento.Lote?.Id))) throw new Exception("Movimento de estoque de " + movimento.NomeDoItem + " não encontrado!");
                var movimentoDeEstoque = movimentos[new Chave<int, int?>(movimento.IdItem, movimento.Lote?.Id)];
                var item = this.repositorio.ItensDeEstoque.Consulta(movimento.IdItem);
                if (item == null) throw new Exception("Item de estoque " + movimento.NomeDoItem + " não encontrado!");
                // The group must have IdCustoDespesa set, even though the debit account comes from
                // the line's IdContaDebito.
                if (!item.GrupoDeEstoque.IdCustoDespesa.HasValue) throw new Exception("Conta de custo/despesa não definida para o grupo " + item.GrupoDeEstoque.Nome + "!");
                // The entry's origin is the movement's Id as it stands when this runs.
                // NumeroDocumento formats the DTO's requisition id with at least three digits and
                // group separators, so 7 becomes 007.
                var lancamentoContabil = new LancamentoContabilBO
                {
                    IdOrigem = movimentoDeEstoque.Id,
                    Origem = "MovimentoDeEstoque",
                    DataReferencia = retirada.Data,
                    Historico = $"RETIRADA DE {movimento.Quantidade:#,##0.####} {movimento.NomeDaUnidade} DE {movimento.NomeDoItem} CFME REQUISIÇÃO NR. {this.Id}",
                    IdAnoAgricola = IdAnoAgricola,
                    IdEmpresa = this.LocalDeArmazenagem.IdEmpresa,
                    NumeroDocumento = retirada.IdRequisicaoDeMaterial.ToString("#,000"),
                    Repositorio = this.repositorio,
                    Valor = movimentoDeEstoque.Valor
                };
                result.Add(lancamentoContabil);
                // With a cost center, a single debit takes the whole value in that center's
                // business unit.
                if (this.IdCentroDeCusto.HasValue)
                {
                    var partida = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = movimento.IdContaDebito,
                        IdCentroDeCustos = IdCentroDeCusto,
                        IdUnidadeDeNegocios = CentroDeCusto.IdUnidade,
                        ValorDebito = movimentoDeEstoque.Valor
                    };
                    lancamentoContabil.AdicionaPartida(partida);
                }
                else
                {
                    // Without a cost center, each field gets a share of the quantity and value
                    // equal to its area over the total area, rounded to cents. An empty Lavouras
                    // list or an all-zero area throws. Example: areas 30 and 70 with a value of
                    // 100.00 give 30.00 and 70.00.
                    var areaTotal = this.Lavouras.Sum(l => l.Area);
                    if (areaTotal == 0) throw new Exception("Área total das lavouras igual a zero!");
                    foreach (var lavoura in this.Lavouras)
                    {
                        var proporcao = lavoura.Area / areaTotal;
                        var partida = new LancamentoContabilBO.Partida
                        {
                            IdContaContabil = movimento.IdContaDebito,
                            IdCentroDeCustos = lavoura.IdCentroDeCusto,
                            IdUnidadeDeNegocios = lavoura.CentroDeCusto.IdUnidade,
                            Quantidade = decimal.Round(movimentoDeEstoque.Quantidade * proporcao, 2),
                            ValorDebito = decimal.Round(movimentoDeEstoque.Valor * proporcao, 2)
                        };
                        lancamentoContabil.AdicionaPartida(partida);
                    }
                    // Rounded shares can miss the total by cents: three equal areas and 100.00
                    // give 33.33 each, 99.99 in all. The debit partidas and the entry's Valor are
                    // then passed to AjustaDebitos.
                    lancamentoContabil.AjustaDebitos(lancamentoContabil.Partidas.ToList(), lancamentoContabil.Valor.Value);
                }
                // The credit is added after the list for AjustaDebitos was taken, so that call saw
                // only debit partidas.
                var partidaDeCredito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = item.GrupoDeEstoque.IdContaContabil,
                    ValorCredito = movimentoDeEstoque.Valor
                };
                lancamentoContabil.AdicionaPartida(partidaDeCredito);
                // Valida runs once per entry. A failing line throws after earlier entries have
                // been built, and nothing is returned in that case.
                lancamentoContabil.Valida();
            }
            return result;
        }

        /// <summary>
        /// Mirror of ContabilizaBaixasDeEstoque for returns. The cost side is credited, by cost
        /// center or by field area, and the stock account of the item's group is debited for the
        /// full value.
        /// </summary>
        public List<LancamentoContabilBO> ContabilizaEntradasEmEstoque(DevolucaoDeMaterialDTO devolucao, IEnumerable<MovimentoDeEstoqueBO> entradasEmEstoque)
        {
            var result = new List<LancamentoContabilBO>();
            var movimentos = entradasEmEstoque.ToDictionary(m => new Chave<int, int?>(m.IdItem, m.IdLote));
            foreach (var movimento in devolucao.Movimentos.Where(m => m.Quantidade != 0))
            {
                if (!movimentos.ContainsKey(new Chave<int, int?>(movimento.IdItem, movimento.Lote?.Id))) throw new Exception("Movimento de estoque de " + movimento.NomeDoItem + " não encontrado!");
                var movimentoDeEstoque = movimentos[new Chave<int, int?>(movimento.IdItem, movimento.Lote?.Id)];
                var item = this.repositorio.ItensDeEstoque.Consulta(movimento.IdItem);
                if (item == null) throw new Exception("Item de estoque " + movimento.NomeDoItem + " não encontrado!");
                if (!item.GrupoDeEstoque.IdCustoDespesa.HasValue) throw new Exception("Conta de custo/despesa não definida para o grupo " + item.GrupoDeEstoque.Nome + "!");
                // Unlike the withdrawal entry, NumeroDocumento here formats this.Id rather than an
                // id taken from the DTO.
                var lancamentoContabil = new LancamentoContabilBO
                {
                    IdOrigem = movimentoDeEstoque.Id,
                    Origem = "MovimentoDeEstoque",
                    DataReferencia = devolucao.Data,
                    Historico = $"DEVOLUÇÃO DE {movimento.Quantidade:#,##0.####} {movimento.NomeDaUnidade} DE {movimento.NomeDoItem} CFME REQUISIÇÃO NR. {this.Id}",
                    IdAnoAgricola = IdAnoAgricola,
                    IdEmpresa = this.LocalDeArmazenagem.IdEmpresa,
                    NumeroDocumento = this.Id.ToString("#,000"),
                    Repositorio = this.repositorio,
                    Valor = movimentoDeEstoque.Valor
                };
                result.Add(lancamentoContabil);
                if (this.IdCentroDeCusto.HasValue)
                {
                    var partida = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = movimento.IdContaDebito,
                        IdCentroDeCustos = IdCentroDeCusto,
                        IdUnidadeDeNegocios = CentroDeCusto.IdUnidade,
                        ValorCredito = movimentoDeEstoque.Valor
                    };
                    lancamentoContabil.AdicionaPartida(partida);
                }
                else
                {
                    var areaTotal = this.Lavouras.Sum(l => l.Area);
                    if (areaTotal == 0) throw new Exception("Área total das lavouras igual a zero!");
                    foreach (var lavoura in this.Lavouras)
                    {
                        var proporcao = lavoura.Area / areaTotal;
                        var partida = new LancamentoContabilBO.Partida
                        {
                            IdContaContabil = movimento.IdContaDebito,
                            IdCentroDeCustos = lavoura.IdCentroDeCusto,
                            IdUnidadeDeNegocios = lavoura.CentroDeCusto.IdUnidade,
                            Quantidade = decimal.Round(movimentoDeEstoque.Quantidade * proporcao, 2),
                            ValorCredito = decimal.Round(movimentoDeEstoque.Valor * proporcao, 2)
                        };
                        lancamentoContabil.AdicionaPartida(partida);
                    }
                    // Rounding can leave the same gap in cents as in withdrawals. Here
                    // AjustaCreditos receives only the credit partidas, because the stock debit is
                    // added afterwards.
                    lancamentoContabil.AjustaCreditos(lancamentoContabil.Partidas.ToList(), lancamentoContabil.Valor.Value);
                }
                var partidaDeDebito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = item.GrupoDeEstoque.IdContaContabil,
                    ValorDebito = movimentoDeEstoque.Valor
                };
                lancamentoContabil.AdicionaPartida(partidaDeDebito);
                lancamentoContabil.Valida();
            }
            return result;
        }
    }
}
