using System.Linq;
using System.Text.RegularExpressions;

namespace Infra.Service
{
	/// <summary>Procura dados nas informações complementares (observações) de uma nota fiscal.</summary>
	public class ObservacoesDeNotaFiscalParser
	{
		/// <summary>Verdadeiro quando as observações trazem o número da OS como número inteiro (não como parte de outro número; zeros à esquerda aceitos).</summary>
		public bool ContemNumeroDaOrdemDeServico(string observacoes, string numeroDaOrdemDeServico)
		{
			if (string.IsNullOrEmpty(observacoes) || string.IsNullOrWhiteSpace(numeroDaOrdemDeServico)) return false;
			var numero = numeroDaOrdemDeServico.Trim().TrimStart('0');
			if (numero.Length == 0) numero = "0";
			return Regex.IsMatch(observacoes, @"(?<!\d)0*" + Regex.Escape(numero) + @"(?!\d)");
		}

		/// <summary>Verdadeiro quando as observações trazem a placa, sem diferença de maiúsculas e com ou sem hífen/espaço (ABC-1234, ABC 1234, abc1234).</summary>
		public bool ContemPlacaDoVeiculo(string observacoes, string placa)
		{
			if (string.IsNullOrEmpty(observacoes) || string.IsNullOrWhiteSpace(placa)) return false;
			var caracteres = placa.Where(char.IsLetterOrDigit).Select(c => Regex.Escape(c.ToString())).ToArray();
			if (caracteres.Length == 0) return false;
			var padrao = @"(?<![A-Za-z0-9])" + string.Join(@"[\s\-]?", caracteres) + @"(?![A-Za-z0-9])";
			return Regex.IsMatch(observacoes, padrao, RegexOptions.IgnoreCase);
		}
	}
}
