/*
 * Carries an id with an optional date; a null Data means no date was given.
 */
using System;

namespace DataTransfer.DTO
{
	public class AutorizacaoDePagamentoDeServicosDTO
	{
		public DateTime? Data { get; set; }
		public int Id { get; set; }
	}
}
