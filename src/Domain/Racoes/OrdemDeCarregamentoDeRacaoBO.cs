/*
 * Models a load order that carries feed from the feed mill's storage to a farm, and derives from
 * it the stock movements and accounting entries for the delivery. Header setters raise change
 * notifications only when a value really changes. Items are attached through AdicionaItem, so they
 * follow later changes to the order's Id and Repositorio. The expected flow is Atualiza, then
 * RegistraEmbarque, then RegistraEntrega. After that, TransfereEstoque builds paired exit and
 * entry movements, which ContabilizaTransferenciaDeEstoque and ContabilizaReceita turn into
 * entries. RefazLancamentoContabil rebuilds those entries from stored movements. Every stock and
 * accounting method reads DataDeEntrega.Value, so each needs a registered delivery.
 */
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Racoes
{
    /// <summary>
    /// Aggregate root of the load order. It uses the inherited repositorio for every lookup and
    /// hands that repositorio on to each object it loads or creates.
    /// </summary>
    public class OrdemDeCarregamentoDeRacaoBO : BasicBO
    {
        /// <summary>
        /// idGranja is the stored key; granja caches the farm loaded from it and is cleared
        /// whenever the key changes.
        /// </summary>
        private int idGranja;
        private GranjaBO granja;

        /// <summary>
        /// Cache for ItensEntregues, filled on its first read and then returned as is.
        /// </summary>
        private List<ItemEntregue> racoesEntregues;

        /// <summary>
        /// Order lines, each pointing to a stock item. Add lines through AdicionaItem or
        /// AdicionaItens rather than Itens.Add, so the line is linked to this order.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();

        private DateTime dataDeEmissao;
        private int idUsuarioDeEmissao;

        /// <summary>
        /// The embarque fields are null until RegistraEmbarque runs, and DesfazEmbarque sets them
        /// back to null.
        /// </summary>
        private DateTime? dataDeEmbarque;
        private int? idUsuarioDeEmbarque;

        /// <summary>
        /// The entrega fields are null until RegistraEntrega runs; a non-null DataDeEntrega is what
        /// the stock and accounting methods depend on.
        /// </summary>
        private DateTime? dataDeEntrega;
        private int? idUsuarioDeEntrega;

        private string nomeDoMotorista;
        private string placaDoVeiculo;

        private int? idPesagem;

        /// <summary>
        /// Changing the farm raises notifications for both Granja and IdGranja and drops the cached
        /// GranjaBO, so the next read of Granja loads the new farm.
        /// </summary>
        public int IdGranja
        {
            get => idGranja;
            set
            {
                // Returning early on an equal value means setting the same farm again neither
                // raises events nor discards the cached farm.
                if (idGranja == value) return;
                idGranja = value;
                OnPropertyChanged(Propriedades.Granja);
                OnPropertyChanged(Propriedades.IdGranja);
                granja = null;
            }
        }

        public DateTime DataDeEmissao
        {
            get => dataDeEmissao;
            set
            {
                if (dataDeEmissao == value) return;

                dataDeEmissao = value;
                OnPropertyChanged(Propriedades.DataDeEmissao);
            }
        }

        public int IdUsuarioDeEmissao
        {
            get => idUsuarioDeEmissao;
            set
            {
                if (idUsuarioDeEmissao == value) return;
                idUsuarioDeEmissao = value;
                OnPropertyChanged(Propriedades.IdUsuarioDeEmissao);
            }
        }

        public DateTime? DataDeEmbarque
        {
            get => dataDeEmbarque;
            set
            {
                if (dataDeEmbarque == value) return;
                dataDeEmbarque = value;
                OnPropertyChanged(Propriedades.DataDeEmbarque);
            }
        }

        public int? IdUsuarioDeEmbarque
        {
            get => idUsuarioDeEmbarque;
            set
            {
                if (idUsuarioDeEmbarque == value) return;
                idUsuarioDeEmbarque = value;
                OnPropertyChanged(Propriedades.IdUsuarioDeEmbarque);
            }
        }

        public DateTime? DataDeEntrega
        {
            get => dataDeEntrega;
            set
            {
                if (dataDeEntrega == value) return;

                dataDeEntrega = value;
                OnPropertyChanged(Propriedades.DataDeEntrega);
            }
        }

        public int? IdUsuarioDeEntrega
        {
            get => idUsuarioDeEntrega;
            set
            {
                if (idUsuarioDeEntrega == value) return;
                idUsuarioDeEntrega = value;
                OnPropertyChanged(Propriedades.IdUsuarioDeEntrega);
            }
        }

        public string NomeDoMotorista
        {
            get => nomeDoMotorista;
            set
            {
                if (nomeDoMotorista == value) return;
                nomeDoMotorista = value;
                OnPropertyChanged(Propriedades.NomeDoMotorista);
            }
        }

        public string PlacaDoVeiculo
        {
            get => placaDoVeiculo;
            set
            {
                if (placaDoVeiculo == value) return;
                placaDoVeiculo = value;
                OnPropertyChanged(Propriedades.PlacaDoVeiculo);
            }
        }

        public int? IdPesagem
        {
            get => idPesagem;
            set
            {
                if (idPesagem == value) return;
                idPesagem = value;
                OnPropertyChanged(Propriedades.IdPesagem);
            }
        }

        /// <summary>
        /// Loads the farm on first access and keeps it until IdGranja changes. It throws if the id
        /// matches no farm. A repository is assigned only when the loaded farm has none.
        /// </summary>
        public GranjaBO Granja
        {
            get
            {
                if (granja != null) return granja;
                granja = repositorio.Granjas.ConsultaGranja(idGranja);
                if (granja == null) throw new Exception("Granja não encontrada!");
                granja.Repositorio = granja.Repositorio ?? this.repositorio;
                return granja;
            }
        }

        /// <summary>
        /// Merges the lines into one entry per stock item by summing quantities. For example, lines
        /// (A, 100), (B, 50) and (A, 30) give A = 130 and B = 50. The result is built once, passed
        /// to repositorio.Associa and kept in racoesEntregues.
        /// </summary>
        public List<ItemEntregue> ItensEntregues
        {
            get
            {
                if (racoesEntregues != null) return racoesEntregues;
                var query =
                   from item in this.Itens
                   group item by item.IdItemDeEstoque into grupo
                   select new ItemEntregue
                   {
                       IdItemDeEstoque = grupo.Key,
                       Quantidade = grupo.Sum(i => i.Quantidade)
                   };
                racoesEntregues = query.ToList();
                repositorio.Associa(racoesEntregues);
                return racoesEntregues;
            }
        }

        /// <summary>
        /// Sets the line's IdOrdem and repository from this order and subscribes its OrdemChanged
        /// handler. When the order later raises PropertyChanged for Id or Repositorio, the line
        /// copies the new value.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            this.Itens.Add(item);
            item.IdOrdem = this.Id;
            item.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(item.OrdemChanged);
        }

        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
            {
                AdicionaItem(item);
            }
        }

        /// <summary>
        /// Copies every header field from the DTO through the setters, so notifications fire only
        /// for values that differ. It then rebuilds Itens from the DTO lines, matching them to
        /// current lines by Id.
        /// </summary>
        public void Atualiza(OrdemDeCarregamentoDeRacaoDTO ordemDTO)
        {
            this.DataDeEmbarque = ordemDTO.DataDeEmbarque;
            this.DataDeEmissao = ordemDTO.DataDeEmissao;
            this.DataDeEntrega = ordemDTO.DataDeEntrega;
            this.IdGranja = ordemDTO.IdGranja;
            this.IdPesagem = ordemDTO.IdPesagem;
            this.IdUsuarioDeEmbarque = ordemDTO.IdUsuarioDeEmbarque;
            this.IdUsuarioDeEmissao = ordemDTO.IdUsuarioDeEmissao;
            this.IdUsuarioDeEntrega = ordemDTO.IdUsuarioDeEntrega;
            this.NomeDoMotorista = ordemDTO.NomeDoMotorista;
            this.PlacaDoVeiculo = ordemDTO.PlacaDoVeiculo;
            this.TimeStamp = ordemDTO.TimeStamp;

            // The lookup is built before Itens.Clear so that current line objects can be reused.
            // ToDictionary throws if two current lines share an Id.
            var itensExistentes = Itens.ToDictionary(i => i.Id);

            // Any current line whose Id is absent from the DTO is left out of the rebuilt list.
            Itens.Clear();
            foreach (var itemDTO in ordemDTO.Itens)
            {
                // A DTO line with an unknown Id becomes a new Item built from the DTO. A known Id
                // reuses the existing object, keeping its batch, order-item, quantity and
                // stock-item values; only box and seal numbers are refreshed from the DTO.
                var item = !itensExistentes.ContainsKey(itemDTO.Id)
                    ? new Item
                    {
                        IdBatelada = itemDTO.IdBatelada,
                        IdItemDePedido = itemDTO.IdItemDePedido,
                        IdOrdem = itemDTO.IdOrdem,
                        Quantidade = itemDTO.Quantidade
                    }
                    : itensExistentes[itemDTO.Id];

                item.NumeroDaCaixa = itemDTO.NumeroDaCaixa;
                item.NumeroDoLacre = itemDTO.NumeroDoLacre;
                this.AdicionaItem(item);
            }
        }

        /// <summary>
        /// Can be recorded only once and throws if a shipping date already exists. The shipping
        /// user is always the session user, not a value from the DTO.
        /// </summary>
        public void RegistraEmbarque(EmbarqueDeRacaoDTO embarque)
        {
            if(this.DataDeEmbarque.HasValue) throw new Exception("Embarque já registrado!");
            this.DataDeEmbarque = embarque.DataDeEmbarque;
            this.IdPesagem = embarque.IdPesagem;
            this.NomeDoMotorista = embarque.NomeDoMotorista;
            this.PlacaDoVeiculo = embarque.PlacaDoVeiculo;
            this.IdUsuarioDeEmbarque = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id;
        }

        /// <summary>
        /// The checks run in order: delivery not yet recorded, shipping already recorded, delivery
        /// date not before shipping date. Only calendar dates are compared, so shipping at 15:00
        /// and delivery at 08:00 on the same day is accepted.
        /// </summary>
        public void RegistraEntrega(EntregaDeRacaoDTO entrega)
        {
            if (this.DataDeEntrega.HasValue) throw new Exception("A entrega já foi registrada!");
            if(!this.DataDeEmbarque.HasValue) throw new Exception("Embarque ainda não registrado!");
            if(entrega.DataDeEntrega.Date < this.DataDeEmbarque.Value.Date) throw new Exception("Data de entrega inferior à data de embarque!");
            this.DataDeEntrega = entrega.DataDeEntrega;
            this.IdUsuarioDeEntrega = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id;
        }

        /// <summary>
        /// Builds, for each stock item in ItensEntregues, an exit from the feed storage location
        /// followed by an entry into the farm's location. The list alternates SAIDA and ENTRADA,
        /// and the method only builds and returns it.
        /// </summary>
        public List<MovimentoDeEstoqueBO> TransfereEstoque()
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();
            // A parameter value of 0 is taken to mean the storage location is not configured.
            var idLocalDeArmazenagem = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("RACOES_ID_LOCAL_DE_ARMAZENAGEM");
            if(idLocalDeArmazenagem == 0) throw new Exception("Local de armazenagem de rações e matérias primas não parametrizado!");
            var localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(idLocalDeArmazenagem);
            if(localDeArmazenagem == null) throw new Exception("Local de armazenagem de rações e matérias primas não encontrado!");
            localDeArmazenagem.Repositorio = this.repositorio;
            var usuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao();
            foreach (var itemEntregue in ItensEntregues)
            {
                // Two balances are read: the current one, which supplies the average cost, and the
                // one as of the delivery date, used to test whether the delivery uses up the stock
                // held on that date.
                var saldoAtual = repositorio.SaldosDeEstoque.ConsultaSaldoAtual(localDeArmazenagem.Id, itemEntregue.IdItemDeEstoque);
                var saldoNoDiaDaEntrega = repositorio.SaldosDeEstoque.ConsultaSaldo(localDeArmazenagem.Id, itemEntregue.IdItemDeEstoque, null, this.DataDeEntrega.Value);
                // If the delivered quantity equals the whole balance on the delivery date, the
                // exit takes that balance's value, so no rounding residue is left behind.
                // Otherwise it is quantity times current average cost, rounded to 2 places. For
                // example, 1000 kg at 1.2345 gives 1234.50.
                var saida = new MovimentoDeEstoqueBO
                {
                    IdItem = itemEntregue.IdItemDeEstoque,
                    IdLocal = localDeArmazenagem.Id,
                    IdUsuario = usuario.Id,
                    DataEHora = DateTime.Now,
                    Natureza = "SAIDA",
                    NumeroDocumento = $"Ordem {this.Id}",
                    DataReferencia = DataDeEntrega.Value,
                    Quantidade = itemEntregue.Quantidade,
                    NumeroDeVolumes = 1,
                    Valor = itemEntregue.Quantidade == saldoNoDiaDaEntrega.Quantidade
                        ? saldoNoDiaDaEntrega.Valor
                        : Math.Round(itemEntregue.Quantidade * saldoAtual.CustoMedio, 2),
                    CustoMedio = saldoAtual.CustoMedio,
                    Historico = $"Entrega de {itemEntregue.Quantidade} Kg de {itemEntregue.ItemDeEstoque.Nome} em {this.DataDeEntrega.Value:dd/MM/yyyy}",
                    Origem = "OrdemDeCarregamentoDeRacao",
                    IdOrigem = this.Id,
                    IdUnidadeDeVolume = itemEntregue.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeMedida = itemEntregue.ItemDeEstoque.Unidade.IdUnidadeBasica ?? itemEntregue.ItemDeEstoque.IdUnidade,
                    Multiplo = itemEntregue.ItemDeEstoque.Unidade.Multiplo,
                    Repositorio = repositorio
                };
                // The exit is checked against the storage balance by Valida before it is kept; the
                // matching entry is not passed to Valida.
                repositorio.SaldosDeEstoque.Valida(saida);
                movimentos.Add(saida);
                // Reading Granja.IdLocalDeArmazenagem.Value throws if the farm has no storage
                // location. The entry copies the exit's Valor, so both sides of each pair carry
                // the same amount.
                var entrada = new MovimentoDeEstoqueBO
                {
                    IdItem = itemEntregue.IdItemDeEstoque,
                    IdLocal = this.Granja.IdLocalDeArmazenagem.Value,
                    IdUsuario = usuario.Id,
                    DataEHora = DateTime.Now,
                    Natureza = "ENTRADA",
                    NumeroDocumento = $"Ordem {this.Id}",
                    DataReferencia = DataDeEntrega.Value,
                    Quantidade = itemEntregue.Quantidade,
                    NumeroDeVolumes = 1,
                    CustoMedio = saldoAtual.CustoMedio,
                    Valor = saida.Valor,
                    Historico = $"Entrega de {itemEntregue.Quantidade} Kg de {itemEntregue.ItemDeEstoque.Nome} em {this.DataDeEntrega.Value:dd/MM/yyyy}",
                    Origem = "OrdemDeCarregamentoDeRacao",
                    IdOrigem = this.Id,
                    IdUnidadeDeVolume = itemEntregue.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeMedida = itemEntregue.ItemDeEstoque.Unidade.IdUnidadeBasica ?? itemEntregue.ItemDeEstoque.IdUnidade,
                    Multiplo = itemEntregue.ItemDeEstoque.Unidade.Multiplo,
                    Repositorio = repositorio
                };
                movimentos.Add(entrada);
            }
            return movimentos;
        }

        /// <summary>
        /// Builds one entry that credits each SAIDA to the account of its item's stock group and
        /// debits each ENTRADA to the configured farm feed stock account. Because each entry's
        /// value matches its exit's, total debits equal total credits before Valida runs.
        /// </summary>
        public LancamentoContabilBO ContabilizaTransferenciaDeEstoque(List<MovimentoDeEstoqueBO> movimentosDeEstoque)
        {
            var idEmpresa = this.repositorio.ParametrosDeSistema.ValorDeParametroAsInt("RACOES_ID_EMPRESA");
            if(idEmpresa == 0) throw new Exception("Empresa responsável pela fábrica de rações não parametrizada!");
            var empresa = this.repositorio.Empresas.ConsultaEmpresa(idEmpresa);
            if (empresa == null) throw new Exception("Empresa responsável pela fábrica de rações não encontrada!");
            empresa.Repositorio = empresa.Repositorio ?? repositorio;
            // The agricultural year is looked up from the delivery date; if no year covers that
            // date, the method throws.
            var anoAgricola = this.repositorio.AnosAgricolas.ConsultaAno(this.DataDeEntrega.Value);
            if (anoAgricola == null) throw new Exception("Ano não cadastrado!");
            anoAgricola.Repositorio = this.repositorio;
            var contaContabilDeRacoes = repositorio.ContasContabeis.ConsultaContaParametrizada("RACOES_CONTA_ESTOQUE_GRANJA");
            if(contaContabilDeRacoes == null) throw new Exception("Conta contábil de estoque de rações nas granjas não encontrada!");
            contaContabilDeRacoes.Repositorio = this.repositorio;
            var movimentosDeSaida = movimentosDeEstoque.Where(m => m.Natureza == "SAIDA").ToList();
            var movimentosDeEntrada = movimentosDeEstoque.Where(m => m.Natureza == "ENTRADA").ToList();
            var lancamento = new LancamentoContabilBO
            {
                IdEmpresa = empresa.Id,
                IdAnoAgricola = anoAgricola.Id,
                DataReferencia = this.DataDeEntrega.Value,
                Historico = $"Entrega de {this.Itens.Sum(i => i.Quantidade):#,###.##} Kg de rações e/ou concentrados a {this.Granja.Nome} cfme especificado na ordem de carregamento",
                Valor = movimentosDeSaida.Sum(m => m.Valor),
                NumeroDocumento = $"Ordem de carregamento {this.Id}",
                Origem = "OrdemDeCarregamentoDeRacao",
                IdOrigem = this.Id,
                Repositorio = repositorio
            };
            foreach (var saida in movimentosDeSaida)
            {
                var partida = new LancamentoContabilBO.Partida
                {
                    IdLancamento = lancamento.Id,
                    IdContaContabil = saida.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    ValorCredito = saida.Valor,
                    Quantidade = saida.Quantidade
                };
                lancamento.AdicionaPartida(partida);
            }
            foreach (var entrada in movimentosDeEntrada)
            {
                var partida = new LancamentoContabilBO.Partida
                {
                    IdLancamento = lancamento.Id,
                    IdContaContabil = contaContabilDeRacoes.Id,
                    ValorDebito = entrada.Valor,
                    Quantidade = entrada.Quantidade
                };
                lancamento.AdicionaPartida(partida);
            }
            lancamento.Valida();
            return lancamento;
        }

        /// <summary>
        /// Books the feed mill's revenue at cost against the factory business unit. It debits the
        /// CMV account and credits the revenue account, each by the sum of the exit values. For
        /// example, exits of 1234.50 and 800.00 give a debit and a credit of 2034.50 each.
        /// </summary>
        public LancamentoContabilBO ContabilizaReceita(List<MovimentoDeEstoqueBO> movimentosDeEstoque)
        {
            var idEmpresa = this.repositorio.ParametrosDeSistema.ValorDeParametroAsInt("RACOES_ID_EMPRESA");
            if(idEmpresa == 0) throw new Exception("Empresa responsável pela fábrica de rações não parametrizada!");
            var empresa = this.repositorio.Empresas.ConsultaEmpresa(idEmpresa);
            if (empresa == null) throw new Exception("Empresa responsável pela fábrica de rações não encontrada!");
            empresa.Repositorio = empresa.Repositorio ?? repositorio;
            var anoAgricola = this.repositorio.AnosAgricolas.ConsultaAno(this.DataDeEntrega.Value);
            if (anoAgricola == null) throw new Exception("Ano não cadastrado!");
            anoAgricola.Repositorio = this.repositorio;
            var contaContabilReceita = this.repositorio.ContasContabeis.ConsultaContaParametrizada("RACOES_CONTA_RECEITA_FABRICA");
            if(contaContabilReceita == null) throw new Exception("Conta contábil de receitas da fábrica de rações não encontrada!");
            var contaContabilDeCMV = this.repositorio.ContasContabeis.ConsultaContaParametrizada("RACOES_CONTA_CMV_FABRICA");
            if(contaContabilDeCMV == null) throw new Exception("Conta contábil de CMV da fábrica de rações não encontrada!");
            // Like the other parameters, a business unit id of 0 means not configured; this check
            // runs before the unit is looked up.
            var idDaFabrica = this.repositorio.ParametrosDeSistema.ValorDeParametroAsInt("RACOES_ID_UNIDADE_DE_NEGOCIO_FABRICA");
            if(idDaFabrica == 0) throw new Exception("Unidade de negócios da fábrica de rações não parametrizada!");
            var unidadeDeNegocioDaFabrica = this.repositorio.UnidadesDeNegocio.ConsultaUnidade(idDaFabrica);
            if(unidadeDeNegocioDaFabrica == null) throw new Exception("Unidade de negócios da fábrica de rações não encontrada!");
            var movimentosDeSaida = movimentosDeEstoque.Where(m => m.Natureza == "SAIDA").ToList();
            var cmv = movimentosDeSaida.Sum(m => m.Valor);
            // Volume is the summed exit quantity; it is used in the description and on both
            // postings.
            var volume = movimentosDeSaida.Sum(m => m.Quantidade);
            var lancamento = new LancamentoContabilBO
            {
                IdEmpresa = empresa.Id,
                IdAnoAgricola = anoAgricola.Id,
                DataReferencia = this.DataDeEntrega.Value,
                Historico = $"Receita ref. {volume:#,###.##} Kg de rações e/ou concentrados entregues a {this.Granja.Nome} cfme especificado na ordem de carregamento",
                Valor = cmv,
                NumeroDocumento = $"Ordem de carregamento {this.Id}",
                Origem = "OrdemDeCarregamentoDeRacao",
                IdOrigem = this.Id,
                Repositorio = repositorio
            };
            var partidaDeDebito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = contaContabilDeCMV.Id,
                IdUnidadeDeNegocios = unidadeDeNegocioDaFabrica.Id,
                ValorDebito = cmv,
                Quantidade = volume
            };
            lancamento.AdicionaPartida(partidaDeDebito);
            var partidaDeCredito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = contaContabilReceita.Id,
                IdUnidadeDeNegocios = unidadeDeNegocioDaFabrica.Id,
                ValorCredito = cmv,
                Quantidade = volume
            };
            lancamento.AdicionaPartida(partidaDeCredito);
            lancamento.Valida();
            return lancamento;
        }

        /// <summary>
        /// Rebuilds the accounting for this order from its stored stock movements. It first removes
        /// any existing entry for this origin and id, after ValidaAnoAgricola runs on it. It then
        /// creates the transfer and revenue entries and appends both to the caller's list.
        /// </summary>
        public void RefazLancamentoContabil(List<LancamentoContabilBO> lancamentosContabeis)
        {
            var lancamento = repositorio.LancamentosContabeis.Consulta("OrdemDeCarregamentoDeRacao", this.Id);
            if (lancamento != null)
            {
                lancamento.Repositorio = repositorio;
                lancamento.ValidaAnoAgricola();
                repositorio.LancamentosContabeis.Exclui("OrdemDeCarregamentoDeRacao", this.Id);
                // The deletion is submitted at once, before the movements are read and the new
                // entries are built.
                repositorio.SubmitChanges();
            }
            var movimentos = repositorio.MovimentosDeEstoque.ListaMovimentos("OrdemDeCarregamentoDeRacao", this.Id);
            // If there are no stored movements, the method throws instead of building entries with
            // nothing in them.
            if (!movimentos.Any()) throw new Exception($"Os movimentos de estoque referentes à ordem de carregamento número {Id} não foram encontrados para reprocessamento!");
            repositorio.Associa(movimentos);
            // Exits and entries are paired by position after sorting each by Id. For example,
            // exits 10 and 12 with entries 11 and 13 pair 10 with 11 and 12 with 13. Each entry
            // then takes its exit's cost and value, so the transfer entry balances.
            var saidas = movimentos.Where(m => m.Natureza == "SAIDA").OrderBy(m => m.Id).ToList();
            var entradas = movimentos.Where(m => m.Natureza == "ENTRADA").OrderBy(m => m.Id).ToList();
            for (var i = 0; i < saidas.Count; i++)
            {
                entradas[i].CustoMedio = saidas[i].CustoMedio;
                entradas[i].Valor = saidas[i].Valor;
            }
            lancamentosContabeis.Add(ContabilizaTransferenciaDeEstoque(movimentos));
            lancamentosContabeis.Add(ContabilizaReceita(movimentos));
        }

        /// <summary>
        /// Undoing shipping requires a recorded shipping and no recorded delivery, so the two steps
        /// are undone in reverse order. Driver name and plate are kept.
        /// </summary>
        public void DesfazEmbarque()
        {
            if (!DataDeEmbarque.HasValue) throw new Exception("Embarque ainda não registrado!");
            if (DataDeEntrega.HasValue) throw new Exception("Para desfazer o embarque, é necessário primeiro desfazer a entrega!");

            DataDeEmbarque = null;
            IdUsuarioDeEmbarque = null;
            IdPesagem = null;
        }

        /// <summary>
        /// Clears only the delivery date and user. The shipping data stays, so RegistraEntrega can
        /// be called again.
        /// </summary>
        public void DesfazEntrega()
        {
            if (!DataDeEntrega.HasValue) throw new Exception("Entrega ainda não registrada!");

            DataDeEntrega = null;
            IdUsuarioDeEntrega = null;
        }

        /// <summary>
        /// One order line. It raises change notifications like the order does and follows the
        /// order's Id and Repositorio through OrdemChanged.
        /// </summary>
        public class Item : BasicBO
        {
            private int idOrdem;
            private int idItemDePedido;
            private decimal quantidade;
            private int? idBatelada;
            private int? numeroDaCaixa;
            private string numeroDoLacre;
            private int idItemDeEstoque;

            public int IdOrdem
            {
                get => idOrdem;
                set
                {
                    if (idOrdem == value) return;
                    idOrdem = value;
                    OnPropertyChanged(Propriedades.IdOrdem);
                }
            }

            public int IdItemDePedido
            {
                get => idItemDePedido;
                set
                {
                    if (idItemDePedido == value) return;
                    idItemDePedido = value;
                    OnPropertyChanged(Propriedades.IdItemDePedido);
                }
            }

            public decimal Quantidade
            {
                get => quantidade;
                set
                {
                    if (quantidade == value) return;
                    quantidade = value;
                    OnPropertyChanged(Propriedades.Quantidade);
                }
            }

            public int? IdBatelada
            {
                get => idBatelada;
                set
                {
                    if (idBatelada == value) return;
                    idBatelada = value;
                    OnPropertyChanged(Propriedades.IdBatelada);
                }
            }

            public int? NumeroDaCaixa
            {
                get => numeroDaCaixa;
                set
                {
                    if (numeroDaCaixa == value) return;
                    numeroDaCaixa = value;
                    OnPropertyChanged(Propriedades.NumeroDaCaixa);
                }
            }

            public string NumeroDoLacre
            {
                get => numeroDoLacre;
                set
                {
                    if (numeroDoLacre == value) return;
                    numeroDoLacre = value;
                    OnPropertyChanged(Propriedades.NumeroDoLacre);
                }
            }

            public int IdItemDeEstoque
            {
                get => idItemDeEstoque;
                set
                {
                    if (idItemDeEstoque == value) return;
                    idItemDeEstoque = value;
                    OnPropertyChanged(Propriedades.IdItemDeEstoque);
                }
            }

            /// <summary>
            /// Handler subscribed by AdicionaItem. The sender is cast to the order type, and only
            /// the Id and Repositorio notifications are acted on; others are ignored.
            /// </summary>
            public void OrdemChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdOrdem = (sender as OrdemDeCarregamentoDeRacaoBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as OrdemDeCarregamentoDeRacaoBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Per-stock-item total produced by ItensEntregues, with the stock item itself loaded
        /// lazily.
        /// </summary>
        public class ItemEntregue : BasicBO
        {
            private ItemDeEstoqueBO itemDeEstoque;
            private int idItemDeEstoque;
            private decimal quantidade;

            /// <summary>
            /// Changing the id also raises a notification for ItemDeEstoque, since the item that
            /// property returns depends on this id.
            /// </summary>
            public int IdItemDeEstoque
            {
                get => idItemDeEstoque;
                set
                {
                    if (idItemDeEstoque == value) return;
                    idItemDeEstoque = value;
                    OnPropertyChanged(Propriedades.ItemDeEstoque);
                    OnPropertyChanged(Propriedades.IdItemDeEstoque);
                }
            }

            public decimal Quantidade
            {
                get => quantidade;
                set
                {
                    if (quantidade == value) return;
                    quantidade = value;
                    OnPropertyChanged(Propriedades.Quantidade);
                }
            }

            /// <summary>
            /// Loads the stock item on first access through the inherited repositorio and throws if
            /// it does not exist. TransfereEstoque reads its name and units from here.
            /// </summary>
            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (itemDeEstoque != null) return itemDeEstoque;
                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(IdItemDeEstoque);
                    if (itemDeEstoque == null) throw new Exception("Item de estoque não encontrado!");
                    itemDeEstoque.Repositorio = repositorio;
                    return itemDeEstoque;
                }
            }
        }
    }
}
