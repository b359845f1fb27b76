/*
 * Flat record of one transaction: when it happened, on which Tela, by which user and computer,
 * from which Ip, and with an optional IdOrigem.
 */
using System;

namespace DataTransfer.DTO
{
	public class TransacaoRealizadaDTO
	{
		public DateTime DataEHora { get; set; }
		public string Tela { get; set; }
		public string Transacao { get; set; }
		public string Descricao { get; set; }
		public int? IdOrigem { get; set; }
		public string Ip { get; set; }
		public string NomeDoComputador { get; set; }
		public string NomeDoUsuario { get; set; }
		/// <summary>
		/// Among the value-typed properties, only IdOrigem and Duracao can be null.
		/// </summary>
		public DateTime? Duracao { get; set; }
	}
}
