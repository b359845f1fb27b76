namespace DataTransfer.DTO.annotation
{
    /// <summary>Tipo da coluna do banco de dados em que o valor de uma propriedade descritiva é gravado.</summary>
    public enum JsonTypeDB
    {
        TEXT
    }
}
