/*
 * Holds string constants that serve as property names for change notification. Each value is
 * spelled exactly like its identifier, so renaming a property means editing the string here too. A
 * misspelt value still compiles.
 */
namespace Domain.Administracao
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class Att
    {
        /// <summary>
        /// The constants are sorted alphabetically, which makes duplicates easy to spot. Two
        /// constants with equal values would still compile.
        /// </summary>
        public const string CodigoDaOperacao = "CodigoDaOperacao";
        public const string CodigoDaSituacao = "CodigoDaSituacao";
        public const string Dados = "Dados";
        public const string DataDaAvaliacao = "DataDaAvaliacao";
        public const string DataDaSolicitacao = "DataDaSolicitacao";
        public const string DataEHora = "DataEHora";
        public const string Descricao = "Descricao";
        public const string Dominio = "Dominio";
        public const string Duracao = "Duracao";
        public const string EmailParaResposta = "EmailParaResposta";
        public const string IdEmpresa = "IdEmpresa";
        public const string IdOrigem = "IdOrigem";
        public const string IdUsuario = "IdUsuario";
        public const string IdUsuarioAvaliador = "IdUsuarioAvaliador";
        public const string IdUsuarioSolicitante = "IdUsuarioSolicitante";
        public const string Ip = "Ip";
        /// <summary>
        /// Each of the Is… names keeps its Is prefix in the value, so the property being notified
        /// must carry that prefix too.
        /// </summary>
        public const string IsAjusteDeEstoque = "IsAjusteDeEstoque";
        public const string IsAlteracaoDeDuplicatasDeFaturaDeVenda = "IsAlteracaoDeDuplicatasDeFaturaDeVenda";
        public const string IsAlteracaoDeDuplicatasDeNFDeVenda = "IsAlteracaoDeDuplicatasDeNFDeVenda";
        public const string IsAlteracaoDeVencimentoDeContaAPagar = "IsAlteracaoDeVencimentoDeContaAPagar";
        public const string IsAlteracaoDeVencimentoDeContaAReceber = "IsAlteracaoDeVencimentoDeContaAReceber";
        public const string IsAprovada = "IsAprovada";
        public const string IsCancelada = "IsCancelada";
        public const string IsCompraSemOrdem = "IsCompraSemOrdem";
        public const string IsIndeferida = "IsIndeferida";
        public const string IsMedicaoAcimaDaContratada = "IsMedicaoAcimaDaContratada";
        public const string IsPagamentoDeTituloComAcrescimo = "IsPagamentoDeTituloComAcrescimo";
        public const string IsPendente = "IsPendente";
        public const string IsSslHabilitado = "IsSslHabilitado";
        public const string IsVisivel = "IsVisivel";
        public const string Justificativa = "Justificativa";
        public const string Nome = "Nome";
        public const string NomeDaColuna = "NomeDaColuna";
        public const string NomeDaTela = "NomeDaTela";
        public const string NomeDoComputador = "NomeDoComputador";
        public const string NomeDoUsuario = "NomeDoUsuario";
        public const string Porta = "Porta";
        public const string Protegido = "Protegido";
        public const string Senha = "Senha";
        public const string ServidorSMTP = "ServidorSMTP";
        /// <summary>
        /// Tela, Transacao, Ip, NomeDoComputador, NomeDoUsuario, DataEHora and Duracao share their
        /// spelling with the properties of TransacaoRealizadaDTO.
        /// </summary>
        public const string Tela = "Tela";
        public const string Token = "Token";
        public const string Transacao = "Transacao";
        public const string Usuario = "Usuario";
        public const string UsuarioSolicitante = "UsuarioSolicitante";
        public const string Valor = "Valor";
        /// <summary>
        /// The ValorAs… names give one entry per type suffix. ValorAsNulableInt keeps that exact
        /// spelling in both the identifier and the value, and the notified property name must match
        /// it.
        /// </summary>
        public const string ValorAsBool = "ValorAsBool";
        public const string ValorAsDateTime = "ValorAsDateTime";
        public const string ValorAsDecimal = "ValorAsDecimal";
        public const string ValorAsInt = "ValorAsInt";
        public const string ValorAsIntList = "ValorAsIntList";
        public const string ValorAsNulableInt = "ValorAsNulableInt";
        public const string ValorAsNullableDateTime = "ValorAsNullableDateTime";
    }
}
