/*
 * Holds a scheduled date for a client, with an optional IdObrigacao.
 */
using System;

namespace DataTransfer.DTO
{
	public class ObrigacaoAgendadaDTO
	{
		public DateTime DataAgendada { get; set; }
		public int IdCliente { get; set; }
		public int? IdObrigacao { get; set; }
	}
}
