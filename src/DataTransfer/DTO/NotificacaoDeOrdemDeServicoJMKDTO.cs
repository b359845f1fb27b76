/*
 * Carries one notification's send date, email address, email account id, service order id and
 * number, text and a Url.
 */
using System;

namespace DataTransfer.DTO
{
	public class NotificacaoDeOrdemDeServicoJMKDTO
	{
		public DateTime DataDoEnvio { get; set; }
		public string Email { get; set; }
		public int IdContaDeEmail { get; set; }
		public int IdOrdemDeServico { get; set; }
		public int NumeroDaOS { get; set; }
		public string Texto { get; set; }
		public string Url { get; set; }
	}
}
