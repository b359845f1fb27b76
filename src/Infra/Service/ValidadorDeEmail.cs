using System.Text.RegularExpressions;

namespace Infra.Service
{
	public static class ValidadorDeEmail
	{
		private static readonly Regex Formato = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

		/// <summary>Verdadeiro quando o texto (sem os espaços das pontas) tem a forma nome@dominio.ext.</summary>
		public static bool Valida(string email)
		{
			return !string.IsNullOrWhiteSpace(email) && Formato.IsMatch(email.Trim());
		}
	}
}
