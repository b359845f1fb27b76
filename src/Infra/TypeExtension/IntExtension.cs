using System;

namespace Infra.TypeExtension
{
	public static class IntExtension
	{
		/// <summary>O último dia do mês (este número, 1 a 12) do <paramref name="ano"/>.</summary>
		public static DateTime UltimoDiaDoMes(this int mes, int ano)
		{
			return MyDate.UltimoDiaDoMes(mes, ano);
		}
	}
}
