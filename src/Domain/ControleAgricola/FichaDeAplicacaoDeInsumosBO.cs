/*
 * Holds a FichaDeAplicacaoDeInsumosBO header (ano agrícola, fazenda, local de armazenagem, date,
 * author) with its list of Aplicacao children, and turns those children into stock withdrawals and
 * accounting entries. Children are attached through AdicionaAplicacao, which subscribes them to
 * PropertyChanged, and detached through the removal methods, which unsubscribe them. Atualiza
 * rebuilds the children from a DTO, reusing existing objects matched by Id. The stock methods add,
 * move or remove a FichaDeEstoqueBO.Item tagged with Origem "AplicacaoDeInsumos" and IdOrigem
 * equal to the Aplicacao Id, call Recalcula and copy the item's ValorMovimento into ValorTotal.
 * Contabiliza reads those values, so an Aplicacao whose ValorTotal was never set by a stock method
 * yields no entry.
 */
namespace Domain.ControleAgricola
{
    using Domain.ContabilidadeGerencial;
    using Domain.Estoques;
    using Domain.Evento;
    using Domain.PlanejamentoAgricola;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Usuario = Domain.Administracao.UsuarioBO;

    public partial class FichaDeAplicacaoDeInsumosBO : BasicBO
    {
        private int idAnoAgricola;
        /// <summary>
        /// Cache for AnoAgricola: null until it is first read, and reset by the IdAnoAgricola
        /// setter.
        /// </summary>
        private AnoAgricolaBO anoAgricola;
        private int idFazenda;
        private int idLocalDeArmazenagem;
        private DateTime dataDaAplicacao;
        private string nomeDoAutor;
        private DateTime? dataAtualizacao;

        public int IdAnoAgricola
        {
            get
            {
                return this.idAnoAgricola;
            }

            set
            {
                if (this.idAnoAgricola != value)
                {
                    this.idAnoAgricola = value;
                    this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.AnoAgricola);
                    this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.IdAnoAgricola);
                    // The cache is cleared after both notifications, so a handler that reads
                    // AnoAgricola while they are raised still receives the object cached for the
                    // previous id.
                    this.anoAgricola = null;
                }
            }
        }

        public int IdFazenda
        {
            get
            {
                return this.idFazenda;
            }

            set
            {
                if (this.idFazenda != value)
                {
                    this.idFazenda = value;
                    this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.IdFazenda);
                }
            }
        }

        public int IdLocalDeArmazenagem
        {
            get
            {
                return this.idLocalDeArmazenagem;
            }

            set
            {
                if (this.idLocalDeArmazenagem != value)
                {
                    this.idLocalDeArmazenagem = value;
                    this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.IdLocalDeArmazenagem);
                }
            }
        }

        public DateTime DataDaAplicacao
        {
            get
            {
                return this.dataDaAplicacao;
            }

            set
            {
                if (!DateTime.Equals(this.dataDaAplicacao, value))
                {
                    this.dataDaAplicacao = value;
                    this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.DataDaAplicacao);
                }
            }
        }

        public string NomeDoAutor
        {
            get
            {
                return this.nomeDoAutor;
            }
            set
            {
                // The comparison is ordinal: changing "abc" to "ABC" counts as a change, while
                // null to null does not.
                if (!string.Equals(this.nomeDoAutor, value, StringComparison.Ordinal))
                {
                    this.nomeDoAutor = value;
                    this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.NomeDoAutor);
                }
            }
        }

        public DateTime? DataAtualizacao
        {
            get
            {
                return this.dataAtualizacao;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and a null against any date as
                // different, so clearing a date that was set notifies once.
                if (!Nullable.Equals(this.dataAtualizacao, value))
                {
                    this.dataAtualizacao = value;
                    this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.DataAtualizacao);
                }
            }
        }

        public List<int> IdsItensDeEstoque
        {
            get
            {
                if (this.Aplicacoes != null)
                {
                    // Returns the distinct ids of the stock items used; for example, 7, 7 and 9
                    // give 7 and 9. With no Aplicacao the list is empty.
                    return this.Aplicacoes.Select(a => a.IdItemDeEstoque).Distinct().ToList();
                }

                return new List<int>();
            }
        }

        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (this.anoAgricola != null)
                {
                    return this.anoAgricola;
                }

                // Loaded through the repositorio on first read. A missing year throws, and the
                // repositorio is handed to the loaded object for its own lookups.
                this.anoAgricola = this.repositorio.AnosAgricolas.ConsultaAno(this.idAnoAgricola);

                if (this.anoAgricola == null)
                {
                    throw new Exception("Ano agrícola não encontrado!");
                }

                this.anoAgricola.Repositorio = this.repositorio;

                return this.anoAgricola;
            }
        }

        /// <summary>
        /// Adding to or removing from this list directly skips the PropertyChanged subscription
        /// that AdicionaAplicacao and the removal methods keep paired with membership.
        /// </summary>
        public List<Aplicacao> Aplicacoes { get; } = new List<Aplicacao>();

        public void AdicionaAplicacao(Aplicacao aplicacao)
        {
            // IdFicha is copied now because FichaChanged only reacts to later changes. If the
            // ficha's Id is 0 at this point, the child gets 0 and is updated when Id changes.
            aplicacao.IdFicha = this.Id;
            this.Aplicacoes.Add(aplicacao);
            aplicacao.Repositorio = this.repositorio;
            // Adding the same instance twice lists it twice and subscribes its handler twice.
            this.PropertyChanged += aplicacao.FichaChanged;
        }

        public void AdicionaAplicacoes(IEnumerable<Aplicacao> aplicacoes)
        {
            foreach (var aplicacao in aplicacoes)
            {
                this.AdicionaAplicacao(aplicacao);
            }
        }

        public void RemoveAplicacao(Guid uidAplicacao)
        {
            // Looks up by Uid, not Id; an unknown Uid leaves the list unchanged.
            var aplicacao = this.Aplicacoes.FirstOrDefault(a => a.Uid == uidAplicacao);

            if (aplicacao != null)
            {
                this.RemoveAplicacao(aplicacao);
            }
        }

        public void RemoveAplicacao(Aplicacao aplicacao)
        {
            // Unsubscribing stops a removed Aplicacao from still receiving the ficha's Id and
            // Repositorio changes. List.Remove drops only the first occurrence.
            this.PropertyChanged -= aplicacao.FichaChanged;
            this.Aplicacoes.Remove(aplicacao);
        }

        public void RemoveAplicacoes()
        {
            // Calling Clear alone would leave every handler attached, so each one is unsubscribed
            // first.
            foreach (var aplicacao in this.Aplicacoes)
            {
                this.PropertyChanged -= aplicacao.FichaChanged;
            }

            this.Aplicacoes.Clear();
        }

        public void Atualiza(DataTransfer.DTO.FichaDeAplicacaoDeInsumosDTO fichaDTO)
        {
            this.DataAtualizacao = fichaDTO.DataAtualizacao;
            this.DataDaAplicacao = fichaDTO.DataDaAplicacao;
            this.IdAnoAgricola = fichaDTO.IdAnoAgricola;
            this.IdFazenda = fichaDTO.IdFazenda;
            this.IdLocalDeArmazenagem = fichaDTO.IdLocalDeArmazenagem;
            this.NomeDoAutor = fichaDTO.NomeDoAutor;
            this.TimeStamp = fichaDTO.TimeStamp;

            // Existing children are indexed by Id before the list is cleared. Two children with
            // the same Id make ToDictionary throw before any child is removed, though the header
            // fields above are already updated.
            var aplicacoesAnteriores = this.Aplicacoes.ToDictionary(a => a.Id);

            //// Primeiro remove as aplicacoes da ficha
            this.RemoveAplicacoes();

            // A DTO entry whose Id matches a previous child reuses that object, keeping its Uid
            // and ValorTotal. Any other entry gets a new Aplicacao with a fresh Uid and ValorTotal
            // 0. Previous children missing from the DTO are dropped. Example: with previous Ids 3
            // and 4 and DTO Ids 3 and 5, child 3 is reused, child 4 is dropped, and a new object
            // is created for the entry with Id 5.
            foreach (var aplicacaoDTO in fichaDTO.Aplicacoes)
            {
                var aplicacao = !aplicacoesAnteriores.ContainsKey(aplicacaoDTO.Id) ?
                    new Aplicacao() { Uid = Guid.NewGuid() } :
                    aplicacoesAnteriores[aplicacaoDTO.Id];

                aplicacao.Area = aplicacaoDTO.Area;
                aplicacao.Dose = aplicacaoDTO.Dose;
                // The DTO's IdFicha is overwritten by AdicionaAplicacao below, which sets IdFicha
                // to this ficha's Id.
                aplicacao.IdFicha = aplicacaoDTO.IdFicha;
                aplicacao.IdItemDeEstoque = aplicacaoDTO.IdItemDeEstoque;
                aplicacao.IdLavoura = aplicacaoDTO.IdLavoura;
                aplicacao.QuantidadeTotal = aplicacaoDTO.QuantidadeTotal;
                aplicacao.TimeStamp = aplicacaoDTO.TimeStamp;

                this.AdicionaAplicacao(aplicacao);
            }
        }

        /// <summary>
        /// Método para baixa dos itens das fichas de estoques que estão na ficha de aplicação.
        /// Esse método atualiza o atributo ValorTotal de cada aplicação. 
        /// </summary>
        public List<EventoBO> BaixaEstoques(IEnumerable<FichaDeEstoqueBO> fichasDeEstoque)
        {
            // The session user's Id is written to every stock item created below.
            Usuario usuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao();
            // Expects one FichaDeEstoqueBO per stock item id; two with the same IdItemDeEstoque
            // make ToDictionary throw. Several Aplicacao with the same item all add their items to
            // that one ficha.
            Dictionary<int, FichaDeEstoqueBO> fichasDeEstoquesDictionary = fichasDeEstoque.ToDictionary(f => f.IdItemDeEstoque);

            ////Cria os objetos FichaDeEstoqueBO.Item
            foreach (Aplicacao aplicacao in this.Aplicacoes)
            {
                // A missing ficha throws at that Aplicacao, but items already added to the fichas
                // of earlier ones stay in their Itens lists.
                if (!fichasDeEstoquesDictionary.ContainsKey(aplicacao.IdItemDeEstoque))
                {
                    throw new Exception(string.Format("Ficha de estoque do produto {0} não encontrada!", aplicacao.IdItemDeEstoque));
                }

                FichaDeEstoqueBO fichaDeEstoque = fichasDeEstoquesDictionary[aplicacao.IdItemDeEstoque];

                // Natureza "SAIDA" with Multiplo and NumeroDeVolumes of 1 records QuantidadeTotal
                // as a single withdrawal in the item's own unit. Building Historico reads Lavoura
                // and AnoAgricola, which may load them and throw if they are not found. IdOrigem
                // equal to aplicacao.Id is the key used later to find this item again.
                var item = new FichaDeEstoqueBO.Item()
                {
                    DataEHora = DateTime.Now,
                    DataReferencia = this.DataDaAplicacao,
                    Historico = "APLICAÇÃO NA LAVOURA " + aplicacao.Lavoura.Descricao + " SAFRA " + this.AnoAgricola.AnoFormatado,
                    IdItemDeEstoque = aplicacao.IdItemDeEstoque,
                    IdOrigem = aplicacao.Id,
                    IdUnidadeDeMedida = fichaDeEstoque.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = fichaDeEstoque.ItemDeEstoque.IdUnidade,
                    IdUsuario = usuario.Id,
                    Multiplo = 1.0M,
                    Natureza = "SAIDA",
                    NumeroDeVolumes = 1.0M,
                    NumeroDocumento = string.Format("Ficha {0}", this.Id),
                    Origem = "AplicacaoDeInsumos",
                    QuantidadeMovimento = aplicacao.QuantidadeTotal,
                    Repositorio = this.repositorio
                };

                fichaDeEstoque.Itens.Add(item);
            }

            //// Recalcula saldo das fichas de estoques 
            StringBuilder erros = new StringBuilder();
            List<EventoBO> eventos = new List<EventoBO>();
            // Each FichaDeEstoqueBO is recalculated once, even when several Aplicacao added items
            // to it. Failures are collected so every ficha is tried, and their messages are thrown
            // together, one per line.
            foreach (FichaDeEstoqueBO fichaDeEstoque in fichasDeEstoquesDictionary.Values)
            {
                try
                {
                    var eventosFicha = fichaDeEstoque.Recalcula();

                    if (eventosFicha.Any())
                    {
                        eventos.AddRange(eventosFicha);
                    }
                }
                catch (Exception e)
                {
                    erros.AppendLine(e.Message);
                }
            }

            // On any failure no ValorTotal is updated, while the items added above remain in the
            // fichas.
            if (erros.Length > 0)
            {
                throw new Exception(erros.ToString());
            }

            //// atualiza o valor total de cada aplicacao
            foreach (var aplicacao in this.Aplicacoes)
            {
                // The item is found again by Origem and IdOrigem. For example, an Aplicacao with
                // Id 12 on item 7 reads the entry with IdOrigem 12 in the ficha of item 7, and
                // that entry's ValorMovimento after recalculation becomes ValorTotal.
                var item = fichasDeEstoquesDictionary[aplicacao.IdItemDeEstoque].Itens.FirstOrDefault(i => i.Origem == "AplicacaoDeInsumos" && i.IdOrigem == aplicacao.Id);

                if (item == null)
                {
                    throw new Exception("Movimento de estoque não encontrado!");
                }

                aplicacao.ValorTotal = item.ValorMovimento;
            }

            return eventos;
        }

        /// <summary>
        /// Baixa em estoque de uma aplicação
        /// </summary>
        /// <param name="fichaDeEstoque">ficha de estoque correspondente a aplicação.</param>
        /// <param name="aplicacao">aplicação a ser baixada</param>
        public List<EventoBO> BaixaEstoque(FichaDeEstoqueBO fichaDeEstoque, Aplicacao aplicacao)
        {
            // Single-Aplicacao form of BaixaEstoques: the caller supplies the matching
            // FichaDeEstoqueBO, and only that ficha is recalculated.
            Usuario usuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao();

            //// Cria o objeto FichaDeEstoqueBO.Item
            var item = new FichaDeEstoqueBO.Item()
            {
                DataEHora = DateTime.Now,
                DataReferencia = this.DataDaAplicacao,
                Historico = "APLICAÇÃO NA LAVOURA " + aplicacao.Lavoura.Descricao + " SAFRA " + this.AnoAgricola.AnoFormatado,
                IdItemDeEstoque = aplicacao.IdItemDeEstoque,
                IdOrigem = aplicacao.Id,
                IdUnidadeDeMedida = fichaDeEstoque.ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = fichaDeEstoque.ItemDeEstoque.IdUnidade,
                IdUsuario = usuario.Id,
                Multiplo = 1.0M,
                Natureza = "SAIDA",
                NumeroDeVolumes = 1.0M,
                NumeroDocumento = string.Format("Ficha {0}", this.Id),
                Origem = "AplicacaoDeInsumos",
                QuantidadeMovimento = aplicacao.QuantidadeTotal,
                Repositorio = this.repositorio
            };

            fichaDeEstoque.Itens.Add(item);

            //// Recalcula saldo da ficha de estoque 
            StringBuilder erros = new StringBuilder();
            List<EventoBO> eventos = new List<EventoBO>();
            try
            {
                // The list created above is replaced by the one that Recalcula returns.
                eventos = fichaDeEstoque.Recalcula();
            }
            catch (Exception e)
            {
                erros.AppendLine(e.Message);
            }

            // ValorTotal is written only when Recalcula did not throw; on failure the new item
            // stays in fichaDeEstoque.Itens.
            if (erros.Length > 0)
            {
                throw new Exception(erros.ToString());
            }

            //// atualiza o valor total da aplicacao
            aplicacao.ValorTotal = item.ValorMovimento;
            return eventos;
        }

        /// <summary>
        /// Altera a baixa em estoque de uma aplicação
        /// </summary>
        public List<EventoBO> AlteraBaixaDeEstoque(FichaDeEstoqueBO fichaDeEstoqueOriginal, FichaDeEstoqueBO novaFichaDeEstoque, Aplicacao aplicacao)
        {
            Usuario usuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao();
            // The existing item is located in the original ficha by Origem "AplicacaoDeInsumos"
            // and the Aplicacao Id. A missing item throws before anything changes.
            FichaDeEstoqueBO.Item item = fichaDeEstoqueOriginal.RecuperaItem("AplicacaoDeInsumos", aplicacao.Id);

            if (item == null)
            {
                throw new Exception("Item não encontrado na ficha de estoque.");
            }

            //// se a ficha de estoque mudou, remove o item da original e adiciona na nova
            if (novaFichaDeEstoque != null)
            {
                // The same item instance is moved, so the field updates below apply to it inside
                // novaFichaDeEstoque. A null novaFichaDeEstoque means the item stays in the
                // original ficha.
                fichaDeEstoqueOriginal.RemoveItem("AplicacaoDeInsumos", aplicacao.Id);
                novaFichaDeEstoque.Itens.Add(item);
            }

            //// Altera o objeto.
            item.DataEHora = DateTime.Now;
            item.DataReferencia = this.DataDaAplicacao;
            item.Historico = "APLICAÇÃO NA LAVOURA " + aplicacao.Lavoura.Descricao + " SAFRA " + this.AnoAgricola.AnoFormatado;
            item.IdItemDeEstoque = aplicacao.IdItemDeEstoque;
            item.IdOrigem = aplicacao.Id;
            // Units come from the ficha that now holds the item: novaFichaDeEstoque when given,
            // otherwise the original.
            item.IdUnidadeDeMedida = (novaFichaDeEstoque ?? fichaDeEstoqueOriginal).ItemDeEstoque.IdUnidade;
            item.IdUnidadeDeVolume = (novaFichaDeEstoque ?? fichaDeEstoqueOriginal).ItemDeEstoque.IdUnidade;
            item.IdUsuario = usuario.Id;
            item.Multiplo = 1.0M;
            item.Natureza = "SAIDA";
            item.NumeroDeVolumes = 1.0M;
            item.NumeroDocumento = string.Format("Ficha {0}", this.Id);
            item.Origem = "AplicacaoDeInsumos";
            item.QuantidadeMovimento = aplicacao.QuantidadeTotal;
            item.Repositorio = this.repositorio;

            //// Recalcula saldo das fichas de estoques 
            StringBuilder erros = new StringBuilder();
            List<EventoBO> eventos = new List<EventoBO>();
            try
            {
                // The original ficha is recalculated first, then the new one. If the first throws,
                // the second is not recalculated, and the single message is rethrown with
                // ValorTotal unchanged.
                eventos = fichaDeEstoqueOriginal.Recalcula();
                if (novaFichaDeEstoque != null)
                {
                    eventos.AddRange(novaFichaDeEstoque.Recalcula());
                }
            }
            catch (Exception e)
            {
                erros.AppendLine(e.Message);
            }

            if (erros.Length > 0)
            {
                throw new Exception(erros.ToString());
            }

            //// atualiza o valor total da aplicacao
            aplicacao.ValorTotal = item.ValorMovimento;
            return eventos;
        }

        /// <summary>
        /// Exclui a baixa em estoque de uma aplicação
        /// </summary>
        /// <param name="fichaDeEstoque">ficha de estoque correspondente a aplicação.</param>
        /// <param name="aplicacao">aplicação a ser baixada</param>
        public List<EventoBO> ExcluiBaixaDeEstoque(FichaDeEstoqueBO fichaDeEstoque, Aplicacao aplicacao)
        {
            //// recupera o item na ficha de estoque relacionado a aplicação
            FichaDeEstoqueBO.Item item = fichaDeEstoque.RecuperaItem("AplicacaoDeInsumos", aplicacao.Id);

            // A missing item throws before the ficha is touched. This method does not change the
            // ValorTotal of the Aplicacao.
            if (item == null)
            {
                throw new Exception("Item não encontrado na ficha de estoque.");
            }

            //// Remove o item da ficha de estoque
            fichaDeEstoque.RemoveItem(item);

            //// Recalcula saldo das fichas de estoques 
            StringBuilder erros = new StringBuilder();
            List<EventoBO> eventos = new List<EventoBO>();
            try
            {
                eventos = fichaDeEstoque.Recalcula();
            }
            catch (Exception e)
            {
                erros.AppendLine(e.Message);
            }

            if (erros.Length > 0)
            {
                throw new Exception(erros.ToString());
            }

            return eventos;
        }

        /// <summary>
        /// Builds one LancamentoContabilBO per empresa of the lavouras involved. It reuses the Ids
        /// of entries already recorded for this ficha, passes the recorded entries that are no
        /// longer needed to Exclui, and validates the entries it returns.
        /// </summary>
        public List<LancamentoContabilBO> Contabiliza()
        {
            // Recorded entries are indexed by IdEmpresa; two for the same empresa make
            // ToDictionary throw.
            var lancamentosJaContabilizados = this.repositorio.LancamentosContabeis.Lista("FichaDeAplicacaoDeInsumos", this.Id)
                .ToDictionary(l => l.IdEmpresa);

            this.repositorio.Associa(lancamentosJaContabilizados.Values);

            //// contabiliza as aplicações
            var lancamentos = new Dictionary<int, LancamentoContabilBO>();
            foreach (var aplicacao in this.Aplicacoes)
            {
                // An Aplicacao with ValorTotal zero or negative, such as one never posted to
                // stock, adds no partida and creates no entry.
                if (aplicacao.ValorTotal <= 0.0M)
                {
                    continue;
                }

                LancamentoContabilBO lancamento;

                // Entries are grouped by the lavoura's IdEmpresa, so Aplicacao on lavouras of the
                // same empresa share one lancamento.
                if (lancamentos.ContainsKey(aplicacao.Lavoura.IdEmpresa))
                {
                    lancamento = lancamentos[aplicacao.Lavoura.IdEmpresa];
                }
                else
                {
                    lancamento = new LancamentoContabilBO()
                    {
                        DataReferencia = this.DataDaAplicacao,
                        Historico = $"APLICAÇÃO DE INSUMOS EM LAVOURAS CONFORME FICHA DE APLICAÇÃO NÚMERO {this.Id}",
                        Id = lancamentosJaContabilizados.ContainsKey(aplicacao.Lavoura.IdEmpresa) ? lancamentosJaContabilizados[aplicacao.Lavoura.IdEmpresa].Id : 0,
                        IdAnoAgricola = this.IdAnoAgricola,
                        IdEmpresa = aplicacao.Lavoura.IdEmpresa,
                        IdOrigem = this.Id,
                        NumeroDocumento = $"Ficha {this.Id}",
                        Origem = "FichaDeAplicacaoDeInsumos",
                        Repositorio = this.repositorio,
                        Valor = 0.0M
                    };

                    lancamentos.Add(lancamento.IdEmpresa, lancamento);
                }

                // Removing the matched entry leaves in lancamentosJaContabilizados only the
                // entries of empresas with no positive value, and those are excluded below. Later
                // Aplicacao of the same empresa no longer find the entry there, but the lancamento
                // already carries its Id.
                if (lancamentosJaContabilizados.ContainsKey(lancamento.IdEmpresa))
                {
                    var lancamentoBanco = lancamentosJaContabilizados[lancamento.IdEmpresa];
                    lancamento.Id = lancamentoBanco.Id;
                    lancamentosJaContabilizados.Remove(lancamento.IdEmpresa); ////remove lancamentos nao excluir depois
                }

                //// Valores
                var partidaValorEstoque = lancamento.Creditos
                    .FirstOrDefault(p => p.IdContaContabil == aplicacao.ItemDeEstoque.GrupoDeEstoque.IdContaContabil);

                // One credit partida is accumulated per stock conta contábil, while each Aplicacao
                // adds its own debit below. For example, values 100 and 50 from the same
                // GrupoDeEstoque account give one credit of 150, two debits of 100 and 50, and a
                // Valor of 150.
                if (partidaValorEstoque == null)
                {
                    partidaValorEstoque = new LancamentoContabilBO.Partida()
                    {
                        IdContaContabil = aplicacao.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                        ValorCredito = 0.0M
                    };

                    lancamento.AdicionaPartida(partidaValorEstoque);
                }

                partidaValorEstoque.ValorCredito += aplicacao.ValorTotal;
                lancamento.Valor += aplicacao.ValorTotal;

                ////Débito - Centro de Custos / Centro de Resultado
                if (!aplicacao.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.HasValue)
                {
                    // A GrupoDeEstoque without IdCustoDespesa stops the whole method with this
                    // message, before any recorded entry is excluded.
                    throw new Exception($"Conta de custos de {aplicacao.ItemDeEstoque.Nome} não parametrizada!");
                }

                // The debit carries the lavoura's centro de custo and its unidade, the quantity
                // applied and the value.
                var partidaValorTotal = new LancamentoContabilBO.Partida()
                {
                    IdCentroDeCustos = aplicacao.Lavoura.IdCentroDeCusto,
                    IdUnidadeDeNegocios = aplicacao.Lavoura.CentroDeCusto.IdUnidade,
                    IdContaContabil = aplicacao.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.Value,
                    Quantidade = aplicacao.QuantidadeTotal,
                    ValorDebito = aplicacao.ValorTotal
                };

                lancamento.AdicionaPartida(partidaValorTotal);
            }

            // Except leaves the recorded entries that were not rebuilt above. They are handed to
            // Exclui before validation, so a Valida failure comes after that call.
            var lancamentosAExcluir = lancamentosJaContabilizados.Values.Except(lancamentos.Values);

            this.repositorio.LancamentosContabeis.Exclui(lancamentosAExcluir);

            foreach (var lancamentoFinal in lancamentos.Values)
            {
                lancamentoFinal.Valida();
            }

            return lancamentos.Values.ToList();
        }
    }
}
