using System;

namespace DataTransfer.DTO.annotation
{
    /// <summary>Marca a propriedade que guarda a data e a hora em que o registro foi processado.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DataHoraDoProcessamentoAttribute : Attribute
    {
    }
}
