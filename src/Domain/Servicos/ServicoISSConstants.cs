/*
 * Names five properties of an ISS service entry as string constants: the plain, Cnae, municipal
 * and national codes, plus the description.
 */
namespace Domain.Servicos
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class ServicoISSConstants
    {
        public const string Codigo = "Codigo";
        public const string CodigoCnae = "CodigoCnae";
        public const string CodigoMunicipal = "CodigoMunicipal";
        public const string CodigoNacional = "CodigoNacional";
        public const string Descricao = "Descricao";
    }
}
