/*
 * Event payload holding only a date and a storage location id.
 */
using System;

namespace MobileDataTransfer.Events
{
	public class AplicacaoDeInsumoIncluida
	{
		public DateTime Data { get; set; }
		public int IdLocalDeArmazenagem { get; set; }
	}
}
