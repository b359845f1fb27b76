using System.Text.RegularExpressions;

namespace Infra.Service
{
	public class HistoricoContabilParser
	{
		private static readonly Regex Vencimento = new Regex(@"\s*\bVENCIMENTO:?\s*\d{1,2}/\d{1,2}/\d{2,4}", RegexOptions.IgnoreCase);

		/// <summary>O histórico sem o trecho " VENCIMENTO dd/MM/yyyy" (para que outro vencimento seja posto no lugar).</summary>
		public string RemoveVencimento(string historico)
		{
			if (string.IsNullOrEmpty(historico)) return historico;
			return Vencimento.Replace(historico, string.Empty).TrimEnd();
		}
	}
}
