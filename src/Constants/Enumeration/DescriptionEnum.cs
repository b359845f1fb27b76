using System;
using System.ComponentModel;
using System.Linq;

namespace Constants.Enumeration
{
    public static class DescriptionEnum
    {
        /// <summary>Texto do [Description] do valor; o nome do valor quando ele não tem descrição.</summary>
        public static string GetDescription(Enum valor)
        {
            var campo = valor.GetType().GetField(valor.ToString());
            if (campo == null) return valor.ToString();
            var descricao = campo.GetCustomAttributes(typeof(DescriptionAttribute), false).Cast<DescriptionAttribute>().FirstOrDefault();
            return descricao?.Description ?? valor.ToString();
        }
    }
}
