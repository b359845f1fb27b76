/*
 * Groups one integration's settings: server address, user name, password, an active flag, the date
 * and time of the last fueling, and the cost center and ledger account used for consumption, the
 * last two as nested lightweight types.
 */
using System;

namespace DataTransfer.DTO
{
	public class ParametrosDeIntegracaoNuntecDTO
	{
		public CentroDeCustoDTO CentroDeCustosConsumo { get; set; }
		public ContaContabilDTO ContaContabilConsumo { get; set; }
		public DateTime? DataEHoraDoUltimoAbastecimento { get; set; }
		public string EnderecoDoServidor { get; set; }
		public bool IsIntegracaoAtiva { get; set; }
		public string NomeDoUsuario { get; set; }
		public string Senha { get; set; }

		public class CentroDeCustoDTO
		{
			public int Id { get; set; }
			public string Nome { get; set; }
		}

		/// <summary>
		/// This nested type is distinct from any namespace-level ContaContabilDTO.
		/// IsExigeCentroDeCustos flags whether the account requires a cost center.
		/// </summary>
		public class ContaContabilDTO
		{
			public int Id { get; set; }
			public bool IsExigeCentroDeCustos { get; set; }
			public string Classificacao { get; set; }
			public int CodigoReduzido { get; set; }
			public string Nome { get; set; }
		}
	}
}
