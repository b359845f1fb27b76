namespace Infra.Service
{
	public class CalculadorDeDigitoVerificador
	{
		/// <summary>
		/// Dígito verificador módulo 10 (campos da linha digitável de boletos): da direita para a esquerda, cada dígito
		/// é multiplicado por 2, 1, 2, 1...; somam-se os algarismos dos produtos; o DV é 10 menos o resto da soma por 10 (0 se der 10).
		/// Caracteres que não são dígitos são ignorados.
		/// </summary>
		public int CalculaDVModulo10(string numero)
		{
			var soma = 0;
			var peso = 2;
			for (var i = (numero ?? string.Empty).Length - 1; i >= 0; i--)
			{
				var c = numero[i];
				if (c < '0' || c > '9') continue;
				var produto = (c - '0') * peso;
				soma += produto / 10 + produto % 10;
				peso = peso == 2 ? 1 : 2;
			}
			return (10 - soma % 10) % 10;
		}
	}
}
