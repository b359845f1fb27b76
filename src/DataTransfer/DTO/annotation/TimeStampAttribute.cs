using System;

namespace DataTransfer.DTO.annotation
{
    /// <summary>Marca a propriedade que guarda a versão (rowversion) do registro.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TimeStampAttribute : Attribute
    {
    }
}
