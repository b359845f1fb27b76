/*
 * Holds one assignment of an obligation to a client, with an optional responsible user, the
 * client-specific start day, month and year, and an e-mail. Each setter stores the value and, only
 * when it differs from the current one, adds the matching ObrigacoesAgendadasBOLoaded flag to the
 * inherited loadedProperties.
 */
using Domain.Administracao;

namespace Domain.Obrigacoes
{
    public class AtribuicaoDeObrigacaoBO : BasicBO
    {
        #region Variáveis

        private int idObrigacao;
        private int idCliente;
        private int? idUsuario;
        private int? dia;
        private int? mesInicial;
        private int? anoInicial;
        private string email;

        #endregion Variáveis

        #region Propriedades

        public int IdObrigacao { get => idObrigacao; set { if (this.idObrigacao != value) { this.idObrigacao = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.IdObrigacao); } } }
        public int IdCliente { get => idCliente; set { if (this.idCliente != value) { this.idCliente = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.IdCliente); } } }
        /// <summary>
        /// The static Equals treats null and null as equal, so assigning null to an already null
        /// value records no flag.
        /// </summary>
        public int? IdUsuario { get => idUsuario; set { if (!Equals(this.idUsuario, value)) { this.idUsuario = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.IdUsuario); } } }
        public int? Dia { get => dia; set { if (!Equals(this.dia, value)) { this.dia = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.Dia); } } }
        public int? MesInicial { get => mesInicial; set { if (!Equals(this.mesInicial, value)) { this.mesInicial = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.MesInicial); } } }
        public int? AnoInicial { get => anoInicial; set { if (!Equals(this.anoInicial, value)) { this.anoInicial = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.AnoInicial); } } }
        public string Email { get => email; set { if (!Equals(this.email, value)) { this.email = value; this.loadedProperties.Add((int)ObrigacoesAgendadasBOLoaded.Email); } } }

        #endregion Propriedades
    }
}
