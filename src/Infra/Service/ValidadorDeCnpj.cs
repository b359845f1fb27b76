/*
 * Checks a CNPJ's two mod-11 check digits. Non-digits are dropped, and any count other than 14, or
 * a run of one repeated digit, is rejected.
 */
using System.Linq;

namespace Infra.Service
{
	public static class ValidadorDeCnpj
	{
		/// <summary>
		/// The first array weighs digits 0 to 11. The second has one more weight, so it also covers
		/// the first check digit.
		/// </summary>
		private static readonly int[] PesosDoPrimeiroDigito = { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
		private static readonly int[] PesosDoSegundoDigito = { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };

		/// <summary>Verdadeiro quando o CNPJ (com ou sem máscara) tem 14 dígitos, não repetidos, e os dígitos verificadores conferem.</summary>
		public static bool Valida(string cnpj)
		{
			if (string.IsNullOrWhiteSpace(cnpj)) return false;
			var digitos = cnpj.Where(c => c >= '0' && c <= '9').Select(c => c - '0').ToArray();
			if (digitos.Length != 14 || digitos.All(d => d == digitos[0])) return false;
			return digitos[12] == digito(digitos, PesosDoPrimeiroDigito) && digitos[13] == digito(digitos, PesosDoSegundoDigito);
		}

		private static int digito(int[] digitos, int[] pesos)
		{
			var resto = pesos.Select((peso, i) => digitos[i] * peso).Sum() % 11;
			// Remainders 0 and 1 give 0; any other remainder r gives 11 - r, so 3 gives 8.
			return resto < 2 ? 0 : 11 - resto;
		}
	}
}
