namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class PropriedadeCategoriaDeFinanciamento
    {
        public const string Nome = "Nome";
    }
}
