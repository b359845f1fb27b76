/*
 * Holds the agricultural-planning property names as string constants, each value spelled exactly
 * like its constant and listed in alphabetical order, for code that passes a property name as
 * text. Because they are const, the values are copied into every calling assembly at compile time,
 * so changing one only reaches callers once they are rebuilt.
 */
namespace Domain.PlanejamentoAgricola
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Coluna
    {
        /// <summary>
        /// AnoAgricola and IdAnoAgricola are distinct strings, as are CentroDeCusto, Cultura,
        /// Empresa, Fazenda, Talhao and Variedade against their Id forms, so a notice for the
        /// object does not name its id property, or the reverse.
        /// </summary>
        public const string AnoAgricola = "AnoAgricola";
        public const string Area = "Area";
        public const string Ativa = "Ativa";
        public const string CentroDeCusto = "CentroDeCusto";
        public const string CoeficienteDeAjuste = "CoeficienteDeAjuste";
        public const string CoeficienteDeUso = "CoeficienteDeUso";
        public const string Cultura = "Cultura";
        public const string CustoPorUnidadeDeArea = "CustoPorUnidadeDeArea";
        public const string CustoVariavelTotal = "CustoVariavelTotal";
        public const string DataDePlantioFinal = "DataDePlantioFinal";
        public const string DataDePlantioInicial = "DataDePlantioInicial";
        public const string DataMedia = "DataMedia";
        public const string Descricao = "Descricao";
        public const string Empresa = "Empresa";
        public const string Fazenda = "Fazenda";
        public const string Germinacao = "Germinacao";
        public const string IdAnoAgricola = "IdAnoAgricola";
        public const string IdCentroDeCusto = "IdCentroDeCusto";
        public const string IdContaContabil = "IdContaContabil";
        public const string IdCultura = "IdCultura";
        public const string IdEmpresa = "IdEmpresa";
        public const string IdFazenda = "IdFazenda";
        public const string IdItemDeEstoque = "IdItemDeEstoque";
        public const string IdLavoura = "IdLavoura";
        public const string IdServico = "IdServico";
        public const string IdTalhao = "IdTalhao";
        public const string IdUnidadeDeNegocio = "IdUnidadeDeNegocio";
        public const string IdVariedade = "IdVariedade";
        public const string IdVersao = "IdVersao";
        public const string InscricaoEstadual = "InscricaoEstadual";
        public const string Nome = "Nome";
        /// <summary>
        /// A single name of its own, separate from both Cultura and Variedade; a listener watching
        /// those two does not see this one.
        /// </summary>
        public const string NomeDaCulturaEVariedade = "NomeDaCulturaEVariedade";
        public const string NumeroDeAplicacoes = "NumeroDeAplicacoes";
        public const string OrdemDePlantio = "OrdemDePlantio";
        public const string PercentagemColhida = "PercentagemColhida";
        public const string Pms = "Pms";
        public const string Populacao = "Populacao";
        public const string PrecoDeCompra = "PrecoDeCompra";
        public const string PrecoUnitario = "PrecoUnitario";
        public const string ProducaoEstimada = "ProducaoEstimada";
        public const string Produtividade = "Produtividade";
        /// <summary>
        /// QuantidadeTotalDeSementes and QuantidadeUnitariaDeSementes are two separate names, one
        /// for the total and one for the unit quantity of seeds.
        /// </summary>
        public const string QuantidadeTotalDeSementes = "QuantidadeTotalDeSementes";
        public const string QuantidadeUnitariaDeSementes = "QuantidadeUnitariaDeSementes";
        public const string Safra = "Safra";
        public const string Sequencia = "Sequencia";
        public const string Situacao = "Situacao";
        public const string Talhao = "Talhao";
        public const string TipoDeCultura = "TipoDeCultura";
        public const string Variedade = "Variedade";
    }
}
