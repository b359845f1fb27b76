namespace Constants.VO
{
    /// <summary>Dados resumidos de uma conta contábil, usados para normalizar listas de DTOs.</summary>
    public class ContaContabilVO
    {
        public int Id { get; set; }
        public int CodigoReduzido { get; set; }
        public string Classificacao { get; set; }
        public string Nome { get; set; }

        public ContaContabilVO(int id, int codigoReduzido, string classificacao, string nome)
        {
            Id = id;
            CodigoReduzido = codigoReduzido;
            Classificacao = classificacao;
            Nome = nome;
        }
    }
}
