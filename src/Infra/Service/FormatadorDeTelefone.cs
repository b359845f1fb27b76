/*
 * Applies a phone mask chosen by digit count after non-digits are stripped; unknown lengths come
 * back only trimmed.
 */
using Infra.TypeExtension;

namespace Infra.Service
{
	/// <summary>Formata telefones brasileiros: (11) 3333-4444, (11) 99999-8888, 3333-4444.</summary>
	public class FormatadorDeTelefone
	{
		public string Formata(string telefone)
		{
			if (string.IsNullOrWhiteSpace(telefone)) return telefone;
			var digitos = telefone.RemoveNonNumericChars();
			// Only 12 or 13 digits lose a leading 55: 5511999998888 becomes 11999998888 and gets
			// "(##) #####-####", while an 11-digit number starting with 55 keeps 55 as its area
			// code.
			if ((digitos.Length == 12 || digitos.Length == 13) && digitos.StartsWith("55"))
				digitos = digitos.Substring(2);
			switch (digitos.Length)
			{
				case 8: return digitos.Formatted("####-####");
				case 9: return digitos.Formatted("#####-####");
				case 10: return digitos.Formatted("(##) ####-####");
				case 11: return digitos.Formatted("(##) #####-####");
				default: return telefone.Trim();
			}
		}
	}
}
