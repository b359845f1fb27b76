using System;
using System.Linq.Expressions;

namespace Infra.Binder
{
	/// <summary>Nome de um membro de <typeparamref name="T"/> tirado de uma expressão, sem texto fixo: Ref&lt;BancoBO&gt;.GetMemberName(x =&gt; x.Nome) dá "Nome".</summary>
	public static class Ref<T>
	{
		public static string GetMemberName<TMembro>(Expression<Func<T, TMembro>> expressao)
		{
			if (expressao == null) throw new ArgumentNullException(nameof(expressao));
			var corpo = expressao.Body;
			var conversao = corpo as UnaryExpression;
			if (conversao != null && (conversao.NodeType == ExpressionType.Convert || conversao.NodeType == ExpressionType.ConvertChecked))
				corpo = conversao.Operand;
			var membro = corpo as MemberExpression;
			if (membro != null) return membro.Member.Name;
			var metodo = corpo as MethodCallExpression;
			if (metodo != null) return metodo.Method.Name;
			throw new ArgumentException("A expressão não indica um membro: " + expressao, nameof(expressao));
		}
	}
}
