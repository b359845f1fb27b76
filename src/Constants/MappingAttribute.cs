using System;

namespace Constants
{
    /// <summary>Liga a propriedade ao campo de mesmo significado num leiaute externo (tag do XML da NF-e, por exemplo).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MappingAttribute : Attribute
    {
        /// <summary>Nome do campo no leiaute.</summary>
        public string Name { get; set; }

        /// <summary>Número máximo de casas decimais do valor no leiaute.</summary>
        public int MaximumDecimalPlaces { get; set; }

        /// <summary>Tamanho máximo do valor no leiaute.</summary>
        public int MaximumLength { get; set; }

        /// <summary>Verdadeiro quando o valor booleano é gravado invertido no leiaute.</summary>
        public bool Inverted { get; set; }
    }
}
