/*
 * Write-off of a supplier advance; no field is nullable, so unset ids read 0 and Data reads
 * MinValue.
 */
using System;

namespace DataTransfer.DTO
{
	public class BaixaDeAdiantamentoAFornecedorDTO
	{
		public DateTime Data { get; set; }
		public string Historico { get; set; }
		public int IdAnoAgricola { get; set; }
		public int IdContaDeAdiantamento { get; set; }
		public int IdUsuario { get; set; }
		public decimal Valor { get; set; }
	}
}
