/*
 * Holds five string constants used as property names for change notification, each value equal to
 * its identifier.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class CamposMunicipio
    {
        public const string CodigoIBGE = "CodigoIBGE";
        public const string CodigoTom = "CodigoTom";
        public const string Estado = "Estado";
        public const string IdEstado = "IdEstado";
        public const string Nome = "Nome";
    }
}
