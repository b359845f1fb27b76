using System;

namespace DataTransfer.DTO.annotation
{
    /// <summary>Marca a propriedade que guarda a data e a hora em que o registro foi criado.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DataHoraDaCriacaoAttribute : Attribute
    {
    }
}
