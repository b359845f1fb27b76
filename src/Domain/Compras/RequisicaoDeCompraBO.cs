/*
 * Models a purchase requisition as a change-notifying business object with its line items, checks
 * updates from a transfer object and moves the requisition through its approval states. The status
 * is a single string compared against fixed literals. The approval, rejection and
 * return-for-action methods check that string, change it, append the evaluator's comment and
 * return an event record that nothing here persists. Related user, company, cost-center and item
 * objects are loaded lazily through the inherited repository and cached until their id changes.
 * Items are attached through AdicionaItem, which subscribes each one to the parent's
 * PropertyChanged so that Id and repository changes flow down to it. Other methods build
 * approval-request e-mails for a list of users, or send a result notice to whoever last requested
 * approval.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.Compras
{
    /// <summary>
    /// Id, Uid, TimeStamp, Repositorio, the repositorio field and NotifyPropertyChanged are
    /// inherited from BasicBO, and every property setter in this class relies on that notification
    /// method.
    /// </summary>
    public class RequisicaoDeCompraBO : BasicBO
    {
        /// <summary>
        /// These are the stored foreign keys. The matching object fields below are caches that the
        /// reference getters fill on first read and that the id setters reset to null.
        /// </summary>
        private int idUsuario;
        private int idEmpresa;
        private int? idCentroDeCusto;

        /// <summary>
        /// Null here means not loaded yet, not necessarily absent. Of the three, only CentroDeCusto
        /// can still be null after a read, when its id has no value.
        /// </summary>
        private Domain.Administracao.UsuarioBO usuario;
        private Domain.ContabilidadeGerencial.EmpresaBO empresa;
        private Domain.ContabilidadeGerencial.CentroDeCustoBO centroDeCusto;

        private DateTime data;
        private string titulo;
        /// <summary>
        /// Holds the workflow status as free text. The Is* properties and the evaluation methods
        /// compare it against exact literals, so spelling, accents and case must match.
        /// </summary>
        private string situacaoDaRequisicao;
        private string nomeDoSolicitante;
        private bool isCompraEncerradaManualmente;
        private bool isAlteracaoPermitidaAposAprovacao;
        private string comentariosDoAvaliador;
        private string tag1;

        #region Propriedades

        [JsonProperty]
        public DateTime Data
        {
            get { return this.data; }
            set
            {
                // The early return on an equal value keeps repeated assignments, such as the bulk
                // copy in Atualiza, from raising PropertyChanged when nothing actually changed.
                if (DateTime.Equals(this.data, value)) { return; }
                this.data = value;
                this.NotifyPropertyChanged(NomesDePropriedades.Data);
            }
        }

        [JsonProperty]
        public string Titulo
        {
            get { return this.titulo; }
            set
            {
                // The comparison is ordinal, so a value that differs only in case or accents
                // counts as a change and is notified.
                if (String.Equals(this.titulo, value, StringComparison.Ordinal)) { return; }
                this.titulo = value;
                this.NotifyPropertyChanged(NomesDePropriedades.Titulo);
            }
        }

        [JsonProperty]
        public int IdUsuario
        {
            get { return this.idUsuario; }
            set
            {
                // Raises the change for both the reference name and the id name, then drops the
                // cached UsuarioBO so the next read of Usuario reloads it for the new id.
                // Assigning the same id keeps the cache.
                if (this.idUsuario == value) { return; }
                this.idUsuario = value;
                this.NotifyPropertyChanged(NomesDePropriedades.Usuario);
                this.NotifyPropertyChanged(NomesDePropriedades.IdUsuario);
                this.usuario = null;
            }
        }

        [JsonProperty]
        public int IdEmpresa
        {
            get { return this.idEmpresa; }
            set
            {
                // Follows the same pattern as IdUsuario: a new company id discards the cached
                // EmpresaBO.
                if (this.idEmpresa == value) { return; }
                this.idEmpresa = value;
                this.NotifyPropertyChanged(NomesDePropriedades.Empresa);
                this.NotifyPropertyChanged(NomesDePropriedades.IdEmpresa);
                this.empresa = null;
            }
        }

        [JsonProperty]
        public int? IdCentroDeCusto
        {
            get { return this.idCentroDeCusto; }
            set
            {
                // Nullable.Equals treats two nulls as equal and a null versus a value as
                // different. Clearing the cost center from 4 to null therefore notifies and resets
                // the cache.
                if (Nullable.Equals(this.idCentroDeCusto, value)) { return; }
                this.idCentroDeCusto = value;
                this.NotifyPropertyChanged(NomesDePropriedades.CentroDeCusto);
                this.NotifyPropertyChanged(NomesDePropriedades.IdCentroDeCusto);
                this.centroDeCusto = null;
            }
        }

        [JsonProperty]
        public string SituacaoDaRequisicao
        {
            get { return this.situacaoDaRequisicao; }
            set
            {
                // The five Is* properties are computed from this string, so their names are
                // notified along with the status itself, after the new value is stored. A binding
                // then sees IsAguardandoAprovacao turn false and IsAprovada turn true after
                // Aprova.
                if (String.Equals(this.situacaoDaRequisicao, value, StringComparison.Ordinal)) { return; }
                this.situacaoDaRequisicao = value;
                this.NotifyPropertyChanged(NomesDePropriedades.IsAguardandoAprovacao);
                this.NotifyPropertyChanged(NomesDePropriedades.IsAguardandoProvidencias);
                this.NotifyPropertyChanged(NomesDePropriedades.IsAprovada);
                this.NotifyPropertyChanged(NomesDePropriedades.IsReprovada);
                this.NotifyPropertyChanged(NomesDePropriedades.IsCancelada);
                this.NotifyPropertyChanged(NomesDePropriedades.SituacaoDaRequisicao);
            }
        }
        [JsonProperty]
        public string NomeDoSolicitante
        {
            get { return this.nomeDoSolicitante; }
            set
            {
                if (String.Equals(this.nomeDoSolicitante, value, StringComparison.Ordinal)) { return; }
                this.nomeDoSolicitante = value;
                this.NotifyPropertyChanged(NomesDePropriedades.NomeDoSolicitante);
            }
        }

        [JsonProperty]
        public bool IsCompraEncerradaManualmente
        {
            get { return this.isCompraEncerradaManualmente; }
            set
            {
                // AtribuiSituacaoDeCompraEncerrada and DesfazSituacaoDeCompraEncerrada drive this
                // flag. Because of the early return, setting it to true twice raises only one
                // notification.
                if (this.isCompraEncerradaManualmente == value) { return; }
                this.isCompraEncerradaManualmente = value;
                this.NotifyPropertyChanged(NomesDePropriedades.IsCompraEncerradaManualmente);
            }
        }

        [JsonProperty]
        public bool IsAlteracaoPermitidaAposAprovacao
        {
            get { return this.isAlteracaoPermitidaAposAprovacao; }
            set
            {
                if (this.isAlteracaoPermitidaAposAprovacao == value) { return; }
                this.isAlteracaoPermitidaAposAprovacao = value;
                this.NotifyPropertyChanged(NomesDePropriedades.IsAlteracaoPermitidaAposAprovacao);
            }
        }

        [JsonProperty]
        public string ComentariosDoAvaliador
        {
            get { return this.comentariosDoAvaliador; }
            set
            {
                // The evaluation methods append to this value, so it builds up one timestamped
                // entry per commented evaluation. Atualiza, in contrast, replaces it outright with
                // the DTO's text.
                if (String.Equals(this.comentariosDoAvaliador, value, StringComparison.Ordinal)) { return; }
                this.comentariosDoAvaliador = value;
                this.NotifyPropertyChanged(NomesDePropriedades.ComentariosDoAvaliador);
            }
        }

        [JsonProperty]
        public string Tag1
        {
            get { return this.tag1; }
            set
            {
                if (String.Equals(this.tag1, value, StringComparison.Ordinal)) { return; }
                this.tag1 = value;
                this.NotifyPropertyChanged(NomesDePropriedades.Tag1);
            }
        }

        /// <summary>
        /// The property is get-only and created with the object, so the list instance never
        /// changes; Atualiza clears and refills it in place. Json.NET fills this existing list on
        /// deserialization. Items added that way do not pass through AdicionaItem, so they get no
        /// parent id, repository or change subscription from it.
        /// </summary>
        [JsonProperty]
        public List<Item> Itens { get; } = new List<Item>();

        #endregion Propriedades


        #region Referências

        public Domain.Administracao.UsuarioBO Usuario
        {
            get
            {
                // A cached object is returned at once. The IdUsuario setter clears the cache,
                // which is what forces a reload here.
                if (this.usuario != null) { return this.usuario; }
                this.usuario = repositorio.Usuarios.Consulta(this.idUsuario);
                // Unlike CentroDeCusto, a missing user is an error rather than null, and the
                // message carries the id that was looked up.
                if (this.usuario == null) { throw new Exception(String.Format("Usuario {0} não encontrado!", this.idUsuario)); }
                // Keeps any repository the loaded object already carries, and fills in this
                // object's repository only when it has none.
                this.usuario.Repositorio = this.usuario.Repositorio ?? this.repositorio;
                return this.usuario;
            }
        }

        public Domain.ContabilidadeGerencial.EmpresaBO Empresa
        {
            get
            {
                if (this.empresa != null) { return this.empresa; }
                // Loaded through ConsultaEmpresa and then cached. As with Usuario, a company id
                // with no record throws instead of returning null.
                this.empresa = repositorio.Empresas.ConsultaEmpresa(this.idEmpresa);
                if (this.empresa == null) { throw new Exception(String.Format("Empresa {0} não encontrada!", this.idEmpresa)); }
                this.empresa.Repositorio = this.empresa.Repositorio ?? this.repositorio;
                return this.empresa;
            }
        }

        public Domain.ContabilidadeGerencial.CentroDeCustoBO CentroDeCusto
        {
            get
            {
                if (this.centroDeCusto != null) { return this.centroDeCusto; }
                // A cost center is optional. No id yields null without touching the repository,
                // and nothing is cached, so the next read checks the id again.
                if (!this.idCentroDeCusto.HasValue) { return null; }
                this.centroDeCusto = repositorio.CentrosDeCustos.Consulta(this.idCentroDeCusto.Value);
                // An id that is set but not found throws; for example, IdCentroDeCusto = 9 with no
                // center 9 in the repository.
                if (this.centroDeCusto == null) { throw new Exception(String.Format("Centro de custo {0} não encontrado!", this.idCentroDeCusto)); }
                this.centroDeCusto.Repositorio = this.centroDeCusto.Repositorio ?? this.repositorio;
                return this.centroDeCusto;
            }
        }

        #endregion Referências


        #region Operações

        #region Itens

        /// <summary>
        /// Attaches an item in four steps: it adds the item, stamps it with the current Id, gives
        /// it this repository and subscribes its RequisicaoChanged to this object's
        /// PropertyChanged. If the requisition is unsaved, the stamped Id is updated later, when a
        /// change named Id reaches the item. Each call adds and subscribes once more, even for an
        /// item already in the list.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            this.Itens.Add(item);
            item.IdRequisicaoDeCompra = this.Id;
            item.Repositorio = this.repositorio;
            this.PropertyChanged += item.RequisicaoChanged;
        }

        /// <summary>
        /// Adds the items in enumeration order through AdicionaItem, so each one gets the same
        /// wiring. An empty sequence changes nothing.
        /// </summary>
        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
            {
                this.AdicionaItem(item);
            }
        }

        #endregion Itens


        /// <summary>
        /// These five properties use exact, case-sensitive string equality against
        /// SituacaoDaRequisicao. A null status makes all of them false.
        /// </summary>
        public bool IsAguardandoAprovacao { get { return this.SituacaoDaRequisicao == "Aguardando aprovação"; } }

        public bool IsAguardandoProvidencias { get { return this.SituacaoDaRequisicao == "Aguardando providências"; } }

        public bool IsAprovada { get { return this.SituacaoDaRequisicao == "Aprovada"; } }

        public bool IsReprovada { get { return this.SituacaoDaRequisicao == "Reprovada"; } }

        public bool IsCancelada { get { return this.SituacaoDaRequisicao == "Cancelada"; } }

        /// <summary>
        /// Copies an edited DTO onto this object. All checks run first and their messages are
        /// joined into one exception, so a rejected DTO changes nothing. Only after the checks pass
        /// are the header fields assigned through their setters, which notify only for changed
        /// values, and the item list rebuilt.
        /// </summary>
        public void Atualiza(DataTransfer.DTO.RequisicaoDeCompraDTO requisicaoDTO)
        {
            var msg = new StringBuilder();
            // SqlDateTime.MinValue is 1753-01-01, so default(DateTime) and any date up to and
            // including that day are rejected.
            if (requisicaoDTO.Data <= (DateTime)System.Data.SqlTypes.SqlDateTime.MinValue) { msg.AppendLine("Data de emissão inválida!"); }
            if (requisicaoDTO.IdEmpresa == 0) { msg.AppendLine("Empresa não informada!"); }
            // A cancelled or rejected requisition can be updated only if the DTO keeps the same
            // status. For example, a current Cancelada with a DTO whose IsCancelada is false adds
            // this message.
            if (this.IsCancelada && !requisicaoDTO.IsCancelada) { msg.AppendLine("Alteração de situação não permitida!"); }
            if (this.IsReprovada && !requisicaoDTO.IsReprovada) { msg.AppendLine("Alteração de situação não permitida!"); }
            // Each failed check added one line, so two problems produce a two-line message in a
            // single exception.
            if (msg.Length > 0) { throw new Exception(msg.ToString()); }

            this.ComentariosDoAvaliador = requisicaoDTO.ComentariosDoAvaliador;
            this.Data = requisicaoDTO.Data;
            // The null-conditional means a DTO without a cost center clears IdCentroDeCusto to
            // null instead of failing.
            this.IdCentroDeCusto = requisicaoDTO.CentroDeCusto?.Id;
            this.IdEmpresa = requisicaoDTO.IdEmpresa;
            this.IdUsuario = requisicaoDTO.IdUsuario;
            this.IsAlteracaoPermitidaAposAprovacao = requisicaoDTO.IsAlteracaoPermitidaAposAprovacao;
            this.IsCompraEncerradaManualmente = requisicaoDTO.IsCompraEncerradaManualmente;
            this.NomeDoSolicitante = requisicaoDTO.NomeDoSolicitante;
            this.SituacaoDaRequisicao = requisicaoDTO.SituacaoDaRequisicao;
            this.Tag1 = requisicaoDTO.Tag1;
            this.Titulo = requisicaoDTO.Titulo;
            this.TimeStamp = requisicaoDTO.TimeStamp;

            // Existing items are indexed by Id before the list is cleared, so a DTO item with a
            // known Id reuses its object instead of a new one. ToDictionary throws if two current
            // items share an Id.
            var itensDic = this.Itens.ToDictionary(i => i.Id);
            this.Itens.Clear();
            // The resulting list follows the DTO. Say the current items are 5 and 7 and the DTO
            // items are 7 and 0, with no current item having Id 0: item 7 is updated in place, one
            // new Item is added, and item 5 is dropped.
            foreach (var itemDTO in requisicaoDTO.Itens)
            {
                var itemBO = itensDic.ContainsKey(itemDTO.Id) ? itensDic[itemDTO.Id] : new RequisicaoDeCompraBO.Item();
                itemBO.Aplicacao = itemDTO.Aplicacao;
                itemBO.Destino = itemDTO.Destino;
                itemBO.IdCentroDeCusto = itemDTO.CentroDeCusto?.Id;
                itemBO.IdContaDebito = itemDTO.ContaDebito?.Id;
                itemBO.IdItemDeEstoque = itemDTO.IdItemDeEstoque;
                itemBO.IdItemDeImobilizado = itemDTO.IdItemDeImobilizado;
                // The value copied from the DTO here is overwritten by AdicionaItem below, which
                // stamps this requisition's Id.
                itemBO.IdRequisicaoDeCompra = itemDTO.IdRequisicaoDeCompra;
                itemBO.IdUnidadeDeMedida = itemDTO.IdUnidadeDeMedida;
                itemBO.NomeDoItem = itemDTO.NomeDoItem;
                itemBO.Observacoes = itemDTO.Observacoes;
                itemBO.Prioridade = itemDTO.Prioridade;
                itemBO.Quantidade = itemDTO.Quantidade;
                itemBO.Referencia = itemDTO.Referencia;
                itemBO.ReferenciaAlternativa = itemDTO.ReferenciaAlternativa;
                // Reused items are re-added through AdicionaItem, which subscribes their
                // RequisicaoChanged again on each call to Atualiza.
                this.AdicionaItem(itemBO);
            }
        }

        #region Versionamento

        /// <summary>
        /// Builds the next version record but does not store it. It asks the repository for the
        /// last version number of this Id and adds one, so a last version of 3 yields
        /// NumeroDaVersao 4. The new version keeps a reference to this object and shares its
        /// repository.
        /// </summary>
        public VersaoDeRequisicaoDeCompraBO GeraVersao()
        {
            var ultimaVersao = this.repositorio.VersoesDeRequisicoesDeCompras.ConsultaNumeroDaUltimaVersao(this.Id);

            return new VersaoDeRequisicaoDeCompraBO
            {
                IdRequisicao = this.Id,
                NumeroDaVersao = ultimaVersao + 1,
                Repositorio = this.repositorio,
                Requisicao = this
            };
        }

        #endregion Versionamento


        #region Eventos de Avaliação

        /// <summary>
        /// Moves Aguardando aprovação to Aprovada, with no comment and no event. Any other status,
        /// null included, throws with the current status in the message and leaves the object
        /// unchanged.
        /// </summary>
        public void Aprova()
        {
            if (this.SituacaoDaRequisicao != "Aguardando aprovação")
            {
                throw new Exception("Operação não permitida para requisições que se encontram na situação '" + this.SituacaoDaRequisicao + "'!");
            }
            this.SituacaoDaRequisicao = "Aprovada";
        }

        /// <summary>
        /// Performs the same transition as Aprova, plus the comment history and an event record.
        /// The status check comes first, so a refused call neither changes the status nor appends a
        /// comment.
        /// </summary>
        public Evento.EventoBO AprovaComEvento(Administracao.UsuarioBO usuarioAvaliador, string comentarios)
        {
            if (this.SituacaoDaRequisicao != "Aguardando aprovação")
            {
                throw new Exception("Operação não permitida para requisições que se encontram na situação '" + this.SituacaoDaRequisicao + "'!");
            }
            this.SituacaoDaRequisicao = "Aprovada";
            // A blank or whitespace comment is not added to the history, but it is still passed
            // unchanged to the event.
            if (!string.IsNullOrWhiteSpace(comentarios))
            {
                // Each entry starts with the evaluator's name and the local time as
                // day/month/two-digit year and 24-hour hours:minutes. The slash is the current
                // culture's date separator.
                var comentarioFormatado = string.Format("[{0}, {1:dd/MM/yy HH:mm}] {2}", usuarioAvaliador.Nome, DateTime.Now, comentarios);
                // Later entries are appended after a space and newline characters. The first entry
                // replaces a blank history outright.
                this.ComentariosDoAvaliador = string.IsNullOrWhiteSpace(this.ComentariosDoAvaliador)
                    ? comentarioFormatado
                    : this.ComentariosDoAvaliador + " \n\r" + comentarioFormatado;
            }

            // The event payload carries the raw comment, not the formatted history line.
            var evt = new RequisicaoDeCompraAprovada
            {
                IdRequisicao = this.Id,
                IdAprovador = usuarioAvaliador.Id,
                NomeDoAprovador = usuarioAvaliador.Nome,
                Comentarios = comentarios,
            };

            // The event is returned and nothing here saves it. Classe and Origem are type names
            // taken with nameof, Dados is the payload as JSON, and the timestamp is the local
            // DateTime.Now.
            return new Evento.EventoBO
            {
                Classe = nameof(RequisicaoDeCompraAprovada),
                Dados = JsonConvert.SerializeObject(evt),
                DataEHoraDaCriacao = DateTime.Now,
                IdOrigem = this.Id,
                IdUsuario = usuarioAvaliador.Id,
                Origem = nameof(RequisicaoDeCompraBO),
                Repositorio = this.Repositorio
            };
        }

        /// <summary>
        /// Mirrors AprovaComEvento but ends in Reprovada. Atualiza, Cancela and the evaluation
        /// methods all refuse to move a requisition out of that status.
        /// </summary>
        public Evento.EventoBO ReprovaComEvento(Administracao.UsuarioBO usuarioAvaliador, string comentarios)
        {
            if (this.SituacaoDaRequisicao != "Aguardando aprovação")
            {
                throw new Exception("Operação não permitida para requisições que se encontram na situação '" + this.SituacaoDaRequisicao + "'!");
            }
            this.SituacaoDaRequisicao = "Reprovada";

            if (!string.IsNullOrWhiteSpace(comentarios))
            {
                var comentarioFormatado = string.Format("[{0}, {1:dd/MM/yy HH:mm}] {2}", usuarioAvaliador.Nome, DateTime.Now, comentarios);
                this.ComentariosDoAvaliador = string.IsNullOrWhiteSpace(this.ComentariosDoAvaliador)
                    ? comentarioFormatado
                    : this.ComentariosDoAvaliador + " \n\r" + comentarioFormatado;
            }

            // The payload calls the evaluator IdAvaliador and NomeDoAvaliador, unlike the approval
            // payload's IdAprovador and NomeDoAprovador. The JSON in Dados therefore differs by
            // event type, which Classe identifies.
            var evt = new RequisicaoDeCompraReprovada
            {
                IdRequisicao = this.Id,
                IdAvaliador = usuarioAvaliador.Id,
                NomeDoAvaliador = usuarioAvaliador.Nome,
                Comentarios = comentarios,
            };

            return new Evento.EventoBO
            {
                Classe = nameof(RequisicaoDeCompraReprovada),
                Dados = JsonConvert.SerializeObject(evt),
                DataEHoraDaCriacao = DateTime.Now,
                IdOrigem = this.Id,
                IdUsuario = usuarioAvaliador.Id,
                Origem = nameof(RequisicaoDeCompraBO),
                Repositorio = this.Repositorio
            };
        }

        /// <summary>
        /// Returns the requisition for action. Unlike approval and rejection, a comment is
        /// mandatory. It is checked after the status check but before the status changes, so either
        /// failure leaves the object as it was.
        /// </summary>
        public Evento.EventoBO SolicitaProvidenciasComEvento(Administracao.UsuarioBO usuarioAvaliador, string comentarios)
        {
            if (this.SituacaoDaRequisicao != "Aguardando aprovação")
            {
                throw new Exception("Operação não permitida para requisições que se encontram na situação '" + this.SituacaoDaRequisicao + "'!");
            }
            if (string.IsNullOrWhiteSpace(comentarios)) { throw new Exception("Informe as providências no campo 'Comentários'!"); }
            // Aguardando providências differs from Aguardando aprovação, so all three evaluation
            // methods refuse this requisition until its status is set back, for instance through
            // Atualiza.
            this.SituacaoDaRequisicao = "Aguardando providências";

            if (!string.IsNullOrWhiteSpace(comentarios))
            {
                var comentarioFormatado = string.Format("[{0}, {1:dd/MM/yy HH:mm}] {2}", usuarioAvaliador.Nome, DateTime.Now, comentarios);
                this.ComentariosDoAvaliador = string.IsNullOrWhiteSpace(this.ComentariosDoAvaliador)
                    ? comentarioFormatado
                    : this.ComentariosDoAvaliador + " \n\r" + comentarioFormatado;
            }

            var evt = new RequisicaoDeCompraRetornadaParaProvidencias
            {
                IdRequisicao = this.Id,
                IdAvaliador = usuarioAvaliador.Id,
                NomeDoAvaliador = usuarioAvaliador.Nome,
                Comentarios = comentarios,
            };

            // Built the same way as the other two events, with Classe naming the return-for-action
            // payload type.
            return new Evento.EventoBO
            {
                Classe = nameof(RequisicaoDeCompraRetornadaParaProvidencias),
                Dados = JsonConvert.SerializeObject(evt),
                DataEHoraDaCriacao = DateTime.Now,
                IdOrigem = this.Id,
                IdUsuario = usuarioAvaliador.Id,
                Origem = nameof(RequisicaoDeCompraBO),
                Repositorio = this.Repositorio
            };
        }

        #endregion Eventos de Avaliação


        /// <summary>
        /// Allowed from any status except Cancelada and Reprovada, including Aprovada and
        /// Aguardando providências. A null status is accepted too, since both checks are then
        /// false.
        /// </summary>
        public void Cancela()
        {
            if (this.IsCancelada) { throw new Exception("Requisição já cancelada anteriormente!"); }
            if (this.IsReprovada) { throw new Exception("Operação não permitida para requisição reprovada!"); }

            this.SituacaoDaRequisicao = "Cancelada";
        }

        /// <summary>
        /// Sets the manual purchase-closed flag without touching the status. It is refused only for
        /// cancelled requisitions, so a rejected or pending one can still be marked. Repeating the
        /// call changes nothing, because the setter ignores an unchanged value.
        /// </summary>
        public void AtribuiSituacaoDeCompraEncerrada()
        {
            if (this.IsCancelada) { throw new Exception("Operação não permitida para requisição na situação '" + this.SituacaoDaRequisicao + "'!"); }
            this.IsCompraEncerradaManualmente = true;
        }

        /// <summary>
        /// Reverses AtribuiSituacaoDeCompraEncerrada and requires the flag to be set. Unlike that
        /// method, this one does not check the status.
        /// </summary>
        public void DesfazSituacaoDeCompraEncerrada()
        {
            if (!this.IsCompraEncerradaManualmente) { throw new Exception("A requisição não se encontra na situação de compra encerrada!"); }
            this.IsCompraEncerradaManualmente = false;
        }

        /// <summary>
        /// Prepares one approval-request e-mail per destination user from the company's template,
        /// without sending anything. Three lookups must succeed first: the template, the base URL
        /// parameter and every listed user. If any fails, it throws before building a message.
        /// </summary>
        public List<Infra.Email.ParametrosParaEMail> GeraSolicitacoesDeAprovacao(IEnumerable<int> idsUsuarios)
        {
            var modeloDeEmail = this.repositorio.ModelosDeEmails.Consulta("Solicitação de aprovação de requisição de compra", this.IdEmpresa);
            if (modeloDeEmail == null) { throw new Exception("Modelo de e-mail de solicitação não encontrado!"); }
            // The template is given this repository before its Conta property is read inside the
            // loop.
            modeloDeEmail.Repositorio = this.repositorio;

            var url = this.repositorio.ParametrosDeSistema.ValorDeParametro("URL_BASE");
            if (string.IsNullOrEmpty(url)) { throw new Exception("Url base não parametrizada!"); }

            // idsUsuarios is enumerated here and again by Count(), so it should be a stable
            // collection. The comparison throws whenever the repository returns a different number
            // of users than ids were passed.
            var usuariosDestino = this.repositorio.Usuarios.ListaUsuarios(idsUsuarios);
            if (usuariosDestino.Count != idsUsuarios.Count()) { throw new Exception("Usuário(s) de destino não encontrado(s)!"); }

            var emails = new List<Infra.Email.ParametrosParaEMail>();
            foreach (var usuario in usuariosDestino)
            {
                // SMTP settings and the sender come from the template's account, and each message
                // has exactly one recipient.
                var email = new Infra.Email.ParametrosParaEMail
                {
                    Host = modeloDeEmail.Conta.ServidorSMTP,
                    Porta = modeloDeEmail.Conta.Porta,
                    NomeDoUsuario = modeloDeEmail.Conta.Usuario,
                    Senha = modeloDeEmail.Conta.Senha,
                    Token = modeloDeEmail.Conta.Token,
                    IsSslHabilitado = modeloDeEmail.Conta.IsSslHabilitado,
                    Remetente = modeloDeEmail.Conta.Usuario,
                    Destinatarios = new List<string> { usuario.Email },
                    EmailsParaResposta = modeloDeEmail.Conta.EmailParaResposta,
                    Assunto = modeloDeEmail.Assunto.Replace("[Número da Requisição]", this.Id.ToString()),
                    Texto = "<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'>" + modeloDeEmail.Texto,
                };

                // Newlines in the template text become <br/> before the placeholders are filled,
                // so only the template's own line breaks are converted.
                email.Texto = email.Texto.Replace("\n", "<br/>");
                email.Texto = email.Texto.Replace("[Número da Requisição]", this.Id.ToString());
                // The link sits under the base URL parameter and carries the database name, this
                // requisition's Uid and the recipient's user Id, so each recipient gets a distinct
                // link.
                email.Texto = email.Texto.Replace("[Link]", $"<a href={url}/Documentos/RequisicoesDeCompras/FormularioDeAprovacao/{this.repositorio.DatabaseName}/{this.Uid}/{usuario.Id}>Ver detalhes da requisição</a>");
                // Closes the body tag opened at the start of Texto.
                email.Texto = email.Texto + "</body>";

                emails.Add(email);
            }

            return emails;
        }

        /// <summary>
        /// Sends the approval result at once to whoever last requested approval. That user is named
        /// on this requisition's newest transaction of type SOLICITAÇÃO DE APROVAÇÃO, newest
        /// meaning highest Id. Any missing piece makes it return silently: no such transaction, no
        /// user, a blank e-mail or no template. Any exception is caught and discarded, so the
        /// caller cannot tell whether a message went out.
        /// </summary>
        public void ReportaAprovacao(string nomeDoAvaliador, string comentarios)
        {
            try
            {
                var transacaoRequisicao = repositorio.TransacoesRealizadas.ListaTransacoes("REQUISIÇÕES DE COMPRAS", this.Id)
                        .Where(t => t.Transacao == "SOLICITAÇÃO DE APROVAÇÃO")
                        .OrderByDescending(t => t.Id)
                        .FirstOrDefault();

                if (transacaoRequisicao == null) { return; }

                // The transaction holds a user name, so the user is looked up by that name rather
                // than by id.
                Administracao.UsuarioBO usuarioRequisicao = repositorio.Usuarios.Consulta(transacaoRequisicao.NomeDoUsuario);

                if (usuarioRequisicao == null || string.IsNullOrWhiteSpace(usuarioRequisicao.Email)) { return; }

                // Only the template's account settings are used. The subject and body are built
                // here, and the template's own subject and text are ignored.
                Administracao.ModeloDeEmailBO modeloDeEmail = repositorio.ModelosDeEmails.Consulta("Solicitação de aprovação de requisição de compra", this.IdEmpresa);

                if (modeloDeEmail == null) { return; }

                modeloDeEmail.Repositorio = repositorio;

                var email = new Infra.Email.ParametrosParaEMail
                {
                    Host = modeloDeEmail.Conta.ServidorSMTP,
                    Porta = modeloDeEmail.Conta.Porta,
                    NomeDoUsuario = modeloDeEmail.Conta.Usuario,
                    Senha = modeloDeEmail.Conta.Senha,
                    Token = modeloDeEmail.Conta.Token,
                    IsSslHabilitado = modeloDeEmail.Conta.IsSslHabilitado,
                    Remetente = modeloDeEmail.Conta.Usuario,
                    Destinatarios = new List<string> { usuarioRequisicao.Email },
                    EmailsParaResposta = modeloDeEmail.Conta.EmailParaResposta,
                    Assunto = string.Format($"Requisição de compra {this.Id} aprovada"),
                    Texto = "<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'>" + "<br/><br/>",
                };

                // The body lists the requisition id, the evaluator name and a fixed status line,
                // plus the comment only when it is not blank.
                email.Texto += $"Requisicao: {this.Id}<br/>";
                email.Texto += "Avaliador: " + nomeDoAvaliador + "<br/>";
                email.Texto += "Situação: Aprovada" + "<br/>";
                if (!string.IsNullOrWhiteSpace(comentarios)) { email.Texto += "Comentários: " + comentarios + "<br/>"; }
                email.Texto += "</body>";

                // Unlike GeraSolicitacoesDeAprovacao, which only returns messages, this method
                // sends. A send failure ends in the empty catch like any other error.
                var sender = new Infra.Email.EmailSender();
                sender.Send(email, null);
            }
            catch { }
        }

        /// <summary>
        /// Follows the same flow as ReportaAprovacao and differs only in the subject and status
        /// line. The same silent returns and discarded exceptions apply.
        /// </summary>
        public void ReportaReprovacao(string nomeDoAvaliador, string comentarios)
        {
            try
            {
                var transacaoRequisicao = repositorio.TransacoesRealizadas.ListaTransacoes("REQUISIÇÕES DE COMPRAS", this.Id)
                        .Where(t => t.Transacao == "SOLICITAÇÃO DE APROVAÇÃO")
                        .OrderByDescending(t => t.Id)
                        .FirstOrDefault();

                if (transacaoRequisicao == null) { return; }

                Administracao.UsuarioBO usuarioRequisicao = repositorio.Usuarios.Consulta(transacaoRequisicao.NomeDoUsuario);

                if (usuarioRequisicao == null || string.IsNullOrWhiteSpace(usuarioRequisicao.Email)) { return; }

                Administracao.ModeloDeEmailBO modeloDeEmail = repositorio.ModelosDeEmails.Consulta("Solicitação de aprovação de requisição de compra", this.IdEmpresa);

                if (modeloDeEmail == null) { return; }

                modeloDeEmail.Repositorio = repositorio;

                var email = new Infra.Email.ParametrosParaEMail
                {
                    Host = modeloDeEmail.Conta.ServidorSMTP,
                    Porta = modeloDeEmail.Conta.Porta,
                    NomeDoUsuario = modeloDeEmail.Conta.Usuario,
                    Senha = modeloDeEmail.Conta.Senha,
                    Token = modeloDeEmail.Conta.Token,
                    IsSslHabilitado = modeloDeEmail.Conta.IsSslHabilitado,
                    Remetente = modeloDeEmail.Conta.Usuario,
                    Destinatarios = new List<string> { usuarioRequisicao.Email },
                    EmailsParaResposta = modeloDeEmail.Conta.EmailParaResposta,
                    Assunto = string.Format($"Requisição de compra {this.Id} reprovada"),
                    Texto = "<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'>" + "<br/><br/>",
                };

                email.Texto += $"Requisicao: {this.Id}<br/>";
                email.Texto += "Avaliador: " + nomeDoAvaliador + "<br/>";
                email.Texto += "Situação: Reprovada" + "<br/>";
                // Whitespace-only comments are left out of the body here as well.
                if (!string.IsNullOrWhiteSpace(comentarios)) { email.Texto += "Comentários: " + comentarios + "<br/>"; }
                email.Texto += "</body>";

                var sender = new Infra.Email.EmailSender();
                sender.Send(email, null);
            }
            catch { }
        }

        /// <summary>
        /// Follows the same flow as ReportaAprovacao, with the subject and status line for a return
        /// for action. The same silent returns and discarded exceptions apply.
        /// </summary>
        public void ReportaSolicitacaoDeProvidencias(string nomeDoAvaliador, string comentarios)
        {
            try
            {
                var transacaoRequisicao = repositorio.TransacoesRealizadas.ListaTransacoes("REQUISIÇÕES DE COMPRAS", this.Id)
                        .Where(t => t.Transacao == "SOLICITAÇÃO DE APROVAÇÃO")
                        .OrderByDescending(t => t.Id)
                        .FirstOrDefault();

                if (transacaoRequisicao == null) { return; }

                Administracao.UsuarioBO usuarioRequisicao = repositorio.Usuarios.Consulta(transacaoRequisicao.NomeDoUsuario);

                if (usuarioRequisicao == null || string.IsNullOrWhiteSpace(usuarioRequisicao.Email)) { return; }

                Administracao.ModeloDeEmailBO modeloDeEmail = repositorio.ModelosDeEmails.Consulta("Solicitação de aprovação de requisição de compra", this.IdEmpresa);

                if (modeloDeEmail == null) { return; }

                modeloDeEmail.Repositorio = repositorio;

                var email = new Infra.Email.ParametrosParaEMail
                {
                    Host = modeloDeEmail.Conta.ServidorSMTP,
                    Porta = modeloDeEmail.Conta.Porta,
                    NomeDoUsuario = modeloDeEmail.Conta.Usuario,
                    Senha = modeloDeEmail.Conta.Senha,
                    Token = modeloDeEmail.Conta.Token,
                    IsSslHabilitado = modeloDeEmail.Conta.IsSslHabilitado,
                    Remetente = modeloDeEmail.Conta.Usuario,
                    Destinatarios = new List<string> { usuarioRequisicao.Email },
                    EmailsParaResposta = modeloDeEmail.Conta.EmailParaResposta,
                    Assunto = string.Format($"Requisição de compra {this.Id} retornada para providências"),
                    Texto = "<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'>" + "<br/><br/>",
                };

                email.Texto += $"Requisicao: {this.Id}<br/>";
                email.Texto += "Avaliador: " + nomeDoAvaliador + "<br/>";
                email.Texto += "Situação: Retornada para providências" + "<br/>";
                if (!string.IsNullOrWhiteSpace(comentarios)) { email.Texto += "Comentários: " + comentarios + "<br/>"; }
                email.Texto += "</body>";

                var sender = new Infra.Email.EmailSender();
                sender.Send(email, null);
            }
            catch { }
        }

        #endregion Operações

        #region Itens

        /// <summary>
        /// One requisition line. Its id-and-cache properties follow the parent's pattern. Once
        /// AdicionaItem has subscribed it, RequisicaoChanged keeps its parent id and repository in
        /// step with the requisition.
        /// </summary>
        public class Item : BasicBO
        {
            /// <summary>
            /// The stock item and fixed-asset ids are optional. The unit of measure id is not
            /// nullable, so UnidadeDeMedida queries whenever nothing is cached.
            /// </summary>
            private int? idItemDeEstoque;
            private int idUnidadeDeMedida;
            private int? idItemDeImobilizado;

            private Domain.Estoques.ItemDeEstoqueBO itemDeEstoque;
            private Domain.Estoques.UnidadeDeMedidaBO unidadeDeMedida;
            private Domain.Imobilizado.ItemDeImobilizadoBO itemDeImobilizado;


            /// <summary>
            /// These are plain values with no cached reference objects. IdContaDebito and
            /// IdCentroDeCusto here only store and notify their ids.
            /// </summary>
            private int idRequisicaoDeCompra;
            private string prioridade;
            private decimal quantidade;
            private string referencia;
            private string observacoes;
            private string nomeDoItem;
            private string aplicacao;
            private string referenciaAlternativa;
            private string destino;
            private int? idContaDebito;
            private int? idCentroDeCusto;

            #region Propriedades

            [JsonProperty]
            public int? IdItemDeEstoque
            {
                get { return this.idItemDeEstoque; }
                set
                {
                    if (Nullable.Equals(this.idItemDeEstoque, value)) { return; }
                    this.idItemDeEstoque = value;
                    // Notifies both the reference and the id, and drops the cached ItemDeEstoque,
                    // as the parent's id setters do.
                    this.NotifyPropertyChanged(NomesDePropriedades.ItemDeEstoque);
                    this.NotifyPropertyChanged(NomesDePropriedades.IdItemDeEstoque);
                    this.itemDeEstoque = null;
                }
            }

            [JsonProperty]
            public int IdRequisicaoDeCompra
            {
                get { return this.idRequisicaoDeCompra; }
                set
                {
                    // Set by AdicionaItem and by RequisicaoChanged. Because of the early return,
                    // stamping the same parent id again raises nothing.
                    if (this.idRequisicaoDeCompra == value) { return; }
                    this.idRequisicaoDeCompra = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.IdRequisicaoDeCompra);
                }
            }

            [JsonProperty]
            public string Prioridade
            {
                get { return this.prioridade; }
                set
                {
                    if (String.Equals(this.prioridade, value, StringComparison.Ordinal)) { return; }
                    this.prioridade = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.Prioridade);
                }
            }

            [JsonProperty]
            public decimal Quantidade
            {
                get { return this.quantidade; }
                set
                {
                    // Decimal.Equals compares numeric value, so 2.0 and 2.00 count as equal and
                    // raise no notification.
                    if (Decimal.Equals(this.quantidade, value)) { return; }
                    this.quantidade = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.Quantidade);
                }
            }

            [JsonProperty]
            public string Referencia
            {
                get { return this.referencia; }
                set
                {
                    if (String.Equals(this.referencia, value, StringComparison.Ordinal)) { return; }
                    this.referencia = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.Referencia);
                }
            }

            [JsonProperty]
            public string Observacoes
            {
                get { return this.observacoes; }
                set
                {
                    if (String.Equals(this.observacoes, value, StringComparison.Ordinal)) { return; }
                    this.observacoes = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.Observacoes);
                }
            }

            [JsonProperty]
            public string NomeDoItem
            {
                get { return this.nomeDoItem; }
                set
                {
                    if (String.Equals(this.nomeDoItem, value, StringComparison.Ordinal)) { return; }
                    this.nomeDoItem = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.NomeDoItem);
                }
            }

            [JsonProperty]
            public int IdUnidadeDeMedida
            {
                get { return this.idUnidadeDeMedida; }
                set
                {
                    if (this.idUnidadeDeMedida == value) { return; }
                    this.idUnidadeDeMedida = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.UnidadeDeMedida);
                    this.NotifyPropertyChanged(NomesDePropriedades.IdUnidadeDeMedida);
                    this.unidadeDeMedida = null;
                }
            }

            [JsonProperty]
            public string Aplicacao
            {
                get { return this.aplicacao; }
                set
                {
                    if (String.Equals(this.aplicacao, value, StringComparison.Ordinal)) { return; }
                    this.aplicacao = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.Aplicacao);
                }
            }

            [JsonProperty]
            public int? IdItemDeImobilizado
            {
                get { return this.idItemDeImobilizado; }
                set
                {
                    if (Nullable.Equals(this.idItemDeImobilizado, value)) { return; }
                    this.idItemDeImobilizado = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.ItemDeImobilizado);
                    this.NotifyPropertyChanged(NomesDePropriedades.IdItemDeImobilizado);
                    this.itemDeImobilizado = null;
                }
            }

            [JsonProperty]
            public string ReferenciaAlternativa
            {
                get { return this.referenciaAlternativa; }
                set
                {
                    if (String.Equals(this.referenciaAlternativa, value, StringComparison.Ordinal)) { return; }
                    this.referenciaAlternativa = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.ReferenciaAlternativa);
                }
            }

            [JsonProperty]
            public string Destino
            {
                get { return this.destino; }
                set
                {
                    if (String.Equals(this.destino, value, StringComparison.Ordinal)) { return; }
                    this.destino = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.Destino);
                }
            }

            [JsonProperty]
            public int? IdContaDebito
            {
                get { return this.idContaDebito; }
                set
                {
                    if (Nullable.Equals(this.idContaDebito, value)) { return; }
                    this.idContaDebito = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.IdContaDebito);
                }
            }

            [JsonProperty]
            public int? IdCentroDeCusto
            {
                get { return this.idCentroDeCusto; }
                set
                {
                    // Unlike the parent's IdCentroDeCusto, this notifies only its own name,
                    // because the item has no cost-center reference to reset.
                    if (Nullable.Equals(this.idCentroDeCusto, value)) { return; }
                    this.idCentroDeCusto = value;
                    this.NotifyPropertyChanged(NomesDePropriedades.IdCentroDeCusto);
                }
            }

            #endregion Propriedades

            #region Referências

            public Estoques.ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (this.itemDeEstoque != null) { return this.itemDeEstoque; }
                    // A null id means there is no stock item, so it returns null without a query.
                    // An id with no record throws.
                    if (!this.idItemDeEstoque.HasValue) { return null; }

                    this.itemDeEstoque = repositorio.ItensDeEstoque.Consulta(this.idItemDeEstoque.Value);
                    if (this.itemDeEstoque == null) { throw new Exception($"Item de estoque {this.idItemDeEstoque} não encontrado!"); }
                    // Always assigns this item's repository, replacing any the loaded object had.
                    // UnidadeDeMedida, by contrast, only fills in a missing one.
                    this.itemDeEstoque.Repositorio = this.repositorio;
                    return this.itemDeEstoque;
                }
            }

            public Estoques.UnidadeDeMedidaBO UnidadeDeMedida
            {
                get
                {
                    if (this.unidadeDeMedida != null) { return this.unidadeDeMedida; }

                    // There is no null-id shortcut: with idUnidadeDeMedida at 0 this still
                    // queries, and it throws if unit 0 does not exist.
                    this.unidadeDeMedida = this.repositorio.UnidadesDeMedida.ConsultaUnidade(this.idUnidadeDeMedida);
                    if (this.unidadeDeMedida == null) { throw new Exception($"Unidade de medida {this.idUnidadeDeMedida} não encontrada!"); }

                    this.unidadeDeMedida.Repositorio = this.unidadeDeMedida.Repositorio ?? this.repositorio;
                    return this.unidadeDeMedida;
                }
            }

            public Imobilizado.ItemDeImobilizadoBO ItemDeImobilizado
            {
                get
                {
                    if (this.itemDeImobilizado != null) { return this.itemDeImobilizado; }
                    if (!this.idItemDeImobilizado.HasValue) { return null; }

                    this.itemDeImobilizado = repositorio.ItensDoImobilizado.Consulta(this.idItemDeImobilizado.Value);
                    if (this.itemDeImobilizado == null) { throw new Exception($"Item de imobilizado {this.idItemDeImobilizado} não encontrado!"); }

                    // Replaces the repository the same way ItemDeEstoque does.
                    this.itemDeImobilizado.Repositorio = this.repositorio;
                    return this.itemDeImobilizado;
                }
            }

            #endregion Referências


            /// <summary>
            /// AdicionaItem subscribes this handler to the parent's PropertyChanged. It reacts only
            /// to changes named Id and Repositorio, copying the new id into IdRequisicaoDeCompra or
            /// the parent's repository into this item. Every other property name is ignored,
            /// including the status and header fields.
            /// </summary>
            public void RequisicaoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    // nameof(this.Id) is simply the text Id. The case labels compare property
                    // names only, not which object owns them.
                    case nameof(this.Id):
                        // sender must be a RequisicaoDeCompraBO. Otherwise the as-cast yields null
                        // and reading Id throws a NullReferenceException.
                        this.IdRequisicaoDeCompra = (sender as RequisicaoDeCompraBO).Id;
                        break;
                    case nameof(this.Repositorio):
                        // Assigns the field directly, so the item itself raises no notification
                        // for this change.
                        this.repositorio = (sender as RequisicaoDeCompraBO).Repositorio;
                        break;
                }
            }
        }

        #endregion Itens
    }
}
