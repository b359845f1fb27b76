using System;

namespace DataTransfer.DTO.annotation
{
    /// <summary>Marca a propriedade que guarda o id do objeto gerado pelo gerenciador de persistência.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IdGerenciadorAttribute : Attribute
    {
    }
}
