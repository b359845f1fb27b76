using System;

namespace DataTransfer.DTO.annotation
{
    /// <summary>Marca a propriedade que guarda o id do usuário que criou o registro.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IdUsuarioAttribute : Attribute
    {
    }
}
