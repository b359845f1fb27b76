using System.Globalization;

namespace Infra.TypeExtension
{
	public static class DecimalExtension
	{
		/// <summary>O número no formato brasileiro com duas casas ("1.234,50").</summary>
		public static string Formatted(this decimal numero)
		{
			return numero.ToString("#,##0.00", CultureInfo.GetCultureInfo("pt-BR"));
		}
	}
}
