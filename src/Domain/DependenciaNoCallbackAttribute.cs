using System;

namespace Domain
{
    /// <summary>Indica a propriedade de que o valor desta depende quando é atualizado por callback.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DependenciaNoCallbackAttribute : Attribute
    {
        public string Propriedade { get; }

        public DependenciaNoCallbackAttribute(string propriedade)
        {
            Propriedade = propriedade;
        }
    }
}
