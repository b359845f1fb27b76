/*
 * Holds string constants used as property names for change notification, each value equal to its
 * identifier. Renaming a property means updating the matching string here.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Prop
    {
        /// <summary>
        /// Cliente and IdCliente, Empresa and IdEmpresa, Fatura and IdFatura, and UnidadeDeNegocio
        /// and IdUnidadeDeNegocio are pairs of distinct names, one for the object and one for its
        /// id.
        /// </summary>
        public const string Cliente = "Cliente";
        public const string Empresa = "Empresa";
        public const string Fatura = "Fatura";
        public const string IdCliente = "IdCliente";
        public const string IdEmpresa = "IdEmpresa";
        public const string IdFatura = "IdFatura";
        public const string IdUnidadeDeNegocio = "IdUnidadeDeNegocio";
        public const string LancamentoContabil = "LancamentoContabil";
        public const string UnidadeDeNegocio = "UnidadeDeNegocio";
        /// <summary>
        /// Most of the Valor… names come in pairs that differ only in suffix, such as
        /// ValorDosJurosAReceber and ValorDosJurosRecebidos. Each name in a pair is a separate
        /// notification.
        /// </summary>
        public const string ValorDaMultaAReceber = "ValorDaMultaAReceber";
        public const string ValorDaMultaRecebida = "ValorDaMultaRecebida";
        public const string ValorDaVariacaoCambial = "ValorDaVariacaoCambial";
        public const string ValorDaVariacaoCambialRecebida = "ValorDaVariacaoCambialRecebida";
        public const string ValorDeOutrosAcrescimosAReceber = "ValorDeOutrosAcrescimosAReceber";
        public const string ValorDeOutrosAcrescimosRecebidos = "ValorDeOutrosAcrescimosRecebidos";
        public const string ValorDosDescontosAAplicar = "ValorDosDescontosAAplicar";
        public const string ValorDosDescontosAplicados = "ValorDosDescontosAplicados";
        public const string ValorDosJurosAReceber = "ValorDosJurosAReceber";
        public const string ValorDosJurosRecebidos = "ValorDosJurosRecebidos";
        public const string ValorParaRecebimento = "ValorParaRecebimento";
        public const string ValorPrincipal = "ValorPrincipal";
        public const string ValorPrincipalRecebido = "ValorPrincipalRecebido";
    }
}
