/*
 * Compile-time string constants for property names, usable where a const is required, such as
 * attribute arguments or switch cases.
 */
namespace Infra.TypeExtension
{
    /// <summary>Nomes das propriedades notificadas pelos setters (<c>JustReflectionHack.ReflectBase.Att.Propriedade</c>).</summary>
    public static class JustReflectionHack
    {
        public static class ReflectBase
        {
            public static class Att
            {
                /// <summary>
                /// Each value is spelled exactly like its identifier. The compiler does not link
                /// the string to any property, so renaming a property needs the string changed as
                /// well.
                /// </summary>
                public const string Assunto = "Assunto";
                public const string Conta = "Conta";
                public const string IdConta = "IdConta";
                public const string IdEmpresa = "IdEmpresa";
                public const string Nome = "Nome";
                public const string Texto = "Texto";
                public const string Tipo = "Tipo";
                public const string TipoDeDocumento = "TipoDeDocumento";
            }
        }
    }
}
