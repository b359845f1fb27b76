/*
 * Groups property names by the class that owns them: each nested static class holds its own
 * constants, reached as SPs.ContratoDeServicos.Valor or SPs.Culturas.Nome, with every value equal
 * to its constant's name. Nesting lets the same name, such as Ativo, sit in both classes without
 * clashing; the strings themselves are still equal, and equal to Propriedade.Ativo, so only the
 * constant used tells them apart in code.
 */
namespace Domain
{
    /// <summary>Nomes das propriedades, por classe.</summary>
    public static class SPs
    {
        /// <summary>
        /// Thirty-one names for a service contract; Valor and ValorTotal, and IdCliente and
        /// IdSacado, are distinct pairs, each notified under its own string and not
        /// interchangeable.
        /// </summary>
        public static class ContratoDeServicos
        {
            public const string Ativo = "Ativo";
            public const string Comissao = "Comissao";
            public const string DataContratacao = "DataContratacao";
            public const string DataDeVencimento = "DataDeVencimento";
            public const string DataDoUltimoReajuste = "DataDoUltimoReajuste";
            public const string DataInicio = "DataInicio";
            public const string DataTermino = "DataTermino";
            public const string DescricaoParaNF = "DescricaoParaNF";
            public const string DiaDeVencimento = "DiaDeVencimento";
            public const string FormaDeCobranca = "FormaDeCobranca";
            public const string FormaDeRemuneracao = "FormaDeRemuneracao";
            public const string IdCliente = "IdCliente";
            public const string IdContaDeReceita = "IdContaDeReceita";
            public const string IdContrato = "IdContrato";
            public const string IdEmpresa = "IdEmpresa";
            public const string IdItem = "IdItem";
            public const string IdRepresentante = "IdRepresentante";
            public const string IdSacado = "IdSacado";
            public const string IdServico = "IdServico";
            public const string IdUnidadeDeNegocio = "IdUnidadeDeNegocio";
            public const string NomeDoIndiceDeReajuste = "NomeDoIndiceDeReajuste";
            public const string NomeDoProjeto = "NomeDoProjeto";
            public const string NumeroContrato = "NumeroContrato";
            public const string NumeroDaNotaFiscal = "NumeroDaNotaFiscal";
            public const string Observacao = "Observacao";
            public const string Parcelas = "Parcelas";
            public const string Situacao = "Situacao";
            public const string SituacaoDoProjeto = "SituacaoDoProjeto";
            public const string Valor = "Valor";
            public const string ValorTotal = "ValorTotal";
            public const string VencimentoPrimeiraFatura = "VencimentoPrimeiraFatura";
        }

        /// <summary>
        /// Twelve names for a crop; ContaCmv and ContaCulturasEmFormacao each have a separate Id
        /// form, while IdContaDeReceita and IdUnidadeDeMedida appear only as ids.
        /// </summary>
        public static class Culturas
        {
            public const string Ativo = "Ativo";
            public const string Cobertura = "Cobertura";
            public const string Comercial = "Comercial";
            public const string ContaCmv = "ContaCmv";
            public const string ContaCulturasEmFormacao = "ContaCulturasEmFormacao";
            /// <summary>
            /// Names a conversion factor only; this class holds no factor value itself.
            /// </summary>
            public const string FatorDeConversaoBushelSaca = "FatorDeConversaoBushelSaca";
            public const string IdContaCmv = "IdContaCmv";
            public const string IdContaCulturasEmFormacao = "IdContaCulturasEmFormacao";
            public const string IdContaDeReceita = "IdContaDeReceita";
            public const string IdUnidadeDeMedida = "IdUnidadeDeMedida";
            public const string Nome = "Nome";
            public const string PesoEspecifico = "PesoEspecifico";
        }
    }
}
