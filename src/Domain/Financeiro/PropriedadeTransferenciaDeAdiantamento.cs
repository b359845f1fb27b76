/*
 * Eight string constants whose values equal their identifiers, so code comparing names against
 * them matches by exact, case-sensitive text.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class PropriedadeTransferenciaDeAdiantamento
    {
        public const string AnoAgricola = "AnoAgricola";
        public const string ContratoDeMutuo = "ContratoDeMutuo";
        public const string DataReferencia = "DataReferencia";
        public const string IdClienteDeDestino = "IdClienteDeDestino";
        /// <summary>
        /// IdClienteDeOrigem and IdClienteDeDestino differ only in their suffix; swapping them
        /// still compiles but names the other side.
        /// </summary>
        public const string IdClienteDeOrigem = "IdClienteDeOrigem";
        public const string IdEmpresaDeDestino = "IdEmpresaDeDestino";
        public const string IdEmpresaDeOrigem = "IdEmpresaDeOrigem";
        public const string Valor = "Valor";
    }
}
