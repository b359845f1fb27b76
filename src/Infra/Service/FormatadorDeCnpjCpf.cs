using Infra.TypeExtension;

namespace Infra.Service
{
	/// <summary>Põe a máscara de CNPJ (99.999.999/9999-99) ou de CPF (999.999.999-99) conforme o número de dígitos.</summary>
	public class FormatadorDeCnpjCpf
	{
		public string Formata(string cnpjOuCpf)
		{
			if (string.IsNullOrWhiteSpace(cnpjOuCpf)) return cnpjOuCpf;
			var digitos = cnpjOuCpf.RemoveNonNumericChars();
			if (digitos.Length == 14) return digitos.Formatted("##.###.###/####-##");
			if (digitos.Length == 11) return digitos.Formatted("###.###.###-##");
			return cnpjOuCpf;
		}
	}
}
