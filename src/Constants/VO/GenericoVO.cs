namespace Constants.VO
{
    /// <summary>Par id/nome usado para normalizar listas de DTOs.</summary>
    public class GenericoVO
    {
        public int Id { get; set; }
        public string Nome { get; set; }

        public GenericoVO(int id, string nome)
        {
            Id = id;
            Nome = nome;
        }
    }
}
