/*
 * Adds an expression-based overload of PropertyListener to any BasicEntity. It passes the result
 * of Ref<TEntidade>.GetMemberName on the given lambda to the entity's own PropertyListener.
 */
using System;
using System.Linq.Expressions;
using Infra.Binder;

namespace Domain.entity
{
    public static class ExtensoesDeBasicEntity
    {
        public static void PropertyListener<TEntidade, TValor>(this TEntidade entidade, Expression<Func<TEntidade, TValor>> propriedade) where TEntidade : BasicEntity
        {
            entidade.PropertyListener(Ref<TEntidade>.GetMemberName(propriedade));
        }
    }
}
