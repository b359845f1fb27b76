using System;

namespace Domain
{
    /// <summary>Nome da propriedade para ser exibido ao usuário (em mensagens e telas).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DescricaoAmigavelAttribute : Attribute
    {
        public string Descricao { get; }

        public DescricaoAmigavelAttribute(string descricao)
        {
            Descricao = descricao;
        }
    }
}
