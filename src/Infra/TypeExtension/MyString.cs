using System.Collections.Generic;

namespace Infra.TypeExtension
{
	/// <summary>Junção de listas de textos.</summary>
	public static class MyString
	{
		/// <summary>Os textos da lista separados por <paramref name="separador"/> ("a, b, c").</summary>
		public static string FromList(this IEnumerable<string> lista, string separador)
		{
			return lista == null ? string.Empty : string.Join(separador, lista);
		}

		/// <summary>Os textos separados por <paramref name="separador"/>; o mesmo que <see cref="FromList"/>.</summary>
		public static string ToSeparatedString(this IEnumerable<string> lista, string separador = ", ")
		{
			return FromList(lista, separador);
		}
	}
}
