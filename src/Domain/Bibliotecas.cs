/*
 * Extracts a member name from an expression-tree lambda for name-based notification.
 */
using System;
using System.Linq.Expressions;

namespace Domain
{
    public static class Bibliotecas
    {
        /// <summary>Nome da propriedade lida por <c>() =&gt; this.Propriedade</c>.</summary>
        public static string Nome<T>(Expression<Func<T>> propriedade)
        {
            Expression corpo = propriedade.Body;
            // Strips conversions such as the boxing Convert that appears when T is object. A body
            // that is not a member read then throws InvalidCastException at the cast below.
            while (corpo is UnaryExpression conversao)
                corpo = conversao.Operand;
            return ((MemberExpression)corpo).Member.Name;
        }
    }
}
