/*
 * Represents one scheduled occurrence of an obligation for a client, with its due date,
 * responsible user, status and document data. Setters record changed properties as
 * ObrigacoesAgendadasBOLoaded flags in the inherited loadedProperties. They also flag derived
 * values: Chave when the obligation, client or date changes, and Usuario when the user id changes.
 * Usuario is loaded lazily through the inherited repositorio field. Chave is the month-level key
 * used to match generated dates with stored items.
 */
using Domain.Administracao;
using System;

namespace Domain.Obrigacoes
{
    public class ObrigacaoAgendadaBO : BasicBO
    {
        #region Variáveis

        private int? idUsuario;
        private UsuarioBO usuario;

        private int id;
        private byte[] timeStamp;
        private int idCliente;
        private int? idObrigacao;
        private DateTime dataAgendada;
        private string nome;
        private string situacao;
        private string numeroDocumento;
        private DateTime? dataDaUltimaAtualizacao;
        private string observacao;

        #endregion Variáveis

        #region Propriedades

        public override int Id { get => id; set { if (this.id != value) { this.id = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.Id); } } }
        /// <summary>
        /// The static Equals compares arrays by reference, so a new array holding the same bytes
        /// still counts as a change.
        /// </summary>
        public override byte[] TimeStamp { get => timeStamp; set { if (!Equals(this.timeStamp, value)) { this.timeStamp = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.TimeStamp); } } }
        public int IdCliente { get => idCliente; set { if (this.idCliente != value) { this.idCliente = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.Chave); this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.IdCliente); } } }
        public int? IdObrigacao { get => idObrigacao; set { if (!Equals(this.idObrigacao, value)) { this.idObrigacao = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.Chave); this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.IdObrigacao); } } }
        /// <summary>
        /// Clearing the cached user makes the next Usuario read load the newly assigned one.
        /// </summary>
        public int? IdUsuario { get => idUsuario; set { if (!Equals(this.idUsuario, value)) { this.idUsuario = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.Usuario); this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.IdUsuario); this.usuario = null; } } }
        public DateTime DataAgendada { get => dataAgendada; set { if (!DateTime.Equals(this.dataAgendada, value)) { this.dataAgendada = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.Chave); this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.DataAgendada); } } }
        public string Nome { get => nome; set { if (!Equals(this.nome, value)) { this.nome = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.Nome); } } }
        public string Situacao { get => situacao; set { if (!Equals(this.situacao, value)) { this.situacao = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.Situacao); } } }
        public string NumeroDocumento { get => numeroDocumento; set { if (!Equals(this.numeroDocumento, value)) { this.numeroDocumento = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.NumeroDocumento); } } }
        public DateTime? DataDaUltimaAtualizacao { get => dataDaUltimaAtualizacao; set { if (!Equals(this.dataDaUltimaAtualizacao, value)) { this.dataDaUltimaAtualizacao = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.DataDaUltimaAtualizacao); } } }
        public string Observacao { get => observacao; set { if (!Equals(this.observacao, value)) { this.observacao = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.Observacao); } } }
        /// <summary>
        /// Returns the cached user when there is one, and null when IdUsuario is empty. Otherwise
        /// it loads the user once by id and throws if the repository returns none.
        /// </summary>
        public UsuarioBO Usuario
        {
            get
            {
                if (this.usuario != null)
                {
                    return this.usuario;
                }

                if (!this.idUsuario.HasValue)
                {
                    return null;
                }

                this.usuario = this.repositorio.Usuarios.Consulta((int)this.idUsuario);

                if (this.usuario == null)
                {
                    throw new Exception($"Usuário {this.idUsuario.Value} não encontrado!");
                }

                return this.usuario;
            }
        }
        /// <summary>
        /// Recomputed on every read from the current obligation, client and date.
        /// </summary>
        public string Chave => this.MontaChave(this.IdObrigacao, this.IdCliente, this.DataAgendada);

        #endregion Propriedades

        #region Métodos

        /// <summary>
        /// Concatenates a six-digit obligation id (000000 when null), a six-digit client id, a
        /// four-digit year and a two-digit month. The day is not part of it, so every date in a
        /// month yields the same key. For example, idObrigacao 12 and idCliente 345 start the key
        /// with 000012000345. Ids above 999999 print more digits and lengthen the key.
        /// </summary>
        public string MontaChave(int? idObrigacao, int idCliente, DateTime dataAgendada)
        {
            var o = idObrigacao.HasValue ? idObrigacao.Value.ToString("000000") : "000000";
            var c = idCliente.ToString("000000");

            var a = dataAgendada.Year.ToString("0000");
            var m = dataAgendada.Month.ToString("00");

            return o + c + a + m;
        }
        #endregion Métodos
    }
}
