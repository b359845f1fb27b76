using System;
using System.Linq.Expressions;

namespace Domain.entity
{
    public static class ExtensoesDeBasicEntity
    {
        public static void PropertyListener<TEntidade, TValor>(this TEntidade entidade, Expression<Func<TEntidade, TValor>> propriedade) where TEntidade : BasicEntity
        {
            entidade.PropertyListener(((MemberExpression)propriedade.Body).Member.Name);
        }
    }
}
