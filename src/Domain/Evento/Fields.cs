/*
 * Holds string constants used as property names for change notification, each value equal to its
 * identifier.
 */
namespace Domain.Evento
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Fields
    {
        public const string Classe = "Classe";
        public const string Dados = "Dados";
        /// <summary>
        /// The creation and processing date-times are two distinct names, each notified separately.
        /// </summary>
        public const string DataEHoraDaCriacao = "DataEHoraDaCriacao";
        public const string DataEHoraDoProcessamento = "DataEHoraDoProcessamento";
        public const string Id = "Id";
        public const string IdOrigem = "IdOrigem";
        public const string IdUsuario = "IdUsuario";
        public const string Origem = "Origem";
        public const string TimeStamp = "TimeStamp";
    }
}
