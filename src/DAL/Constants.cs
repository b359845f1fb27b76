/*
 * Groups string names per entity, each value equal to its own identifier, so callers refer to
 * these names through symbols instead of literals.
 */
namespace DAL
{
    /// <summary>
    /// Because these are const, their values are copied into each calling assembly at compile time,
    /// so a changed value reaches other assemblies only after they are rebuilt.
    /// </summary>
    public static class Constants
    {
        public static class CentroDeCusto
        {
            public const string IdUnidade = "IdUnidade";
            public const string UnidadeDeNegocio = "UnidadeDeNegocio";
            public const string Nome = "Nome";
            public const string Ativo = "Ativo";
            public const string Tipo = "Tipo";
            public const string IdUnidadeDeMedida = "IdUnidadeDeMedida";
            public const string Capacidade = "Capacidade";
            public const string IdItemDeEstoque = "IdItemDeEstoque";
            public const string QuantidadeProduzida = "QuantidadeProduzida";
            public const string Periodo = "Periodo";
            public const string Origem = "Origem";
            public const string IdOrigem = "IdOrigem";
            public const string IdEmpresa = "IdEmpresa";
        }

        public static class ContaDoBudget
        {
            public const string Nome = "Nome";
            public const string IdContaMae = "IdContaMae";
            public const string Grau = "Grau";
            public const string Ordem = "Ordem";
            public const string Natureza = "Natureza";
        }
    }
}
