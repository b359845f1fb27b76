/*
 * Holds one Parametro for each of six withholding taxes, and ParametroDoImposto maps a tax name to
 * the matching one.
 */
namespace DataTransfer.DTO
{
	public class ParametrosDasRetencoesDeImpostosDTO
	{
		public Parametro ParametroCOFINS { get; set; }
		public Parametro ParametroCSLL { get; set; }
		public Parametro ParametroINSS { get; set; }
		public Parametro ParametroIR { get; set; }
		public Parametro ParametroISS { get; set; }
		public Parametro ParametroPIS { get; set; }

		/// <summary>
		/// Matches the exact, case-sensitive name. For example, "IRPJ" returns ParametroIR, while
		/// "IR", "pis" or null fall to the default and return null.
		/// </summary>
		public Parametro ParametroDoImposto(string nomeDoImposto)
		{
			switch (nomeDoImposto)
			{
				case "IRPJ":
					return ParametroIR;
				case "PIS":
					return ParametroPIS;
				case "COFINS":
					return ParametroCOFINS;
				case "CSLL":
					return ParametroCSLL;
				case "ISS":
					return ParametroISS;
				case "INSS":
					return ParametroINSS;
				default:
					return null;
			}
		}

		/// <summary>
		/// Each Parametro carries an account id and code with its description, a due day, a
		/// supplier and a tax name. It also says whether a cost center or business unit is
		/// required.
		/// </summary>
		public class Parametro
		{
			public int CodigoReduzidoDaConta { get; set; }
			public string DescricaoDaConta { get; set; }
			public int DiaDeVencimento { get; set; }
			public bool ExigeCentroDeCustos { get; set; }
			public bool ExigeUnidadeDeNegocios { get; set; }
			public int IdConta { get; set; }
			public int IdFornecedor { get; set; }
			public string NomeDoTributo { get; set; }
		}
	}
}
