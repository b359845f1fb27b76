/*
 * Sixty-five string constants in Domain, each equal to its own identifier, giving one compile-time
 * spelling per name. Several texts (AnoInicial, Dia, Email, IdCliente, IdObrigacao, IdUsuario,
 * MesInicial, Nome, Observacao) also exist in JsonResources with identical values; equal constants
 * compare equal whichever class they come from.
 */
namespace Domain
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class NomesDasPropriedades
    {
        public const string AnoInicial = "AnoInicial";
        /// <summary>
        /// CategoriaAnterior and CategoriaSeguinte have Id-prefixed twins below; each of the four
        /// is a separate string.
        /// </summary>
        public const string CategoriaAnterior = "CategoriaAnterior";
        public const string CategoriaSeguinte = "CategoriaSeguinte";
        public const string CnpjCpfDoCliente = "CnpjCpfDoCliente";
        public const string ConsiderarContasAPagarVencidas = "ConsiderarContasAPagarVencidas";
        public const string ConsiderarContasAReceberVencidas = "ConsiderarContasAReceberVencidas";
        public const string ConsiderarOrdensDeCompra = "ConsiderarOrdensDeCompra";
        public const string ConsiderarServicosAFaturar = "ConsiderarServicosAFaturar";
        public const string CriterioVencimento = "CriterioVencimento";
        public const string DataAlteracao = "DataAlteracao";
        public const string DataDeCancelamento = "DataDeCancelamento";
        public const string DataDeEmissao = "DataDeEmissao";
        /// <summary>
        /// DataDoCambioInicial and DataDoCambioFinal, like the TaxaDeCambio pair below, are
        /// distinct texts told apart only by their final word.
        /// </summary>
        public const string DataDoCambioFinal = "DataDoCambioFinal";
        public const string DataDoCambioInicial = "DataDoCambioInicial";
        public const string DataEHoraDeCriacao = "DataEHoraDeCriacao";
        public const string Dia = "Dia";
        public const string Email = "Email";
        public const string Granja = "Granja";
        /// <summary>
        /// Id is the shortest name here and the start of every Id-prefixed constant, so only
        /// whole-string equality keeps it from matching IdCliente and the rest.
        /// </summary>
        public const string Id = "Id";
        public const string IdCategoriaAnterior = "IdCategoriaAnterior";
        public const string IdCategoriaSeguinte = "IdCategoriaSeguinte";
        public const string IdCliente = "IdCliente";
        public const string IdDocumento = "IdDocumento";
        public const string IdGrade = "IdGrade";
        public const string IdGranja = "IdGranja";
        public const string IdItemDeEstoque = "IdItemDeEstoque";
        public const string IdMoeda = "IdMoeda";
        public const string IdObrigacao = "IdObrigacao";
        public const string IdPedido = "IdPedido";
        public const string IdSituacaoDoCambio = "IdSituacaoDoCambio";
        public const string IdUsuario = "IdUsuario";
        public const string IsAtiva = "IsAtiva";
        /// <summary>
        /// IsCambioFixado, IsExigeLimpezaDeLinha and IsMedicada are names only; the class holds no
        /// flags or values besides these strings.
        /// </summary>
        public const string IsCambioFixado = "IsCambioFixado";
        public const string IsExigeLimpezaDeLinha = "IsExigeLimpezaDeLinha";
        public const string IsMedicada = "IsMedicada";
        public const string Itens = "Itens";
        public const string MesInicial = "MesInicial";
        public const string Moeda = "Moeda";
        public const string Nome = "Nome";
        public const string NomeDoCliente = "NomeDoCliente";
        public const string NomeDoUsuario = "NomeDoUsuario";
        /// <summary>
        /// NomeDoUsuario and NomeDoUsuarioCriador share a prefix; NomeDoUsuario also appears in
        /// Domain.Nuntec.jr, but there as a PropertyChangedEventArgs, not a string.
        /// </summary>
        public const string NomeDoUsuarioCriador = "NomeDoUsuarioCriador";
        public const string Numero = "Numero";
        public const string NumeroDaVersao = "NumeroDaVersao";
        public const string Observacao = "Observacao";
        public const string Quantidade = "Quantidade";
        public const string QuantidadeAjustada = "QuantidadeAjustada";
        public const string QuantidadePorBatelada = "QuantidadePorBatelada";
        public const string Selecionado = "Selecionado";
        public const string TaxaDeCambioFinal = "TaxaDeCambioFinal";
        public const string TaxaDeCambioInicial = "TaxaDeCambioInicial";
        /// <summary>
        /// TimeStamp keeps a capital S; a comparison with Timestamp fails because default string
        /// equality is case-sensitive.
        /// </summary>
        public const string TimeStamp = "TimeStamp";
        public const string TipoDeDocumento = "TipoDeDocumento";
        /// <summary>
        /// The three ValorDaVariacaoCambial names differ only in their suffix: DoPrincipal,
        /// DosJuros and Total.
        /// </summary>
        public const string ValorDaVariacaoCambialDoPrincipal = "ValorDaVariacaoCambialDoPrincipal";
        public const string ValorDaVariacaoCambialDosJuros = "ValorDaVariacaoCambialDosJuros";
        public const string ValorDaVariacaoCambialTotal = "ValorDaVariacaoCambialTotal";
        /// <summary>
        /// ValorDosJuros, ValorPrincipal and ValorTotal each come with AoCambioInicial and
        /// AoCambioFinal variants, nine names in all, every one a distinct string.
        /// </summary>
        public const string ValorDosJuros = "ValorDosJuros";
        public const string ValorDosJurosAoCambioFinal = "ValorDosJurosAoCambioFinal";
        public const string ValorDosJurosAoCambioInicial = "ValorDosJurosAoCambioInicial";
        public const string ValorPrincipal = "ValorPrincipal";
        public const string ValorPrincipalAoCambioFinal = "ValorPrincipalAoCambioFinal";
        public const string ValorPrincipalAoCambioInicial = "ValorPrincipalAoCambioInicial";
        public const string ValorTotal = "ValorTotal";
        public const string ValorTotalAoCambioFinal = "ValorTotalAoCambioFinal";
        public const string ValorTotalAoCambioInicial = "ValorTotalAoCambioInicial";
    }
}
