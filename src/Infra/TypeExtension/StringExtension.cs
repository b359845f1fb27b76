using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Infra.TypeExtension
{
	/// <summary>
	/// Conversões e recortes de textos usados pelos BOs (importação de planilhas, arquivos de remessa, parâmetros de sistema).
	/// </summary>
	public static class StringExtension
	{
		/// <summary>
		/// Used only when the text has a comma. In pt-BR, '.' groups thousands and ',' marks the
		/// decimal.
		/// </summary>
		private static readonly CultureInfo PtBr = CultureInfo.GetCultureInfo("pt-BR");

		/// <summary>Corta o texto em no máximo <paramref name="tamanhoMaximo"/> caracteres (null vira vazio: os serializadores CNAB encadeiam PadRight).</summary>
		public static string Truncate(this string texto, int tamanhoMaximo)
		{
			if (texto == null) return string.Empty;
			if (texto.Length <= tamanhoMaximo) return texto;
			// A negative size gives an empty string, not an exception. For example,
			// Truncate("ABCDEF", 3) is "ABC".
			return texto.Substring(0, Math.Max(0, tamanhoMaximo));
		}

		/// <summary>O mesmo que <see cref="Truncate"/>.</summary>
		public static string LimitLength(this string texto, int tamanhoMaximo) => Truncate(texto, tamanhoMaximo);

		/// <summary>Os <paramref name="quantidade"/> primeiros caracteres (o texto todo se for menor).</summary>
		public static string Left(this string texto, int quantidade)
		{
			// Unlike Truncate, null stays null. A negative quantidade gives an empty string.
			if (texto == null || texto.Length <= quantidade) return texto;
			return texto.Substring(0, Math.Max(0, quantidade));
		}

		/// <summary>Os <paramref name="quantidade"/> últimos caracteres (o texto todo se for menor).</summary>
		public static string Right(this string texto, int quantidade)
		{
			if (texto == null || texto.Length <= quantidade) return texto;
			// For example, Right("12345", 2) is "45". A negative quantidade gives an empty string.
			return texto.Substring(texto.Length - Math.Max(0, quantidade));
		}

		/// <summary>O texto sem os <paramref name="quantidade"/> últimos caracteres.</summary>
		public static string RemoveRight(this string texto, int quantidade)
		{
			if (texto == null) return null;
			if (texto.Length <= quantidade) return string.Empty;
			// For example, RemoveRight("12345", 2) is "123". A negative quantidade returns the
			// whole text.
			return texto.Substring(0, texto.Length - Math.Max(0, quantidade));
		}

		/// <summary>Só os dígitos do texto ("12.345-6" vira "123456").</summary>
		public static string RemoveNonNumericChars(this string texto)
		{
			if (texto == null) return null;
			return new string(texto.Where(c => c >= '0' && c <= '9').ToArray());
		}

		/// <summary>Verdadeiro quando o texto não é vazio e só tem dígitos.</summary>
		public static bool IsNumeric(this string texto)
		{
			return !string.IsNullOrEmpty(texto) && texto.All(c => c >= '0' && c <= '9');
		}

		/// <summary>Inteiro do texto; aceita sinal e espaços, senão usa só os dígitos ("12345-678" vira 12345678); 0 quando não há número.</summary>
		public static int ToInt(this string texto)
		{
			return texto.ToNulableInt() ?? 0;
		}

		/// <summary>Como <see cref="ToInt"/>, mas null quando o texto não tem número.</summary>
		public static int? ToNulableInt(this string texto)
		{
			if (string.IsNullOrWhiteSpace(texto)) return null;
			int numero;
			// The whole text is tried first so "-12" keeps its sign.
			if (int.TryParse(texto.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out numero)) return numero;
			// The fallback drops the sign and every separator: "1.5" becomes 15. Digits beyond the
			// int range give null, so ToInt returns 0.
			var digitos = texto.RemoveNonNumericChars();
			if (digitos.Length > 0 && int.TryParse(digitos, NumberStyles.None, CultureInfo.InvariantCulture, out numero)) return numero;
			return null;
		}

		/// <summary>Inteiro longo do texto, com as mesmas regras de <see cref="ToInt"/>; 0 quando não há número.</summary>
		public static long ToLong(this string texto)
		{
			if (string.IsNullOrWhiteSpace(texto)) return 0;
			long numero;
			if (long.TryParse(texto.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out numero)) return numero;
			var digitos = texto.RemoveNonNumericChars();
			// Digits beyond the long range give 0, the same as no number.
			if (digitos.Length > 0 && long.TryParse(digitos, NumberStyles.None, CultureInfo.InvariantCulture, out numero)) return numero;
			return 0;
		}

		/// <summary>
		/// Verdadeiro quando o texto é um número decimal: com vírgula, no formato brasileiro ("1.234,56");
		/// sem vírgula, com ponto decimal ("1234.56").
		/// </summary>
		public static bool IsDecimal(this string texto)
		{
			decimal numero;
			return tentaConverterEmDecimal(texto, out numero);
		}

		/// <summary>Decimal do texto (regras de <see cref="IsDecimal"/>); 0 quando não é número.</summary>
		public static decimal ToDecimal(this string texto)
		{
			decimal numero;
			return tentaConverterEmDecimal(texto, out numero) ? numero : 0M;
		}

		private static bool tentaConverterEmDecimal(string texto, out decimal numero)
		{
			numero = 0M;
			if (string.IsNullOrWhiteSpace(texto)) return false;
			texto = texto.Trim();
			// With a comma, "1.234,56" is 1234.56. Without one, "1.234" is read as 1.234, not
			// 1234.
			var cultura = texto.Contains(",") ? PtBr : CultureInfo.InvariantCulture;
			return decimal.TryParse(texto, NumberStyles.Number, cultura, out numero);
		}

		/// <summary>Data do texto (dd/MM/yyyy, ddMMyyyy, yyyy-MM-dd...); DateTime.MinValue quando não é data.</summary>
		public static DateTime ToDateTime(this string texto)
		{
			return MyDate.FormatAndParse(texto);
		}

		/// <summary>Data do texto no formato exato <paramref name="formato"/>; null quando não confere.</summary>
		public static DateTime? ToDateTime(this string texto, string formato)
		{
			DateTime data;
			// The culture matters only for formats with month or day names. The text is trimmed
			// but the format is not.
			if (texto != null && DateTime.TryParseExact(texto.Trim(), formato, PtBr, DateTimeStyles.None, out data)) return data;
			return null;
		}

		/// <summary>Data do texto (formatos de <see cref="MyDate.FormatAndParse"/>); null quando vazio ou não é data.</summary>
		public static DateTime? FromString(this string texto)
		{
			var data = MyDate.FormatAndParse(texto);
			// A text that really parses to DateTime.MinValue also gives null, since that value
			// means "no date".
			return data == DateTime.MinValue ? (DateTime?)null : data;
		}

		/// <summary>Data do texto; DateTime.MinValue quando não é data (ver <see cref="MyDate.FormatAndParse"/>).</summary>
		public static DateTime FormatAndParse(this string texto)
		{
			return MyDate.FormatAndParse(texto);
		}

		/// <summary>Os números inteiros do texto, na ordem ("30/60/90" ou "30, 60, 90" dão 30, 60 e 90).</summary>
		public static List<int> ToIntList(this string texto)
		{
			if (string.IsNullOrEmpty(texto)) return new List<int>();
			// The pattern ignores signs, so "-5" gives 5. A digit run too long for int gives 0.
			return Regex.Matches(texto, @"\d+").Cast<Match>()
				.Select(m => m.Value.ToInt())
				.ToList();
		}

		/// <summary>
		/// Aplica a máscara aos dígitos do texto, cada '#' recebendo um dígito ("12345678000190" com "##.###.###/####-##").
		/// Faltando dígitos, completa com zeros à esquerda; sobrando, devolve o texto como veio.
		/// </summary>
		public static string Formatted(this string texto, string mascara)
		{
			if (string.IsNullOrEmpty(texto)) return texto;
			var digitos = texto.RemoveNonNumericChars();
			var posicoes = mascara.Count(c => c == '#');
			if (digitos.Length > posicoes) return texto;
			// Missing digits become leading zeros: "123" with "###.###" gives "000.123".
			digitos = digitos.PadLeft(posicoes, '0');
			var resultado = new StringBuilder(mascara.Length);
			var i = 0;
			foreach (var c in mascara)
				resultado.Append(c == '#' ? digitos[i++] : c);
			return resultado.ToString();
		}

		/// <summary>O texto passado pela codificação <paramref name="nomeDaCodificacao"/> (ex. "ISO-8859-1"): o que ela não representa vira '?'.</summary>
		public static string Encode(this string texto, string nomeDaCodificacao)
		{
			if (texto == null) return null;
			// An unknown encoding name throws ArgumentException.
			var codificacao = Encoding.GetEncoding(nomeDaCodificacao);
			return codificacao.GetString(codificacao.GetBytes(texto));
		}
	}
}
