/*
 * Forty-four string constants in the root Domain namespace, each equal to its own identifier.
 * Because C# is case-sensitive, this class Jr is distinct from Domain.Nuntec.jr and from
 * Domain.Financeiro.jrMov.
 */
namespace Domain
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Jr
    {
        /// <summary>
        /// Ativa and IsAtiva (below) are both present as different strings; a comparison against
        /// one never matches the other.
        /// </summary>
        public const string Ativa = "Ativa";
        public const string CustoMedio = "CustoMedio";
        public const string DataDeRealizacao = "DataDeRealizacao";
        public const string DataDeValidade = "DataDeValidade";
        public const string DataEHora = "DataEHora";
        public const string DataFinal = "DataFinal";
        public const string DataInicial = "DataInicial";
        public const string DataReferencia = "DataReferencia";
        public const string Descricao = "Descricao";
        public const string Historico = "Historico";
        public const string IdCentroDeCustos = "IdCentroDeCustos";
        public const string IdEmpresa = "IdEmpresa";
        public const string IdItem = "IdItem";
        public const string IdItemDeEstoque = "IdItemDeEstoque";
        public const string IdLocal = "IdLocal";
        public const string IdLote = "IdLote";
        public const string IdNatureza = "IdNatureza";
        public const string IdOrigem = "IdOrigem";
        public const string IdPesagem = "IdPesagem";
        public const string IdUnidadeDeMedida = "IdUnidadeDeMedida";
        public const string IdUnidadeDeNegocio = "IdUnidadeDeNegocio";
        public const string IdUnidadeDeVolume = "IdUnidadeDeVolume";
        public const string IdUnidadeMae = "IdUnidadeMae";
        public const string IdUsuario = "IdUsuario";
        public const string IsAtiva = "IsAtiva";
        public const string IsEntrada = "IsEntrada";
        public const string IsSaida = "IsSaida";
        public const string ItemDeEstoque = "ItemDeEstoque";
        /// <summary>
        /// LocalDeArmazenagem and LocalDePecuaria share the LocalDe prefix, and IdLocal above is a
        /// third, shorter name; each is its own exact string.
        /// </summary>
        public const string LocalDeArmazenagem = "LocalDeArmazenagem";
        public const string LocalDePecuaria = "LocalDePecuaria";
        public const string Lote = "Lote";
        public const string Multiplo = "Multiplo";
        public const string Natureza = "Natureza";
        public const string Nome = "Nome";
        public const string Numero = "Numero";
        /// <summary>
        /// NumeroDeLancamentos, NumeroDeVolumes and NumeroDocumento differ after a shared prefix;
        /// NumeroDocumento has no De before Documento, so the spelling must be copied as is.
        /// </summary>
        public const string NumeroDeLancamentos = "NumeroDeLancamentos";
        public const string NumeroDeVolumes = "NumeroDeVolumes";
        public const string NumeroDocumento = "NumeroDocumento";
        public const string Origem = "Origem";
        public const string Quantidade = "Quantidade";
        public const string SistemaDeContabilidade = "SistemaDeContabilidade";
        public const string UnidadeMae = "UnidadeMae";
        /// <summary>
        /// Valor and ValorTotal are distinct; Valor also appears with the same text in several
        /// Financeiro classes, and equal constants compare equal whichever class supplies them.
        /// </summary>
        public const string Valor = "Valor";
        public const string ValorTotal = "ValorTotal";
    }
}
