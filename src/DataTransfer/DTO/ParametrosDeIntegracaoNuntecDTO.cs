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
	}
}
