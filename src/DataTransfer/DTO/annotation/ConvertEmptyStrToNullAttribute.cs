using System;

namespace DataTransfer.DTO.annotation
{
    /// <summary>Marca a propriedade cujo valor vazio é gravado como nulo.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ConvertEmptyStrToNullAttribute : Attribute
    {
    }
}
