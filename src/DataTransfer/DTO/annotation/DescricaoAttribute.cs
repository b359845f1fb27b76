using System;

namespace DataTransfer.DTO.annotation
{
    /// <summary>Marca uma propriedade descritiva do registro; <see cref="Tipo"/> indica o tipo da coluna quando não é o padrão.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DescricaoAttribute : Attribute
    {
        public JsonTypeDB? Tipo { get; }

        public DescricaoAttribute()
        {
        }

        public DescricaoAttribute(JsonTypeDB tipo)
        {
            Tipo = tipo;
        }
    }
}
