namespace Domain.Integracao
{
    /// <summary>
    /// Pairs an authentication token with a database name.
    /// </summary>
    public class TokenDeAutenticacaoBO
    {
        /// <summary>
        /// Token que pode ser utilizado para autenticação.
        /// </summary>
        public string Token { get; set; }
        public string NomeDoBancoDeDados { get; set; }
    }
}
