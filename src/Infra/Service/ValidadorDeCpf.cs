using System.Linq;

namespace Infra.Service
{
	public static class ValidadorDeCpf
	{
		/// <summary>Verdadeiro quando o CPF (com ou sem máscara) tem 11 dígitos, não repetidos, e os dígitos verificadores conferem.</summary>
		public static bool Valida(string cpf)
		{
			if (string.IsNullOrWhiteSpace(cpf)) return false;
			var digitos = cpf.Where(c => c >= '0' && c <= '9').Select(c => c - '0').ToArray();
			if (digitos.Length != 11 || digitos.All(d => d == digitos[0])) return false;
			return digitos[9] == digito(digitos, 9) && digitos[10] == digito(digitos, 10);
		}

		private static int digito(int[] digitos, int quantidade)
		{
			var soma = 0;
			for (var i = 0; i < quantidade; i++)
				soma += digitos[i] * (quantidade + 1 - i);
			var resto = soma % 11;
			return resto < 2 ? 0 : 11 - resto;
		}
	}
}
