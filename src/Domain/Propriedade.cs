/*
 * Collects general property names as string constants, each value equal to its constant's name and
 * kept in alphabetical order; being const, their text is copied into every caller when it is
 * built. Several values, such as Nome, IdItemDeEstoque and IdVersao, match constants in Coluna
 * letter for letter, and equal strings compare equal, so the text alone does not show which class
 * supplied it.
 */
namespace Domain
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Propriedade
    {
        public const string ArquivadoEm = "ArquivadoEm";
        public const string Ativo = "Ativo";
        public const string Classe = "Classe";
        public const string Comentarios = "Comentarios";
        public const string Dados = "Dados";
        public const string DataDeCancelamento = "DataDeCancelamento";
        public const string DataDeEmissao = "DataDeEmissao";
        public const string DataEHora = "DataEHora";
        public const string Email = "Email";
        public const string Extensao = "Extensao";
        /// <summary>
        /// The bare Id name, distinct from every IdX name below, such as IdObjeto or IdOrigem.
        /// </summary>
        public const string Id = "Id";
        public const string IdElementoDeInterface = "IdElementoDeInterface";
        public const string IdFiltro = "IdFiltro";
        public const string IdGranja = "IdGranja";
        public const string IdItemDeEstoque = "IdItemDeEstoque";
        public const string IdObjeto = "IdObjeto";
        /// <summary>
        /// IdOrigem and Origem are separate names, as are IdPerfil and Perfil, so an object change
        /// and an id change are notified under different strings.
        /// </summary>
        public const string IdOrigem = "IdOrigem";
        public const string IdPasta = "IdPasta";
        public const string IdPedidoDeRacao = "IdPedidoDeRacao";
        public const string IdPerfil = "IdPerfil";
        public const string IdRomaneio = "IdRomaneio";
        public const string IdTipoDeDocumento = "IdTipoDeDocumento";
        public const string IdUsuario = "IdUsuario";
        public const string IdUsuarioGestor = "IdUsuarioGestor";
        public const string IdVariavel = "IdVariavel";
        public const string IdVersao = "IdVersao";
        public const string IsDescontoFixado = "IsDescontoFixado";
        public const string IsSummary = "IsSummary";
        public const string Itens = "Itens";
        public const string Nome = "Nome";
        /// <summary>
        /// NomeDaGranja and NomeDoItemDeEstoque are names for display texts beside IdGranja and
        /// IdItemDeEstoque; each pair uses two different strings.
        /// </summary>
        public const string NomeDaGranja = "NomeDaGranja";
        public const string NomeDoItemDeEstoque = "NomeDoItemDeEstoque";
        public const string NomeDoParametro = "NomeDoParametro";
        public const string Numero = "Numero";
        public const string Observacao = "Observacao";
        public const string Origem = "Origem";
        public const string PercentagemDesconto = "PercentagemDesconto";
        public const string PercentagemObservada = "PercentagemObservada";
        public const string Perfil = "Perfil";
        public const string PesoBase = "PesoBase";
        public const string PesoDesconto = "PesoDesconto";
        /// <summary>
        /// Quantidade and its five suffixed forms are six different names; a listener must name
        /// each one it cares about.
        /// </summary>
        public const string Quantidade = "Quantidade";
        public const string QuantidadeAjustada = "QuantidadeAjustada";
        public const string QuantidadeEmbarcada = "QuantidadeEmbarcada";
        public const string QuantidadeEntregue = "QuantidadeEntregue";
        public const string QuantidadePorBatelada = "QuantidadePorBatelada";
        public const string QuantidadeProgramada = "QuantidadeProgramada";
        public const string SaldoAProduzir = "SaldoAProduzir";
        public const string Senha = "Senha";
        public const string Tamanho = "Tamanho";
        public const string TimeStamp = "TimeStamp";
        public const string Tipo = "Tipo";
        public const string ValorAlcadaCompras = "ValorAlcadaCompras";
    }
}
