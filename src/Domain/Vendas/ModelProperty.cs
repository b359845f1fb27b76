/*
 * Gathers sales-side property names as string constants, each equal to its constant's name and
 * listed alphabetically. Object names and their ids are separate strings: Cliente and IdCliente,
 * Contrato and IdContrato, Sacado and IdSacado, UnidadeDeNegocio and IdUnidadeDeNegocio, Origem
 * and IdOrigem, ContaDeReceita and IdContaDeReceita, so a change to either is announced under its
 * own name.
 */
namespace Domain.Vendas
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class ModelProperty
    {
        public const string Cliente = "Cliente";
        public const string ContaDeReceita = "ContaDeReceita";
        public const string Contrato = "Contrato";
        public const string DataDeCriacao = "DataDeCriacao";
        public const string DataDeVencimento = "DataDeVencimento";
        public const string Descricao = "Descricao";
        public const string IdCliente = "IdCliente";
        public const string IdContaContabil = "IdContaContabil";
        public const string IdContaDeReceita = "IdContaDeReceita";
        public const string IdContaDescontoComercial = "IdContaDescontoComercial";
        /// <summary>
        /// Differs from IdContaDeReceita only by the missing De; the two are distinct strings, and
        /// a listener for one does not see the other.
        /// </summary>
        public const string IdContaReceita = "IdContaReceita";
        public const string IdContaReceitaFrete = "IdContaReceitaFrete";
        public const string IdContrato = "IdContrato";
        public const string IdEmpresa = "IdEmpresa";
        public const string IdFaturaPadrao = "IdFaturaPadrao";
        public const string IdItemDeNotaFiscal = "IdItemDeNotaFiscal";
        public const string IdItemDeRecibo = "IdItemDeRecibo";
        public const string IdOrigem = "IdOrigem";
        public const string IdSacado = "IdSacado";
        public const string IdServico = "IdServico";
        public const string IdUnidadeDeNegocio = "IdUnidadeDeNegocio";
        /// <summary>
        /// IdUnidadeDeNegocio and IdUnidadeDeNegocioFrete, like IdContaReceita and
        /// IdContaReceitaFrete, are separate names for the general and the Frete variants.
        /// </summary>
        public const string IdUnidadeDeNegocioFrete = "IdUnidadeDeNegocioFrete";
        public const string IsFaturado = "IsFaturado";
        public const string Nome = "Nome";
        public const string NomeDaUnidade = "NomeDaUnidade";
        public const string NomeDoCentroDeCustos = "NomeDoCentroDeCustos";
        public const string NomeDoDepartamento = "NomeDoDepartamento";
        public const string NumeroDaDotacao = "NumeroDaDotacao";
        public const string NumeroDaNotaDeEmpenho = "NumeroDaNotaDeEmpenho";
        public const string Observacoes = "Observacoes";
        public const string OrdemDeServico = "OrdemDeServico";
        public const string Origem = "Origem";
        public const string Percentagem = "Percentagem";
        public const string PlacaOuIdentificacao = "PlacaOuIdentificacao";
        public const string Quantidade = "Quantidade";
        public const string Sacado = "Sacado";
        public const string SaldoFaturamentoAntecipado = "SaldoFaturamentoAntecipado";
        public const string Situacao = "Situacao";
        public const string UnidadeDeMedida = "UnidadeDeMedida";
        public const string UnidadeDeNegocio = "UnidadeDeNegocio";
        /// <summary>
        /// ValorAjuste, ValorTotal and ValorTotalAjustado are three different names; the constants
        /// carry no relation between the values they name.
        /// </summary>
        public const string ValorAjuste = "ValorAjuste";
        public const string ValorMateriais = "ValorMateriais";
        public const string ValorServicos = "ValorServicos";
        public const string ValorTotal = "ValorTotal";
        public const string ValorTotalAjustado = "ValorTotalAjustado";
        public const string ValorUnitario = "ValorUnitario";
    }
}
