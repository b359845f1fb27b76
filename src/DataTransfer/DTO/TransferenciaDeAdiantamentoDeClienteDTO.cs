/*
 * Carries one Valor moved from an origin client and company to a destination client and company on
 * DataReferencia.
 */
using System;

namespace DataTransfer.DTO
{
	public class TransferenciaDeAdiantamentoDeClienteDTO
	{
		public DateTime DataReferencia { get; set; }
		public int IdClienteDeOrigem { get; set; }
		public int IdClienteDeDestino { get; set; }
		public int IdEmpresaDeOrigem { get; set; }
		public int IdEmpresaDeDestino { get; set; }
		public decimal Valor { get; set; }
	}
}
