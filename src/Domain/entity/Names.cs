/*
 * Each constant's value equals its own identifier, for example Names.Nome is "Nome". The compiler
 * does not tie these strings to any property, so renaming a property does not update its constant.
 */
namespace Domain.entity
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Names
    {
        /// <summary>
        /// The constants are kept in ordinal alphabetical order, for example TimeStamp before Tipo,
        /// so a new entry should be placed in order.
        /// </summary>
        public const string Caption = "Caption";
        /// <summary>
        /// CustoMedio and Quantidade match property names of SaldoDeEstoqueDTO, but only by string.
        /// </summary>
        public const string CustoMedio = "CustoMedio";
        public const string Data = "Data";
        public const string DataEHora = "DataEHora";
        public const string Historico = "Historico";
        public const string Id = "Id";
        public const string IdAbastecimentoDeCombustivel = "IdAbastecimentoDeCombustivel";
        public const string IdAnoAgricola = "IdAnoAgricola";
        public const string IdCentroDeCusto = "IdCentroDeCusto";
        public const string IdContaContabilContraPartida = "IdContaContabilContraPartida";
        public const string IdContaCorrente = "IdContaCorrente";
        public const string IdContaDeAdiantamento = "IdContaDeAdiantamento";
        public const string IdEmpresa = "IdEmpresa";
        public const string IdGranja = "IdGranja";
        public const string IdImovelRural = "IdImovelRural";
        public const string IdItemDeEstoque = "IdItemDeEstoque";
        public const string IdLocalArmazenagem = "IdLocalArmazenagem";
        public const string IdMovimentacaoFinanceira = "IdMovimentacaoFinanceira";
        public const string IdOrdemDeCompra = "IdOrdemDeCompra";
        public const string IdOrigemDaBaixa = "IdOrigemDaBaixa";
        public const string IdUnidadeDeNegocio = "IdUnidadeDeNegocio";
        public const string IdUsuario = "IdUsuario";
        public const string Integracoes = "Integracoes";
        public const string Natureza = "Natureza";
        /// <summary>
        /// Nome also exists with the same value in PropriedadeCategoriaDeFinanciamento. The two are
        /// separate constants, so changing one does not change the other.
        /// </summary>
        public const string Nome = "Nome";
        public const string NomeDaGranja = "NomeDaGranja";
        public const string NomeDoCentroDeCusto = "NomeDoCentroDeCusto";
        public const string NomeDoItemDeEstoque = "NomeDoItemDeEstoque";
        public const string NomeDoUsuario = "NomeDoUsuario";
        public const string NumeroDocumento = "NumeroDocumento";
        public const string OrigemDaBaixa = "OrigemDaBaixa";
        public const string Partidas = "Partidas";
        public const string PrecoUnitario = "PrecoUnitario";
        public const string Quantidade = "Quantidade";
        public const string Saldo = "Saldo";
        /// <summary>
        /// Matches the TimeStamp property name carried by many of the DTOs.
        /// </summary>
        public const string TimeStamp = "TimeStamp";
        public const string Tipo = "Tipo";
        public const string Valor = "Valor";
        /// <summary>
        /// ValorCredito and ValorDebito match the property names of LancamentoIRPFDTO.Partida, and
        /// the match is by string only.
        /// </summary>
        public const string ValorCredito = "ValorCredito";
        public const string ValorDebito = "ValorDebito";
    }
}
